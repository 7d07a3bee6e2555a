/*
 * Shows counts of RFID tag reads against a catalogue of known tags. The constructor loads the
 * catalogue through ClearData, subscribes to the LLRP reader's tag and trigger events, then
 * connects and enables the reader. Trigger events set isReading. While it is set, TagRead updates
 * per-tag counts in tagList and the distinct IDs in readTags, beeps, and calls UpdateListView.
 * UpdateListView rebuilds the list and labels, and when no ScanAgain tags remain it disables the
 * reader and announces completion. Clicking a list item lends the reader to a modal GeigerForm
 * with this form's handlers detached, then restores them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Media;
using MelnoNia.Components;

namespace MelnoNia
{
    /// <summary>
    /// Form showing the tag read totals and the list of read tags.
    /// </summary>
    public class FullForm : System.Windows.Forms.Form
    {

        #region Properties and Fields

        /// <summary>
        /// These delegates let reader callbacks re-enter the same handler on the UI thread through
        /// Invoke.
        /// </summary>
        private delegate void TagReadDelegate(object sender, TagReadLLRPEventArgs e);
        private delegate void TriggerPulledDelegate(object sender, EventArgs e);
        private delegate void TriggerReleasedDelegate(object sender, EventArgs e);

        /// <summary>
        /// One reader instance is used for the form's whole life and is passed to GeigerForm while
        /// a tag is inspected.
        /// </summary>
        private LLRP rfid = new LLRP();

        // Keep track of the number of tags that have been read
        private List<string> readTags = new List<string>();

        // List to hold all of the tags and thei information
        private Dictionary<string, Tags> tagList = new Dictionary<string, Tags>();

        private Dictionary<string, Tags> exceptTagList = new Dictionary<string, Tags>();

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageSummary;
        private System.Windows.Forms.TabPage tabPageDetail;
        private System.Windows.Forms.Label labelReadStatus;
        private System.Windows.Forms.Panel panelTotals;
        private System.Windows.Forms.Label labelUniqueReads;
        private System.Windows.Forms.Label labelTagReads;
        private System.Windows.Forms.Label labelTotalTags;
        private System.Windows.Forms.Label labelTotalItems;
        private Button buttonClear;
        private Label labelUniqueReadCount;
        private Panel panelSummary;
        private Label labelUniqueReadsSummary;
        private Controls.TagListControl tagListControl;
        private MainMenu mainMenu;

        /// <summary>
        /// The handler instances are kept in fields so that exactly these delegates can be removed
        /// with -= on closing and around the GeigerForm dialog.
        /// </summary>
        private TagReadLLRPEventHandler tagEvent;
        private TriggerPulledNotifyHandler triggerPulled;
        private TriggerReleasedNotifyHandler triggerReleased;
        private bool overrideRead = false;
        /// <summary>
        /// This is set and cleared by the trigger handlers; while it is false, TagRead stops
        /// mid-batch and skips the list refresh.
        /// </summary>
        private bool isReading = false;
        /// <summary>
        /// This is read once in the constructor; it decides whether IDs missing from the catalogue
        /// are added, shown and counted in the totals.
        /// </summary>
        private bool showUnknown = false;

        #endregion Properties and Fields


        #region Generated Code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Owned components are only disposed on an explicit Dispose, not from a finalizer.
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageSummary = new System.Windows.Forms.TabPage();
            this.labelUniqueReadCount = new System.Windows.Forms.Label();
            this.panelSummary = new System.Windows.Forms.Panel();
            this.labelUniqueReadsSummary = new System.Windows.Forms.Label();
            this.tabPageDetail = new System.Windows.Forms.TabPage();
            this.tagListControl = new MelnoNia.Controls.TagListControl();
            this.labelReadStatus = new System.Windows.Forms.Label();
            this.panelTotals = new System.Windows.Forms.Panel();
            this.labelUniqueReads = new System.Windows.Forms.Label();
            this.labelTagReads = new System.Windows.Forms.Label();
            this.labelTotalTags = new System.Windows.Forms.Label();
            this.labelTotalItems = new System.Windows.Forms.Label();
            this.buttonClear = new System.Windows.Forms.Button();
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
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabPageSummary);
            this.tabControl.Controls.Add(this.tabPageDetail);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.None;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(240, 188);
            this.tabControl.TabIndex = 18;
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
            this.labelUniqueReadCount.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelUniqueReadCount.Font = new System.Drawing.Font("Tahoma", 65F, System.Drawing.FontStyle.Bold);
            this.labelUniqueReadCount.Location = new System.Drawing.Point(7, 38);
            this.labelUniqueReadCount.Name = "labelUniqueReadCount";
            this.labelUniqueReadCount.Size = new System.Drawing.Size(226, 117);
            this.labelUniqueReadCount.Text = "999";
            this.labelUniqueReadCount.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panelSummary
            // 
            this.panelSummary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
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
            this.tabPageDetail.Controls.Add(this.tagListControl);
            this.tabPageDetail.Controls.Add(this.labelReadStatus);
            this.tabPageDetail.Controls.Add(this.panelTotals);
            this.tabPageDetail.Controls.Add(this.buttonClear);
            this.tabPageDetail.Location = new System.Drawing.Point(0, 0);
            this.tabPageDetail.Name = "tabPageDetail";
            this.tabPageDetail.Size = new System.Drawing.Size(240, 165);
            this.tabPageDetail.Text = "Detail";
            // 
            // tagListControl
            // 
            this.tagListControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tagListControl.Location = new System.Drawing.Point(0, 29);
            this.tagListControl.Name = "tagListControl";
            this.tagListControl.Size = new System.Drawing.Size(240, 119);
            this.tagListControl.TabIndex = 21;
            this.tagListControl.Text = "tagListControl1";
            this.tagListControl.Click += new System.EventHandler(this.tagListControl_Click);
            // 
            // labelReadStatus
            // 
            this.labelReadStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelReadStatus.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelReadStatus.ForeColor = System.Drawing.Color.Black;
            this.labelReadStatus.Location = new System.Drawing.Point(5, 150);
            this.labelReadStatus.Name = "labelReadStatus";
            this.labelReadStatus.Size = new System.Drawing.Size(100, 16);
            this.labelReadStatus.Text = "Not Reading...";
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
            this.labelUniqueReads.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelUniqueReads.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelUniqueReads.Location = new System.Drawing.Point(148, 14);
            this.labelUniqueReads.Name = "labelUniqueReads";
            this.labelUniqueReads.Size = new System.Drawing.Size(48, 19);
            this.labelUniqueReads.Text = "0";
            this.labelUniqueReads.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelTagReads
            // 
            this.labelTagReads.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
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
            // buttonClear
            // 
            this.buttonClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClear.BackColor = System.Drawing.Color.LightSteelBlue;
            this.buttonClear.Location = new System.Drawing.Point(127, 147);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new System.Drawing.Size(113, 20);
            this.buttonClear.TabIndex = 20;
            this.buttonClear.Text = "Clear Data";
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // FullForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 188);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.statusBar);
            this.MaximizeBox = false;
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "FullForm";
            this.Text = "Full";
            this.Load += new System.EventHandler(this.FullForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FullForm_Closing);
            this.tabControl.ResumeLayout(false);
            this.tabPageSummary.ResumeLayout(false);
            this.panelSummary.ResumeLayout(false);
            this.tabPageDetail.ResumeLayout(false);
            this.panelTotals.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
        #region Constructor

        public FullForm()
        {
            // The wait cursor is restored in the finally block whether construction succeeds or
            // throws.
            Cursor.Current = Cursors.WaitCursor;
            InitializeComponent();

            try
            {
                // This runs before any event subscription; it resets the labels and fills tagList
                // from Tags.GetAllTags.
                ClearData();
                Logger.Instance.Log("Loading full form");
                // The option text defaults to "True"; text Convert.ToBoolean cannot parse throws
                // FormatException, which lands in the general catch below.
                showUnknown = Convert.ToBoolean(Global.Options.Get("ShowUnknown", "True"));
                // Set the ReaderAttenuation
                rfid.ReadAttenuation = 255;

                // Register for the TagReadEvent and TriggerEvent
                tagEvent = new TagReadLLRPEventHandler(TagRead);
                // Handlers are registered before Connect so that no early event is missed.
                rfid.TagReadEvent += tagEvent;
                triggerPulled = new TriggerPulledNotifyHandler(TriggerPulled);
                rfid.TriggerPulled += triggerPulled; 
                triggerReleased = new TriggerReleasedNotifyHandler(TriggerReleased);                
                rfid.TriggerReleased += triggerReleased;

                //Connect to the RFID module and enable it to scan for tags.
                rfid.Connect();
                // Enable follows Connect; scanning only begins after the connection is made.
                rfid.Enable();
            }
            catch (ApplicationException aex)
            {
                MessageBox.Show(aex.Message, "Pritatro");
                // FullForm_Closing ignores its arguments, so it is called with nulls to detach
                // handlers and disconnect; the new Exception then aborts construction so the
                // caller gets no form.
                FullForm_Closing(null, null);
                throw new Exception();
            }
            catch (Exception ex)
            {
                string strErrMsg = string.Empty;
                // Any message containing "connect" in any letter case, such as "Connect failed",
                // is replaced by the fixed connection hint; other messages are shown unchanged.
                if (ex.Message.IndexOf("connect", System.StringComparison.CurrentCultureIgnoreCase) > -1)
                {
                    strErrMsg = "Could not connect to LLRP rfid. Ensure LLRP is running or other applications using LLRP are closed";
                }
                else
                {
                    strErrMsg = ex.Message;
                }
                MessageBox.Show(strErrMsg, "Pritatro", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                //Close form.
                FullForm_Closing(null, null);
                //Throw exception so that the form constructor will stop executing and return.
                throw ex;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion Constructor

        #region Events

        /// <summary>
        /// <para>
        /// Event fires when the trigger is pulled. At this point we update the statusLabel to tell the user 
        /// that the unit is reading
        /// </para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TriggerPulled(object sender, EventArgs e)
        {
            // Invoke runs this same method synchronously on the UI thread, and the return keeps
            // the body from running a second time on the reader's thread.
            if (InvokeRequired)
            {
                Invoke(new TriggerPulledDelegate(TriggerPulled),
                    new object[] { sender, e });
                return;
            }
            // Unless we are scanning, don't do anything
            if (!rfid.scanningEnabled)
            {
                return;
            }
            // The status only changes while scanning is enabled, so after completion disables the
            // reader, trigger presses leave the label alone.
            labelReadStatus.Text = "Reading...";
            isReading = true;
        }

        /// <summary>
        /// <para>
        /// Event fires when the trigger is released. At this point we update the statusLabel to tell 
        /// the user that the unit is not reading
        /// </para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TriggerReleased(object sender, EventArgs e)
        {
            // Same marshalling as TriggerPulled.
            if (InvokeRequired)
            {
                Invoke(new TriggerReleasedDelegate(TriggerReleased),
                    new object[] { sender, e });
                return;
            }
            // Unless we are scanning, don't do anything
            if (!rfid.scanningEnabled)
            {
                return;
            }
            // Releasing the trigger clears isReading, which makes any batch still being processed
            // stop at its next tag.
            labelReadStatus.Text = "Not reading...";
            isReading = false;        
        }

        /// <summary>
        /// Update status bar
        /// </summary>
        /// <param name="data"></param>
        private void StatusHandler(string data)
        {
            statusBar.Text = data;            
        }

        /// <summary>
        /// Event fires every time a tag is read.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TagRead(object sender, TagReadLLRPEventArgs e)
        {
            // Invoke is synchronous, so the reader's thread waits until this batch, and any dialog
            // it opens, is finished.
            if (this.InvokeRequired)
            {
                this.Invoke(new TagReadDelegate(TagRead), new object[] { sender, e });
                return;
            }

            string tagID;
            Tags objTag;
            try
            {
                foreach (Symbol.RFID3.TagData tag in e.Tags)
                {
                    // Stop adding to the list if the trigger was released
                    if (!isReading)
                    {
                        // The rest of the batch is discarded, not queued, once the trigger is
                        // released.
                        break;
                    }

                    tagID = tag.TagID;

                    // Update if we know about this tag
                    if (tagList.ContainsKey(tagID))
                    {
                        // Count includes repeat reads; a catalogue tag seen three times across
                        // batches has Count 3.
                        tagList[tagID].Count++;

                        // The first read of a ScanAgain tag turns it Valid; this is what
                        // eventually empties the ScanAgain group and triggers completion.
                        if (tagList[tagID].Status == TagStatus.ScanAgain)
                        {
                            tagList[tagID].Status = TagStatus.Valid;                            
                        }

                        // readTags keeps each ID once. The first read of a tag adds it and always
                        // beeps, while later reads beep only when uniqueScanSoundOnly is false.
                        if (readTags.Contains(tagID))
                        {
                            if (!Global.uniqueScanSoundOnly) Global.BeepSound.Play();
                        }
                        else
                        {
                            readTags.Add(tagID);
                            Global.BeepSound.Play();
                        }
                    }
                    // If we don't know about the tag, add it to the list
                    else if (showUnknown)
                    {
                        // An unknown ID enters with Count 1 and status Unknown; when showUnknown
                        // is false, such IDs are ignored completely, with no sound and no count.
                        objTag = new Tags(tagID, "Unknown", TagStatus.Unknown);
                        objTag.Count = 1;
                        tagList.Add(tagID, objTag);
                        if (readTags.Contains(tagID))
                        {
                            if (!Global.uniqueScanSoundOnly) Global.BeepSound.Play();
                        }
                        else
                        {
                            readTags.Add(tagID);
                            Global.BeepSound.Play();
                        }
                    }                   
                }
                // DoEvents lets pending UI messages run before the list is rebuilt from scratch.
                if (isReading)
                {
                    System.Windows.Forms.Application.DoEvents();
                    UpdateListView();
                }
            }
            catch (Exception ex)
            {
                // Any exception ends processing of the current batch and is only reported.
                MessageBox.Show(ex.Message);
            }
        }
        #endregion //Events

        #region Methods

        private void UpdateListView()
        {
            // The list is rebuilt entirely from tagList on every batch, not updated incrementally.
            tagListControl.ClearList();
            
            // By Status
            List<Tags> validTags = new List<Tags>();
            List<Tags> unknownTags = new List<Tags>();
            List<Tags> reReadTags = new List<Tags>();
            int intTotalCount = 0;

            #region Sort Tags
            foreach (Tags tag in tagList.Values)
            {
                // intTotalCount sums Count over the tags that are displayed; for example, Valid
                // counts 2 and 1 plus an Unknown count of 4 with showUnknown on gives 7.
                switch (tag.Status)
                {
                    case TagStatus.Valid:
                        validTags.Add(tag);
                        intTotalCount += tag.Count;
                        break;
                    case TagStatus.ScanAgain:
                        reReadTags.Add(tag);
                        intTotalCount += tag.Count;
                        break;
                    // Unknown and any other status fall here; such tags are neither listed nor
                    // counted when showUnknown is false.
                    default:
                        {
                            if (showUnknown)
                            {
                                unknownTags.Add(tag);
                                intTotalCount += tag.Count;
                            }
                        }
                        break;
                }
            }
            #endregion // Sort Tags

            #region Update Treeview
            {
                // Display order is Valid first, then Unknown, then ScanAgain last.
                List<Tags> allTags = new List<Tags>(tagList.Count);
                allTags.AddRange(validTags);
                if (showUnknown) allTags.AddRange(unknownTags);
                allTags.AddRange(reReadTags);
                foreach (Tags tag in allTags)
                {
                    tagListControl.AddItem(tag);
                }
            }

            // The unique figure is the number of distinct IDs read since the last clear; the total
            // figure counts every read of a displayed tag.
            labelUniqueReads.Text = readTags.Count.ToString();
            labelUniqueReadCount.Text = readTags.Count.ToString();
            labelTotalTags.Text = intTotalCount.ToString();

            #endregion // Update Treeview
            // Completion means no catalogue tag is still ScanAgain; if the catalogue held none,
            // the first refresh already completes.
            if (reReadTags.Count == 0)
                {
                    rfid.Disable();
                    labelReadStatus.Text = "Not reading...";
                    Global.NotificationSound.Play();
                    // The modal message box blocks the UI thread until OK is pressed.
                    DialogResult res = MessageBox.Show("All Tags Read.  Please Release the Trigger.", "Complete", MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                        MessageBoxDefaultButton.Button1);
                    if (res == DialogResult.OK) { overrideRead = false; }
                }
        }

        /// <summary>
        /// Clear the controls
        /// </summary>
        private void ClearData()
        {
            // Every collection and counter is reset so that the unique and total figures start
            // again from zero.
            readTags.Clear();
            tagList.Clear();
            exceptTagList.Clear();
            tagListControl.ClearList();
            
            labelUniqueReads.Text = "0";
            labelTotalTags.Text = "0";
            labelUniqueReadCount.Text = "0";
            
            // tagList is replaced with a fresh catalogue, discarding per-tag counts and any
            // ScanAgain-to-Valid changes.
            tagList = Tags.GetAllTags();
            
            // This re-enables the reader in case completion had disabled it.
            rfid.Enable();
        }

        #endregion Methods

        #region Event Handlers

        /// <summary>
        /// Only ApplicationException is reported here; other exceptions from ClearData propagate.
        /// </summary>
        private void buttonClear_Click(object sender, EventArgs e)
        {
            try
            {
                ClearData();
            }
            catch (ApplicationException aex)
            {
                MessageBox.Show(aex.Message, "Pritatro");
            }            
        }

        /// <summary>
        /// Handlers are removed before Disconnect so that no callback reaches the closing form;
        /// errors are swallowed because the constructor's failure path also calls this.
        /// </summary>
        private void FullForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Disconnect from the reader, not doing so will have undesirable behaviors
            try
            {
                rfid.TagReadEvent -= tagEvent;
                rfid.TriggerPulled -= triggerPulled;
                rfid.TriggerReleased -= triggerReleased;
                rfid.Disconnect();
            }
            catch (Exception) { }
        }

        private void FullForm_Load(object sender, EventArgs e)
        {
            //Do nothing currently.
        }

        private void tagListControl_Click(object sender, EventArgs e)
        {
            // This acts only when the list has items and the selected index is not negative.
            if ((tagListControl.Items.Count > 0 && tagListControl.SelectedItem <= tagListControl.Items.Count && tagListControl.SelectedItem >= 0))
            {
                // The reader is disabled and this form's handlers are detached so that GeigerForm
                // alone receives reader events while its modal dialog is open.
                rfid.Disable();
                rfid.TagReadEvent -= tagEvent;
                rfid.TriggerPulled -= triggerPulled;
                rfid.TriggerReleased -= triggerReleased;
                GeigerForm f = new GeigerForm(tagListControl.SelectedTag, rfid);
                f.ShowDialog();
                f.Dispose();
                // After the dialog closes, handlers are reattached in the same order as in the
                // constructor and scanning resumes.
                rfid.TagReadEvent += tagEvent;
                rfid.TriggerPulled += triggerPulled;
                rfid.TriggerReleased += triggerReleased;
                rfid.Enable();
            }
        }

        #endregion //Event Handlers

    }
}
