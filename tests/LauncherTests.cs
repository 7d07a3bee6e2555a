using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using MobileRFIDLauncher;
using Xunit;

namespace Tests
{
    public class LauncherTests
    {
        /// <summary>
        /// The two registry keys under HKLM that the launcher is expected to write its status to.
        /// </summary>
        private const string PageStatus = @"Software\Microsoft\CHome\RFID\PageStatus", CondensedPage = @"Software\Microsoft\CHome\RFID\CondensedPage";

        /// <summary>
        /// Used inside polling loops, so each call finds the label again and reads it on the form's
        /// thread.
        /// </summary>
        private static string Status(Form screen)
        {
            return Ui.Call(screen, () => Ui.Find<Label>(screen, "label_ApplicationMgrStatus").Text);
        }

        /// <summary>
        /// OpenSubKey gives null for a missing key, so this throws unless the key exists; a missing
        /// value gives null.
        /// </summary>
        private static string Read(string key, string name)
        {
            using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(key))
                return (string)registryKey.GetValue(name);
        }

        [Fact]
        public void TheServiceStatusSetsTheLabelItsColourAndWhetherConfigureRFIDResponds()
        {
            using (Handheld handheld = new Handheld())
            using (Ui ui = new Ui(() => new Pritatro()))
            {
                Form screen = ui.Main;
                Assert.Equal("Mobile RFID 2.1.0 (C) 2015", Ui.Call(screen, () => Ui.Find<Label>(screen, "label_MobileRFID").Text));
                // Each tuple is a status to type, the label colour expected for it and whether
                // Configure RFID should respond. For example, "Stopped: Low Battery" expects
                // orange and a disabled panel, while "Warning: Low power" expects yellow and keeps
                // the panel enabled.
                foreach (var state in new[] {
                    Tuple.Create("Running", Color.Green, true),
                    Tuple.Create("Stopped: Low Battery", Color.Orange, false),
                    Tuple.Create("Warning: Low power", Color.Yellow, true),
                    Tuple.Create("Critical: Radio Muted", Color.Red, true),
                    Tuple.Create("Running: AC power in", Color.Green, true) })
                {
                    handheld.Type("status " + state.Item1);
                    // Waiting for the text first makes sure the colour and Enabled checks see this
                    // status rather than the previous one.
                    Handheld.Until(() => Status(screen) == state.Item1);
                    Assert.Equal(state.Item2, Ui.Call(screen, () => Ui.Find<Label>(screen, "label_ApplicationMgrStatus").ForeColor));
                    Assert.Equal(state.Item3, Ui.Call(screen, () => Ui.Find<Panel>(screen, "panel_ConfigureRFID").Enabled));
                    // Configure Region stays enabled in every status, Stopped included.
                    Assert.True(Ui.Call(screen, () => Ui.Find<Panel>(screen, "panel_ConfigureRegion").Enabled));
                }
            }
        }

        [Fact]
        public void ThePanelsCommandTheService()
        {
            using (Handheld handheld = new Handheld())
            using (Ui ui = new Ui(() => new Pritatro()))
            {
                Form screen = ui.Main;
                Handheld.Until(() => Status(screen) == "Running");
                Ui.Click(Ui.Find<Panel>(screen, "panel_ApplicationMgr"));
                Handheld.Until(() => handheld.Output.Contains("Status: Stopped") && Status(screen) == "Stopped");
                Ui.Click(Ui.Find<Panel>(screen, "panel_ApplicationMgr"));
                // EndsWith rather than Contains, because "Status: Running" was already printed
                // before the stop; only a newest line saying Running proves the restart.
                Handheld.Until(() => handheld.Output.EndsWith("Status: Running" + Environment.NewLine) && Status(screen) == "Running");

                Ui.Click(Ui.Find<Panel>(screen, "panel_ConfigureRFID"));
                Handheld.Until(() => handheld.Output.Contains("Opening the LLRP configuration screen"));
                Ui.Click(Ui.Find<Panel>(screen, "panel_ConfigureRegion"));
                Handheld.Until(() => handheld.Output.Contains("Opening the region configuration screen"));
                Ui.Click(Ui.Find<Panel>(screen, "panel_Version"));
                Handheld.Until(() => handheld.Output.Contains("Opening the version screen"));
            }
        }

        [Fact]
        public void WithNoServiceWindowTheStatusIsApplicationClosedAndAConfigurePanelSaysSo()
        {
            // "Running" is planted in both keys first, so the assertions below prove the launcher
            // overwrote the values rather than merely finding them unset.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(PageStatus))
                key.SetValue("Status", "Running");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(CondensedPage))
                key.SetValue("TitleAndStatus", "Running");
            // No Handheld here, so no service is running for the form to find.
            using (Ui ui = new Ui(() => new Pritatro()))
            {
                Form screen = ui.Main;
                Handheld.Until(() => Status(screen) == "Application Closed");
                // With no service the label turns dark grey, and both registry values are
                // rewritten to the same text.
                Assert.Equal(Color.DarkGray, Ui.Call(screen, () => Ui.Find<Label>(screen, "label_ApplicationMgrStatus").ForeColor));
                Assert.Equal("Application Closed", Read(PageStatus, "Status"));
                Assert.Equal("Application Closed", Read(CondensedPage, "TitleAndStatus"));

                // Configure Region stays enabled, but with no service a click answers with a
                // message box instead of a command.
                Ui.Click(Ui.Find<Panel>(screen, "panel_ConfigureRegion"));
                // The box is matched by a type name containing MessageBox, and Texts reads its
                // private string fields to find the message.
                Form message = ui.WaitForForm(f => f.GetType().Name.Contains("MessageBox"));
                Assert.Contains("RFID Application is not running", Ui.Texts(message));
            }
        }
    }
}
