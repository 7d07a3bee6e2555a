using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using MelnoNia;
using MelnoNia.Components;
using MelnoNia.Controls;
using Xunit;

namespace Tests
{
    public class MelnoNiaTests
    {
        /// <summary>
        /// The three tags that GetAllTags is expected to read from Tags.txt, in this order.
        /// </summary>
        private const string Pallet1 = "3074257BF7194E4000001A85", Pallet2 = "3074257BF7194E4000001A86", Pallet3 = "3074257BF7194E4000001A87";
        /// <summary>
        /// A tag that Tags.txt does not list and that decodeSGTIN refuses.
        /// </summary>
        private const string Stranger = "E2003412B802011234567890";

        /// <summary>
        /// Opens a form through MainForm's button, once its reader and trigger are connected.
        /// </summary>
        private static Form Open<T>(Ui ui, Handheld handheld, string button) where T : Form
        {
            // Post rather than Call, because the click may open a form or a modal message box, and
            // the test must not wait for it to return.
            Ui.Post(ui.Main, Ui.Find<Button>(ui.Main, button).PerformClick);
            Form form = ui.WaitForForm(f => f is T);
            Handheld.Until(() => Regex.Matches(handheld.Output, "Device client connected").Count == 2);
            return form;
        }

        [Fact]
        public void LiteListsTheTagsReadWhileTheTriggerIsPulled()
        {
            using (Handheld handheld = new Handheld())
            using (Ui ui = new Ui(() => new MainForm()))
            {
                Form lite = Open<LiteForm>(ui, handheld, "buttonLite");
                ListView list = Ui.Find<ListView>(lite, "listView");
                Label total = Ui.Find<Label>(lite, "labelTotalTags");
                // Two distinct tags, with Stranger given twice, must still end up as exactly two
                // rows.
                handheld.Type("tags " + Pallet1 + " " + Stranger + " " + Stranger);
                handheld.Type("pull");

                // Waits for both rows and for the first row's count in sub-item 1 to pass 2, which
                // shows that reads repeat while the trigger stays pulled.
                Handheld.Until(() => Ui.Call(lite, () => list.Items.Count == 2 && int.Parse(list.Items[0].SubItems[1].Text) > 2));
                handheld.Type("release");
                // The half-second sleep lets reads already under way land before the counts are
                // taken.
                Handheld.Until(() => Ui.Call(lite, () => Ui.Find<Label>(lite, "labelReadStatus").Text) == "Not reading...");
                Thread.Sleep(500);

                int[] counts = Ui.Call(lite, () => list.Items.Cast<ListViewItem>().Select(i => int.Parse(i.SubItems[1].Text)).ToArray());
                string[] ids = Ui.Call(lite, () => list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
                Assert.Equal(new[] { Pallet1, Stranger }, ids);
                // Total tags must equal the sum of the per-row counts, and Unique reads must equal
                // the number of rows.
                Assert.Equal(counts.Sum().ToString(), Ui.Call(lite, () => total.Text));
                Assert.Equal("2", Ui.Call(lite, () => Ui.Find<Label>(lite, "labelUniqueReads").Text));
                // A second look after another half second proves the total stops growing once the
                // trigger is released.
                Thread.Sleep(500);
                Assert.Equal(counts.Sum().ToString(), Ui.Call(lite, () => total.Text));

                Ui.Click(Ui.Find<Button>(lite, "buttonClear"));
                // Clear must empty the rows and reset the total to 0.
                Handheld.Until(() => Ui.Call(lite, () => list.Items.Count == 0 && total.Text == "0"));
            }
        }

        [Fact]
        public void FullMarksExpectedTagsReadAddsUnknownOnesAndSaysWhenAllAreRead()
        {
            using (Handheld handheld = new Handheld())
            using (Ui ui = new Ui(() => new MainForm()))
            {
                Form full = Open<FullForm>(ui, handheld, "buttonFull");
                TagListControl list = Ui.Find<TagListControl>(full, "tagListControl");
                handheld.Type("tags " + Pallet1 + " " + Pallet2 + " " + Stranger);
                handheld.Type("pull");

                // Four rows are expected: the two expected tags that were read, Stranger added as
                // a new row, and Pallet3, expected but unread, listed last.
                Handheld.Until(() => Ui.Call(full, () => list.Items.Count) == 4);
                Tags[] tags = Ui.Call(full, () => list.Items.ToArray());
                Assert.Equal(new[] { Pallet1, Pallet2, Stranger, Pallet3 }, tags.Select(t => t.TagID));
                // Expected tags that were read become Valid, a tag missing from Tags.txt is added
                // as Unknown with the name "Unknown", and the unread tag stays ScanAgain.
                Assert.Equal(new[] { TagStatus.Valid, TagStatus.Valid, TagStatus.Unknown, TagStatus.ScanAgain }, tags.Select(t => t.Status).ToArray());
                Assert.Equal("Unknown", tags[2].Name);

                // Typing only Pallet3 while the trigger is still pulled reads the last expected
                // tag, and the form then opens a window titled Complete.
                handheld.Type("tags " + Pallet3);
                Form complete = ui.WaitForForm(f => f.Text == "Complete");
                handheld.Type("release");
                Ui.Close(complete);
                Handheld.Until(() => !ui.IsOpen(f => f.Text == "Complete"));
                // Once Complete is closed, Pallet3's row shows Valid.
                Assert.Equal(TagStatus.Valid, Ui.Call(full, () => list.Items.Single(t => t.TagID == Pallet3).Status));
            }
        }

        [Fact]
        public void GeigerReadRateRisesForTheTagItLooksFor()
        {
            using (Handheld handheld = new Handheld())
            using (Ui ui = new Ui(() => new MainForm()))
            {
                Form full = Open<FullForm>(ui, handheld, "buttonFull");
                TagListControl list = Ui.Find<TagListControl>(full, "tagListControl");
                handheld.Type("tags " + Pallet2);
                handheld.Type("pull");
                // Only Pallet2 is in the field, so the list holds the three expected tags and no
                // unknown one.
                Handheld.Until(() => Ui.Call(full, () => list.Items.Count) == 3);
                handheld.Type("release");
                Handheld.Until(() => Ui.Call(full, () => Ui.Find<Label>(full, "labelReadStatus").Text) == "Not reading...");

                // SelectedItem takes an index, so the Pallet1 row is looked up first; clicking the
                // list then opens GeigerForm for that tag, which names it in labelRFID.
                Ui.Call(full, () => list.SelectedItem = list.Items.FindIndex(t => t.TagID == Pallet1));
                Ui.Click(list);
                Form geiger = ui.WaitForForm(f => f is GeigerForm);
                ProgressBar bar = Ui.Find<ProgressBar>(geiger, "pbProximity");
                Assert.Contains(Pallet1, Ui.Call(geiger, () => Ui.Find<Label>(geiger, "labelRFID").Text));
                // With the trigger released, the bar must still be 0 after 1.5 s.
                Thread.Sleep(1500);
                Assert.Equal(0, Ui.Call(geiger, () => bar.Value));

                // Pallet1 is given twice; once the trigger is pulled, the bar must rise above 0
                // and then above its first reading.
                handheld.Type("tags " + Pallet2 + " " + Pallet1 + " " + Pallet1);
                handheld.Type("pull");
                Handheld.Until(() => Ui.Call(geiger, () => bar.Value) > 0);
                int first = Ui.Call(geiger, () => bar.Value);
                Handheld.Until(() => Ui.Call(geiger, () => bar.Value) > first);
            }
        }

        [Fact]
        public void LLRPReadsTagsOnTheTriggerAgainAfterItReconnects()
        {
            using (Handheld handheld = new Handheld())
            {
                LLRP rfid = new LLRP();
                int reads = 0;
                // TagReadEvent may arrive on another thread, so the tag count is added atomically.
                rfid.TagReadEvent += (sender, e) => Interlocked.Add(ref reads, e.Tags.Length);
                // Connect, Disconnect, then Connect again; the wait below expects four "Device
                // client connected" lines from these two connects.
                rfid.Connect();
                rfid.Disconnect();
                rfid.Connect();
                rfid.Enable();
                try
                {
                    Handheld.Until(() => Regex.Matches(handheld.Output, "Device client connected").Count == 4);
                    handheld.Type("tags " + Pallet1);
                    handheld.Type("pull");
                    // Any read here shows that the trigger still drives reading after the
                    // reconnect.
                    Handheld.Until(() => reads > 0);
                    handheld.Type("release");
                }
                finally
                {
                    rfid.Disconnect();
                }
            }
        }

        [Fact]
        public void TagListControlKeepsTheSelectedTagWhenAnotherIsRemoved()
        {
            TagListControl list = new TagListControl();
            Tags[] tags = { new Tags(Pallet1, "Pallet 1", TagStatus.Valid), new Tags(Pallet2, "Pallet 2", TagStatus.Valid), new Tags(Pallet3, "Pallet 3", TagStatus.ScanAgain) };
            foreach (Tags tag in tags)
                list.AddItem(tag);
            // SelectedItem is an index, so 2 selects Pallet3.
            list.SelectedItem = 2;

            // Removing an earlier row shifts the indexes, yet SelectedTag must still be Pallet3,
            // so the selection has to follow the tag.
            list.RemoveItem(tags[0]);
            Assert.Same(tags[2], list.SelectedTag);
            list.RemoveItem(tags[2]);
            // Removing the selected tag itself leaves no selection, and SelectedTag gives null
            // rather than a neighbouring row.
            Assert.Null(list.SelectedTag);
        }

        [Fact]
        public void LiteAndFullSayTheyCouldNotConnectWhenTheReaderIsNotRunningAndMainFormStays()
        {
            // No Handheld here, so the reader cannot connect.
            using (Ui ui = new Ui(() => new MainForm()))
            {
                foreach (string button in new[] { "buttonLite", "buttonFull" })
                {
                    Ui.Post(ui.Main, Ui.Find<Button>(ui.Main, button).PerformClick);
                    // The failure appears in a message box titled Pritatro, whose private strings
                    // must hold a text starting "Could not connect to LLRP rfid".
                    Form message = ui.WaitForForm(f => f.Text == "Pritatro");
                    Assert.Contains(Ui.Texts(message), t => t.StartsWith("Could not connect to LLRP rfid"));
                    Ui.Close(message);
                    Handheld.Until(() => !ui.IsOpen(f => f.Text == "Pritatro"));
                    // After the box closes, neither Lite nor Full is open and MainForm remains, so
                    // the loop can try the next button.
                    Assert.False(ui.IsOpen(f => f is LiteForm || f is FullForm));
                    Assert.True(ui.IsOpen(f => f is MainForm));
                }
            }
        }

        [Fact]
        public void DecodeSGTINGivesThePureIdentityUriAndRefusesOtherEPCs()
        {
            // Two SGTIN values must decode to the URIs shown. Stranger, and Pallet1 with its
            // fourth hex digit changed from 4 to C, must each throw an exception of any type.
            Assert.Equal("urn:epc:id:sgtin:0614141.812345.6789", EPC.decodeSGTIN("3074257BF7194E4000001A85"));
            Assert.Equal("urn:epc:id:sgtin:123456.1234567.42", EPC.decodeSGTIN("3038789004B5A1C00000002A"));
            Assert.ThrowsAny<Exception>(() => EPC.decodeSGTIN(Stranger));
            Assert.ThrowsAny<Exception>(() => EPC.decodeSGTIN("307C257BF7194E4000001A85"));
        }

        [Fact]
        public void GetAllTagsReadsTheTagFileAndIsEmptyWithoutOne()
        {
            // Every entry read from Tags.txt starts as ScanAgain with a count of 0.
            var tags = Tags.GetAllTags();
            Assert.Equal(new[] { Pallet1, Pallet2, Pallet3 }, tags.Keys);
            Assert.Equal("Pallet 2", tags[Pallet2].Name);
            Assert.All(tags.Values, t => { Assert.Equal(TagStatus.ScanAgain, t.Status); Assert.Equal(0, t.Count); });

            // The file is moved aside rather than deleted and put back in finally, so later tests
            // still find it; without the file, GetAllTags must give an empty result rather than
            // throw.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tags.txt");
            File.Move(file, file + ".away");
            try
            {
                Assert.Empty(Tags.GetAllTags());
            }
            finally
            {
                File.Move(file + ".away", file);
            }
        }
    }
}
