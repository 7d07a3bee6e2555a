/*
 * Connects to an RFID reader through the LLRP component and, while the trigger is held, tallies
 * tag reads into a two-column list view with running totals. Reader callbacks can arrive off the
 * UI thread, so each handler re-invokes itself on the UI thread before touching controls or state.
 * Trigger pull and release set isReading, which TagRead checks for every tag. m_TagTable maps each
 * raw tag ID to its list row, so repeat reads update that row's count instead of adding a row.
 * ClearForm resets the list, table, counters and labels together, and closing detaches the
 * handlers and disconnects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Symbol.RFID3;
using MelnoNia.Components;

namespace MelnoNia
{
    public class LiteForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// These delegates match the handler signatures so Control.Invoke can re-run each handler
        /// on the UI thread.
        /// </summary>
        private delegate void TriggerPulledDelegate(object sender, EventArgs e);
        private delegate void TriggerReleasedDelegate(object sender, EventArgs e);
        private delegate void TagReadDelegate(object sender, TagReadLLRPEventArgs e);

        private Components.LLRP rfid = new Components.LLRP();
        private TagReadLLRPEventHandler tagEvent;
        private TriggerPulledNotifyHandler triggerPulled;
        private TriggerReleasedNotifyHandler triggerReleased;
        /// <summary>
        /// True between a trigger pull and its release, and only set while the reader reports
        /// scanning enabled; TagRead drops tags while it is false.
        /// </summary>
        private bool isReading;
        /// <summary>
        /// Sum of TagSeenCount over every accepted read since the last clear, shown in
        /// labelTotalTags.
        /// </summary>
        private int totalReads;
        /// <summary>
        /// Maps the raw TagID to its row index in listView. Rows are only appended here and cleared
        /// together with this table in ClearForm, so the stored indices stay valid.
        /// </summary>
        private Dictionary<string, int> m_TagTable = new Dictionary<string, int>();
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageSummary;
        private System.Windows.Forms.TabPage tabPageDetail;
        private System.Windows.Forms.Label labelReadStatus;
        private System.Windows.Forms.Button buttonClear;
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.ColumnHeader chTag;
        private System.Windows.Forms.ColumnHeader chCount;
        private System.Windows.Forms.Panel panelSummary;
        private System.Windows.Forms.Label labelUniqueReadsSummary;
        private System.Windows.Forms.Label labelUniqueReadCount;
        private System.Windows.Forms.Panel panelTotals;
        private System.Windows.Forms.Label labelUniqueReads;
        private System.Windows.Forms.Label labelTagReads;
        private System.Windows.Forms.Label labelTotalTags;
        private System.Windows.Forms.Label labelTotalItems;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.ComponentModel.IContainer components;

        public LiteForm()
        {
            Cursor.Current = Cursors.WaitCursor;
            InitializeComponent();
            ClearForm();
            try
            {
                rfid.ReadAttenuation = 255;

                tagEvent = new TagReadLLRPEventHandler(TagRead);
                rfid.TagReadEvent += tagEvent;
                triggerPulled = new TriggerPulledNotifyHandler(TriggerPulled);
                rfid.TriggerPulled += triggerPulled;
                triggerReleased = new TriggerReleasedNotifyHandler(TriggerReleased);
                rfid.TriggerReleased += triggerReleased;
                rfid.Connect();
                rfid.Enable();
            }
            catch (Exception e)
            {
                string msg = string.Empty;

                // A message containing "connect" in any letter case gets fixed guidance text; any
                // other failure shows its own message.
                if (e.Message.IndexOf("connect", StringComparison.CurrentCultureIgnoreCase) > -1)
                {
                    msg = "Could not connect to LLRP rfid. Ensure LLRP is running or other applications using LLRP are closed";
                }
                else
                {
                    msg = e.Message;
                }

                MessageBox.Show(msg, "Pritatro",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand,
                    MessageBoxDefaultButton.Button1);

                // The constructor is about to throw, so the form is never created and its Closing
                // event cannot fire; handlers are detached and the reader disconnected here
                // instead.
                this.LiteForm_Closing(null, null);

                throw e;
            }
            finally
            {
                // Runs on both the success and the failure path, so the wait cursor is always
                // restored.
                Cursor.Current = Cursors.Default;
            }
        }

        private void TriggerPulled(object sender, EventArgs e)
        {
            // Invoke blocks until the UI-thread call finishes, and the early return stops this
            // off-thread call from touching controls.
            if (this.InvokeRequired)
            {
                TriggerPulledDelegate del = new TriggerPulledDelegate(TriggerPulled);
                this.Invoke(del, new object[] { sender, e });
                return;
            }

            // While scanning is disabled a pull changes neither the label nor isReading.
            if (!rfid.scanningEnabled) return;
            labelReadStatus.Text = "Reading...";

            isReading = true;
        }

        private void TriggerReleased(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                TriggerReleasedDelegate del = new TriggerReleasedDelegate(TriggerReleased);
                this.Invoke(del, new object[] { sender, e });
                return;
            }

            if (!rfid.scanningEnabled) return;
            labelReadStatus.Text = "Not reading...";

            isReading = false;
        }

        private void TagRead(object sender, TagReadLLRPEventArgs e)
        {
            if (this.InvokeRequired)
            {
                TagReadDelegate dlg = new TagReadDelegate(TagRead);
                this.Invoke(dlg, new object[] { sender, e });
                return;
            }

            try
            {
                foreach (TagData tag in e.Tags)
                {
                    // Releasing the trigger mid-batch drops the rest of the batch; those tags are
                    // not kept for later.
                    if (!isReading)
                        break;

                    string tagid = tag.TagID;

                    if (m_TagTable.ContainsKey(tagid))
                    {
                        // Repeat reads beep only when uniqueScanSoundOnly is off, while a new tag
                        // beeps in every case.
                        if (!Global.uniqueScanSoundOnly)
                            Global.BeepSound.Play();

                        // For example, a row showing 5 with a TagSeenCount of 3 becomes 8, and
                        // totalReads also grows by 3.
                        int index = m_TagTable[tagid]; //Find index of value using Key
                        ListViewItem itemFound = this.listView.Items[index]; //Get item using index

                        //Read value of existing listview item
                        uint uintCount = UInt32.Parse(itemFound.SubItems[1].Text) + tag.TagSeenCount;

                        itemFound.SubItems[1].Text = uintCount.ToString();
                        totalReads += tag.TagSeenCount;
                    }
                    else
                    {
                        Global.BeepSound.Play();

                        string tagText = tag.TagID;
                        // If SGTIN decoding fails, the raw ID is shown. The table key stays the
                        // raw tagid either way, so repeats match whatever text is displayed.
                        if (Global.displaySGTIN)
                        {
                            Logger.Instance.Log("pre-decode: " + tagText);
                            try
                            {
                                tagText = EPC.decodeSGTIN(tagid);
                            }
                            catch
                            {
                                tagText = tagid;
                            }
                            Logger.Instance.Log("post-decode: " + tagText);
                        }

                        ListViewItem row = new ListViewItem(new string[] { tagText, tag.TagSeenCount.ToString() });
                        totalReads += tag.TagSeenCount;
                        row.ImageIndex = 0;
                        listView.BeginUpdate();
                        listView.Items.Add(row);
                        listView.EndUpdate();

                        // After Add, row.Index is the row's position in the list, which the
                        // duplicate branch above uses to find it again.
                        m_TagTable.Add(tagid, row.Index);

                        labelUniqueReads.Text = m_TagTable.Count.ToString();
                        labelUniqueReadCount.Text = m_TagTable.Count.ToString();
                    }
                    labelTotalTags.Text = totalReads.ToString();
                }
                // Lets the UI process pending paint and input messages after each batch.
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                // Any exception shows its message and skips the rest of the current batch.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Resets every counter and label together with the table, so the list, the table and the
        /// totals stay in step.
        /// </summary>
        private void ClearForm()
        {
            listView.Items.Clear();
            labelUniqueReads.Text = "0";
            labelTotalTags.Text = "0";
            labelUniqueReadCount.Text = "0";
            m_TagTable.Clear();
            totalReads = 0;
        }

        private void buttonClear_Click(object sender, EventArgs e)
        {
            ClearForm();
        }

        /// <summary>
        /// Also called directly from the constructor's failure path with null arguments. Errors are
        /// swallowed because the reader may already be unusable.
        /// </summary>
        private void LiteForm_Closing(object sender, CancelEventArgs e)
        {
            // Detach event handlers from RFID object
            try
            {
                rfid.TagReadEvent -= tagEvent;
                rfid.TriggerPulled -= triggerPulled;
                rfid.TriggerReleased -= triggerReleased;
                rfid.Disconnect();
            }
            catch { } // Can't do anything at this point
        }

        private void LiteForm_Load(object sender, EventArgs e)
        {
        }

        private void listView_ItemActivate(object sender, EventArgs e)
        {
            // ItemActivate comes from a selected item, and index 0 is the first selected row.
            int index = listView.SelectedIndices[0]; //Find index of selected item
            ListViewItem itemFound = this.listView.Items[index]; //Get item using index

            if (itemFound != null)
            {
                // Only text longer than 24 characters opens a message box with the full tag text;
                // shorter entries do nothing.
                if (itemFound.Text.Length > 24)
                {
                    MessageBox.Show(itemFound.Text, "Tag ID");
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a Summary tab with a large unique-count label and a Detail tab holding totals,
        /// the tag list, the read status label and the Clear button.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LiteForm));
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.imageList = new System.Windows.Forms.ImageList();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageSummary = new System.Windows.Forms.TabPage();
            this.labelUniqueReadCount = new System.Windows.Forms.Label();
            this.panelSummary = new System.Windows.Forms.Panel();
            this.labelUniqueReadsSummary = new System.Windows.Forms.Label();
            this.tabPageDetail = new System.Windows.Forms.TabPage();
            this.panelTotals = new System.Windows.Forms.Panel();
            this.labelUniqueReads = new System.Windows.Forms.Label();
            this.labelTagReads = new System.Windows.Forms.Label();
            this.labelTotalTags = new System.Windows.Forms.Label();
            this.labelTotalItems = new System.Windows.Forms.Label();
            this.labelReadStatus = new System.Windows.Forms.Label();
            this.buttonClear = new System.Windows.Forms.Button();
            this.listView = new System.Windows.Forms.ListView();
            this.chTag = new System.Windows.Forms.ColumnHeader();
            this.chCount = new System.Windows.Forms.ColumnHeader();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.tabControl.SuspendLayout();
            this.tabPageSummary.SuspendLayout();
            this.panelSummary.SuspendLayout();
            this.tabPageDetail.SuspendLayout();
            this.panelTotals.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusBar
            // 
            this.statusBar.Location = new System.Drawing.Point(0, 166);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(240, 22);
            // 
            // imageList
            // 
            this.imageList.ImageSize = new System.Drawing.Size(10, 10);
            this.imageList.Images.Clear();
            this.imageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.tabControl.Controls.Add(this.tabPageSummary);
            this.tabControl.Controls.Add(this.tabPageDetail);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.None;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(240, 188);
            this.tabControl.TabIndex = 14;
            // 
            // tabPageSummary
            // 
            this.tabPageSummary.Controls.Add(this.labelUniqueReadCount);
            this.tabPageSummary.Controls.Add(this.panelSummary);
            this.tabPageSummary.Location = new System.Drawing.Point(0, 0);
            this.tabPageSummary.Name = "tabPageSummary";
            this.tabPageSummary.Size = new System.Drawing.Size(240, 165);
            this.tabPageSummary.Text = "Summary";
            // 
            // labelUniqueReadCount
            // 
            this.labelUniqueReadCount.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.labelUniqueReadCount.Font = new System.Drawing.Font("Tahoma", 65F, System.Drawing.FontStyle.Bold);
            this.labelUniqueReadCount.Location = new System.Drawing.Point(7, 40);
            this.labelUniqueReadCount.Name = "labelUniqueReadCount";
            this.labelUniqueReadCount.Size = new System.Drawing.Size(226, 117);
            this.labelUniqueReadCount.Text = "999";
            this.labelUniqueReadCount.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panelSummary
            // 
            this.panelSummary.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.panelSummary.BackColor = System.Drawing.Color.LightSteelBlue;
            this.panelSummary.Controls.Add(this.labelUniqueReadsSummary);
            this.panelSummary.Location = new System.Drawing.Point(0, 0);
            this.panelSummary.Name = "panelSummary";
            this.panelSummary.Size = new System.Drawing.Size(240, 21);
            // 
            // labelUniqueReadsSummary
            // 
            this.labelUniqueReadsSummary.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.labelUniqueReadsSummary.Location = new System.Drawing.Point(47, 1);
            this.labelUniqueReadsSummary.Name = "labelUniqueReadsSummary";
            this.labelUniqueReadsSummary.Size = new System.Drawing.Size(147, 20);
            this.labelUniqueReadsSummary.Text = "Unique Tag Reads:";
            // 
            // tabPageDetail
            // 
            this.tabPageDetail.Controls.Add(this.panelTotals);
            this.tabPageDetail.Controls.Add(this.labelReadStatus);
            this.tabPageDetail.Controls.Add(this.buttonClear);
            this.tabPageDetail.Controls.Add(this.listView);
            this.tabPageDetail.Location = new System.Drawing.Point(0, 0);
            this.tabPageDetail.Name = "tabPageDetail";
            this.tabPageDetail.Size = new System.Drawing.Size(232, 162);
            this.tabPageDetail.Text = "Detail";
            // 
            // panelTotals
            // 
            this.panelTotals.BackColor = System.Drawing.Color.LightSteelBlue;
            this.panelTotals.Controls.Add(this.labelUniqueReads);
            this.panelTotals.Controls.Add(this.labelTagReads);
            this.panelTotals.Controls.Add(this.labelTotalTags);
            this.panelTotals.Controls.Add(this.labelTotalItems);
            this.panelTotals.Location = new System.Drawing.Point(0, 0);
            this.panelTotals.Name = "panelTotals";
            this.panelTotals.Size = new System.Drawing.Size(240, 29);
            // 
            // labelUniqueReads
            // 
            this.labelUniqueReads.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.labelUniqueReads.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelUniqueReads.Location = new System.Drawing.Point(148, 14);
            this.labelUniqueReads.Name = "labelUniqueReads";
            this.labelUniqueReads.Size = new System.Drawing.Size(48, 19);
            this.labelUniqueReads.Text = "0";
            this.labelUniqueReads.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelTagReads
            // 
            this.labelTagReads.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.labelTagReads.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.labelTagReads.Location = new System.Drawing.Point(116, 1);
            this.labelTagReads.Name = "labelTagReads";
            this.labelTagReads.Size = new System.Drawing.Size(119, 20);
            this.labelTagReads.Text = "Unique Tag Reads:";
            // 
            // labelTotalTags
            // 
            this.labelTotalTags.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelTotalTags.Location = new System.Drawing.Point(14, 14);
            this.labelTotalTags.Name = "labelTotalTags";
            this.labelTotalTags.Size = new System.Drawing.Size(48, 19);
            this.labelTotalTags.Text = "0";
            this.labelTotalTags.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelTotalItems
            // 
            this.labelTotalItems.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.labelTotalItems.Location = new System.Drawing.Point(4, 1);
            this.labelTotalItems.Name = "labelTotalItems";
            this.labelTotalItems.Size = new System.Drawing.Size(86, 20);
            this.labelTotalItems.Text = "Total Reads:";
            // 
            // labelReadStatus
            // 
            this.labelReadStatus.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.labelReadStatus.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelReadStatus.ForeColor = System.Drawing.Color.Black;
            this.labelReadStatus.Location = new System.Drawing.Point(4, 147);
            this.labelReadStatus.Name = "labelReadStatus";
            this.labelReadStatus.Size = new System.Drawing.Size(100, 20);
            this.labelReadStatus.Text = "Not Reading...";
            // 
            // buttonClear
            // 
            this.buttonClear.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.buttonClear.BackColor = System.Drawing.Color.LightSteelBlue;
            this.buttonClear.Location = new System.Drawing.Point(118, 145);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new System.Drawing.Size(113, 20);
            this.buttonClear.TabIndex = 16;
            this.buttonClear.Text = "Clear List";
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // listView
            // 
            this.listView.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.listView.Columns.Add(this.chTag);
            this.listView.Columns.Add(this.chCount);
            this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView.Location = new System.Drawing.Point(0, 29);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(232, 116);
            this.listView.SmallImageList = this.imageList;
            this.listView.TabIndex = 15;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.ItemActivate += new System.EventHandler(this.listView_ItemActivate);
            // 
            // chTag
            // 
            this.chTag.Text = "Tag";
            this.chTag.Width = 198;
            // 
            // chCount
            // 
            this.chCount.Text = "Count";
            this.chCount.Width = 35;
            // 
            // LiteForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 188);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.statusBar);
            this.MaximizeBox = false;
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "LiteForm";
            this.Text = "Lite";
            this.Load += new System.EventHandler(this.LiteForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.LiteForm_Closing);
            this.tabControl.ResumeLayout(false);
            this.tabPageSummary.ResumeLayout(false);
            this.panelSummary.ResumeLayout(false);
            this.tabPageDetail.ResumeLayout(false);
            this.panelTotals.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
