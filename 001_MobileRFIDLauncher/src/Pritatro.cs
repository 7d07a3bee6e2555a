/*
 * Shows the tag-reading service's state and lets the user start it or send it commands through its
 * window. A Windows Forms timer calls UpdateApplicationMgrPanel on the UI thread; that method
 * checks for the service window, reads the status string from the registry, maps it to a colour,
 * an icon and a MOBILE_RFID_STATUS, and then lets updatePanelItems decide which panels respond.
 * Panel clicks highlight one panel and pass an RFID_MESSAGE to SendMessageToRFIDApplication. The
 * work then runs on the thread pool, where the window is looked up again and either a WM_COMMAND
 * is sent or the service executable is started. The run/stop click decides what to send from the
 * label text that the last refresh wrote.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;

namespace MobileRFIDLauncher
{
    public partial class Pritatro : Form
    {
        /// <summary>
        /// Command ids sent as the wParam of WM_COMMAND to the service window; the service's own
        /// menu handling gives them meaning, so they must match its values.
        /// </summary>
        private const int ID_MOBILE_RFID_RUN = 0x8;
        private const int ID_MOBILE_RFID_STOP = 0x9;
        private const int ID_MOBILE_RFID_RUN_STOP = 0x3;
        private const int ID_LLRP_CONFIG = 0x4;
        private const int ID_VERSION_INFO = 0x5;
        private const int ID_REGION_CONFIG = 0xA;
        /// <summary>
        /// Standard Win32 message codes for a command and for destroying a window.
        /// </summary>
        private const int WM_COMMAND = 0x111;
        private const int WM_DESTROY = 0x2;

        #region Objects

        /// <summary>
        /// Cached result of the last IsRFIDApplicationRunning call; it is overwritten on every
        /// timer tick and click.
        /// </summary>
        internal bool rfidApplicationRunning;
        private System.Windows.Forms.Timer periodicUIUpdateTimer;
        /// <summary>
        /// Holds its default, the first member ENABLING, until a recognised registry status string
        /// is mapped; updatePanelItems reads it to enable or disable the Configure RFID panel.
        /// </summary>
        internal MOBILE_RFID_STATUS mobileRfidStatus;

        #endregion

        #region Enums

        /// <summary>
        /// Requests from the panels; every value except APPLICATION_LAUNCH maps to one command id
        /// in SendMessageToRFIDApplicationCallback.
        /// </summary>
        internal enum RFID_MESSAGE
        {
            CONFIGURE_RFID,
            CONFIGURE_REGION,
            VERSION,
            ENABLE,
            DISABLE,
            ENABLE_DISABLE,
            APPLICATION_LAUNCH
        }

        /// <summary>
        /// Set only by UpdateApplicationMgrPanel from the exact registry status string; strings
        /// with no matching case leave the previous value in place.
        /// </summary>
        internal enum MOBILE_RFID_STATUS
        {
            ENABLING,
            RUNNING_RADIO_ON,
            RUNNING_RADIO_OFF,
            STOPPED,
            EXIT,
            WARNING,
            CRITICAL
        }
        #endregion Enums

        #region Delegates and Events
        /// <summary>
        /// Timer Tick handler; Windows Forms timers raise Tick on the UI thread, so the panel
        /// update can touch controls directly.
        /// </summary>
        public void periodicUIUpdateEvent(Object source, EventArgs myEventArgs)
        {
            UpdateApplicationMgrPanel();
        }

        /// <summary>
        /// Sends WM_DESTROY to the window that FindWindow returns for this class and title.
        /// </summary>
        public void KillWindow(string className, string title)
        {
            IntPtr hwndOfTargetWindow = RFIDPInvokes.FindWindow(className, title);
            RFIDPInvokes.SendMessage(hwndOfTargetWindow,WM_DESTROY,0,0);
        }

        /// <summary>
        /// Same as KillWindow with the window class fixed to "Dialog", so the only input needed is
        /// the message box's caption.
        /// </summary>
        public void CloseMessageBox(string title)
        {
            //close the message box, class name is Dialog.
           IntPtr hwndMsgBox = RFIDPInvokes.FindWindow("Dialog", title);
           RFIDPInvokes.SendMessage(hwndMsgBox, WM_DESTROY, 0, 0);
        }

        /// <summary>
        /// The service counts as running exactly when a window with that class and title exists; a
        /// zero handle means none was found.
        /// </summary>
        private bool IsRFIDApplicationRunning()
        {
            IntPtr hwndOfTargetWindow = RFIDPInvokes.FindWindow("MobileRFID", "MobileRFID");
            if (hwndOfTargetWindow == IntPtr.Zero)
            {
                rfidApplicationRunning = false;
            }
            else
            {
                rfidApplicationRunning = true;
            }
            return rfidApplicationRunning;
        }

        /// <summary>
        /// SendMessage does not return until the target window has handled the message, so it is
        /// queued on the thread pool to keep the form's message loop responsive while the service
        /// runs the command.
        /// </summary>
        private void SendMessageToRFIDApplication(RFID_MESSAGE rfidMessage)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(SendMessageToRFIDApplicationCallback), rfidMessage);
        }


        /// <summary>
        /// Runs on a thread-pool thread; the window is looked up again here because the service may
        /// have closed since the click was handled.
        /// </summary>
        private void SendMessageToRFIDApplicationCallback(Object rfidMessage)
        {
            IntPtr hwndOfRFIDApplication = RFIDPInvokes.FindWindow("MobileRFID", "MobileRFID");

            // APPLICATION_LAUNCH has no case in this switch, so while the service is running a
            // launch request sends nothing.
            if (hwndOfRFIDApplication != IntPtr.Zero)
            {
                switch ((RFID_MESSAGE)rfidMessage)
                {
                    case RFID_MESSAGE.CONFIGURE_REGION:
                        RFIDPInvokes.SendMessage(hwndOfRFIDApplication, WM_COMMAND, ID_REGION_CONFIG, 0);
                        break;

                    case RFID_MESSAGE.CONFIGURE_RFID:
                        RFIDPInvokes.SendMessage(hwndOfRFIDApplication, WM_COMMAND, ID_LLRP_CONFIG, 0);
                        break;

                    case RFID_MESSAGE.VERSION:
                        RFIDPInvokes.SendMessage(hwndOfRFIDApplication, WM_COMMAND, ID_VERSION_INFO, 0);
                        break;

                    case RFID_MESSAGE.ENABLE:
                        RFIDPInvokes.SendMessage(hwndOfRFIDApplication, WM_COMMAND, ID_MOBILE_RFID_RUN, 0);
                        break;

                    case RFID_MESSAGE.DISABLE:
                        RFIDPInvokes.SendMessage(hwndOfRFIDApplication, WM_COMMAND, ID_MOBILE_RFID_STOP, 0);
                        break;

                    case RFID_MESSAGE.ENABLE_DISABLE:
                        RFIDPInvokes.SendMessage(hwndOfRFIDApplication, WM_COMMAND, ID_MOBILE_RFID_RUN_STOP, 0);
                        break;

                }//switch
            }//if (hwndOfRFIDApplication != IntPtr.Zero)

            else
            {
                // With no service window, only a launch request starts the executable; any other
                // request just tells the user the service is not running.
                if ((RFID_MESSAGE)rfidMessage == RFID_MESSAGE.APPLICATION_LAUNCH)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    System.Diagnostics.Process.Start("\\Application\\RFID\\Server\\MobileRFID.exe", null);
                    Cursor.Current = Cursors.Default;
                }
                else
                {
                    MessageBox.Show("RFID Application is not running");

                }
            }
        }

        #endregion Methods

        #region Construction

        /// <summary>
        /// The timer is enabled at the end of the constructor, so ticks only begin once the message
        /// loop runs, and Load has already done one update by then.
        /// </summary>
        public Pritatro()
        {
            InitializeComponent();

            periodicUIUpdateTimer = new System.Windows.Forms.Timer();
            periodicUIUpdateTimer.Interval = 500;
            periodicUIUpdateTimer.Tick +=new EventHandler(periodicUIUpdateEvent);

            periodicUIUpdateTimer.Enabled = true;
        }

        #endregion Constructure

        #region UI Handling

        /// <summary>
        /// Refresh repaints the grey highlight at once, before the run or stop decision is made.
        /// </summary>
        private void panel_ApplicationMgr_Click(object sender, EventArgs e)
        {
            panel_ApplicationMgr.BackColor = Color.LightGray;
            panel_ConfigureRegion.BackColor = SystemColors.Window;
            panel_ConfigureRFID.BackColor = SystemColors.Window;
            panel_Version.BackColor = SystemColors.Window;
            panel_ApplicationMgr.Refresh();

            if (IsRFIDApplicationRunning())
            {
                // StartsWith matches "Stopped", "Stopped: No Radio" and "Stopped: Low Battery",
                // which all lead to a run request. Every other status, including "Enabling..." and
                // the warning and critical strings, leads to a stop request.
                if (label_ApplicationMgrStatus.Text.StartsWith("Stopped"))
                {
                    SendMessageToRFIDApplication(RFID_MESSAGE.ENABLE);
                }
                else
                {
                    SendMessageToRFIDApplication(RFID_MESSAGE.DISABLE);
                }
            }
            else
            {
                SendMessageToRFIDApplication(RFID_MESSAGE.APPLICATION_LAUNCH);
            }

        }

        private void panel_ConfigureRFID_Click(object sender, EventArgs e)
        {
            panel_ApplicationMgr.BackColor = SystemColors.Window;
            panel_ConfigureRFID.BackColor = Color.LightGray;
            panel_ConfigureRegion.BackColor = SystemColors.Window;
            panel_Version.BackColor = SystemColors.Window;

            SendMessageToRFIDApplication(RFID_MESSAGE.CONFIGURE_RFID);
        }

        private void panel_ConfigureRegion_Click(object sender, EventArgs e)
        {
            panel_ApplicationMgr.BackColor = SystemColors.Window;
            panel_ConfigureRFID.BackColor = SystemColors.Window;
            panel_ConfigureRegion.BackColor = Color.LightGray;
            panel_Version.BackColor = SystemColors.Window;

            SendMessageToRFIDApplication(RFID_MESSAGE.CONFIGURE_REGION);
        }

        private void panel_Version_Click(object sender, EventArgs e)
        {
            panel_ApplicationMgr.BackColor = SystemColors.Window;
            panel_ConfigureRFID.BackColor = SystemColors.Window;
            panel_ConfigureRegion.BackColor = SystemColors.Window;
            panel_Version.BackColor = Color.LightGray;

            SendMessageToRFIDApplication(RFID_MESSAGE.VERSION);
        }

        /// <summary>
        /// Called by the timer, on Load and on GotFocus.
        /// </summary>
        private void UpdateApplicationMgrPanel()
        {
            // When no service window exists, the page keys are rewritten to "Application Closed"
            // so that the read below maps the state to EXIT. updatePanelItems then re-enables the
            // run/stop, region and version panels, so the disabling here only lasts when the
            // PageStatus key cannot be opened.
            if (!IsRFIDApplicationRunning())
            {
                panel_ApplicationMgr.Enabled = false;
                panel_ConfigureRegion.Enabled = false;

                panel_ConfigureRFID.Enabled = false;
                panel_Version.Enabled = false;

                // Opened writable because this branch stores the closed status and icon path.
                RegistryKey myRegKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\CHome\RFID\PageStatus", true);
                if (myRegKey != null)
                {
                    myRegKey.SetValue("Icon", @"\Application\RFID\UI\90x90 rfid_exit.PNG");
                    myRegKey.SetValue("Status", "Application Closed");
                    myRegKey.Close();
                }

                myRegKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\CHome\RFID\CondensedPage", true);
                if (myRegKey != null)
                {
                    myRegKey.SetValue("Icon", @"\Application\RFID\UI\90x90 rfid_exit.PNG");
                    myRegKey.SetValue("TitleAndStatus", "Application Closed");
                    myRegKey.Close();
                }
            }
            else
            {
                panel_ApplicationMgr.Enabled = true;
                panel_ConfigureRegion.Enabled = true;

                #region new
                panel_ConfigureRFID.Enabled = true;
                panel_Version.Enabled = true;
                #endregion
            }

            // Any exception while reading the status or updating controls is caught and dropped,
            // so that tick leaves the display as it was.
            try
            {
                RegistryKey rfidRegKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\CHome\RFID\PageStatus");
                string rfidPageStatusKeyName = "Status";
                string rfidStatusString = string.Empty;
                if (rfidRegKey != null)
                {
                    // A missing Status value becomes an empty string, which no case matches, so
                    // only the label text changes.
                    if (rfidRegKey.GetValue(rfidPageStatusKeyName) == null)
                    {
                        rfidStatusString = string.Empty;
                    }
                    else
                    {
                        rfidStatusString = rfidRegKey.GetValue(rfidPageStatusKeyName).ToString();
                    }
                    label_ApplicationMgrStatus.Text = rfidStatusString;
                    switch (rfidStatusString)
                    {
                        case "Enabling...":
                            label_ApplicationMgrStatus.ForeColor = Color.Black;
                            mobileRfidStatus = MOBILE_RFID_STATUS.ENABLING;
                            pictureBox_RfidStatus.Image = MobileRFIDLauncher.Properties.Resources._32x32_rfid_running_radioOff;
                            break;
                        // A single space is shown as ENABLING but with the plain icon rather than
                        // the radio-off icon used for "Enabling...".
                        case " ":
                            label_ApplicationMgrStatus.ForeColor = Color.Black;
                            mobileRfidStatus = MOBILE_RFID_STATUS.ENABLING;
                            pictureBox_RfidStatus.Image = MobileRFIDLauncher.Properties.Resources._32x32_rfid_plain;
                            break;
                        case "Running":
                            label_ApplicationMgrStatus.ForeColor = Color.Green;
                            mobileRfidStatus = MOBILE_RFID_STATUS.RUNNING_RADIO_ON;
                            pictureBox_RfidStatus.Image = MobileRFIDLauncher.Properties.Resources._32x32_rfid_running_radioOn;
                            break;
                        // Radio off, AC power in and device suspend all count as running with the
                        // radio off: green text and the radio-off icon.
                        case "Running: Radio off":
                        case "Running: AC power in":
                        case "Running: Device Suspend":
                            label_ApplicationMgrStatus.ForeColor = Color.Green;
                            mobileRfidStatus = MOBILE_RFID_STATUS.RUNNING_RADIO_OFF;
                            pictureBox_RfidStatus.Image = MobileRFIDLauncher.Properties.Resources._32x32_rfid_running_radioOff;
                            break;
                        case "Stopped":
                        case "Stopped: No Radio":
                        case "Stopped: Low Battery":
                            label_ApplicationMgrStatus.ForeColor = Color.Orange;
                            mobileRfidStatus = MOBILE_RFID_STATUS.STOPPED;
                            pictureBox_RfidStatus.Image = MobileRFIDLauncher.Properties.Resources._32x32_rfid_stopped;
                            break;
                        case "Critical: Laser enabled":
                        case "Critical: Radio Muted":
                            label_ApplicationMgrStatus.ForeColor = Color.Red;
                            mobileRfidStatus = MOBILE_RFID_STATUS.CRITICAL;
                            pictureBox_RfidStatus.Image = MobileRFIDLauncher.Properties.Resources._32x32_rfid_critical;
                            break;
                        case "Warning: Low power":
                            label_ApplicationMgrStatus.ForeColor = Color.Yellow;
                            mobileRfidStatus = MOBILE_RFID_STATUS.WARNING;
                            pictureBox_RfidStatus.Image = MobileRFIDLauncher.Properties.Resources._32x32_rfid_warning;
                            break;
                        case "Application Closed":
                            label_ApplicationMgrStatus.ForeColor = Color.DarkGray;
                            mobileRfidStatus = MOBILE_RFID_STATUS.EXIT;
                            pictureBox_RfidStatus.Image = MobileRFIDLauncher.Properties.Resources._32x32_rfid_stopped;
                            break;
                    }//switch
                    rfidRegKey.Close();

                    // Runs after the switch so that the panel states follow the status just read.
                    updatePanelItems();

                    label_ApplicationMgrStatus.Text = rfidStatusString;
                    label_ApplicationMgrStatus.Refresh();
                    pictureBox_RfidStatus.Refresh();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stretches the panels to fill the screen's working area and stacks them at x = 0 with a
        /// 1-pixel gap, starting at the first panel's current Y. The array must not be empty. For
        /// example, the designer heights 33, 37, 45, 36 and 35 sum to 186; with a working area at Y
        /// 26 and 320 high, 320 − 186 − 26 − 5·7 = 73, and 73 / 5 = 14 extra pixels per panel.
        /// </summary>
        private void ArrangePanels(ref Panel[] panelArray)
        {
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            int heightOfAllPanels = 0;
            foreach (Panel p in panelArray)
            {
                heightOfAllPanels += p.Height;
            }

            int availableHeight = workingArea.Height - heightOfAllPanels - workingArea.Y - panelArray.Length * 7;
            int spaceBetweenPanels = 0;
            // If the leftover height is no more than the panel count, including negative values,
            // the panels keep their heights and are only restacked.
            if (availableHeight > panelArray.Length)
            {
                spaceBetweenPanels = availableHeight / (panelArray.Length);
            }
            int y = panelArray[0].Location.Y;
            System.Drawing.Point p1 = new Point(0, 0);

            foreach (Panel p in panelArray)
            {
                p.Height += spaceBetweenPanels;
                p1.Y = y;
                p.Location = p1;
                // The next panel starts one pixel below this panel's new bottom edge.
                y += p.Height + 1;
            }
        }

        /// <summary>
        /// The panels are arranged first, then the status is shown once before the timer's first
        /// tick.
        /// </summary>
        private void RFID_Load(object sender, EventArgs e)
        {
            Panel[] myPanelArray = new Panel[] { panel_Title, panel_ApplicationMgr,
                                                 panel_ConfigureRFID, panel_ConfigureRegion,
                                                 panel_Version};

            ArrangePanels(ref myPanelArray);

            UpdateApplicationMgrPanel();

            RegistryKey regKeyRfidObject = Registry.LocalMachine.OpenSubKey(@"Software\Symbol\RFID\LLRP");
            if (regKeyRfidObject != null)
            {
                if (regKeyRfidObject.GetValue("MobileRFIDVersion") != null)
                {
                    string _versionString = regKeyRfidObject.GetValue("MobileRFIDVersion").ToString();
                    // Only the text before the first NUL character is kept, and it is appended to
                    // the label's existing text.
                    var _versions = _versionString.Split(new Char[] { '\0' });
                    label_MobileRFID.Text += "Mobile RFID " + _versions[0] + " (C) 2015";
                }
                regKeyRfidObject.Close();
            }
        }

        /// <summary>
        /// Refreshes the status at once when the form regains focus and clears any panel highlight
        /// left by an earlier click.
        /// </summary>
        private void RFID_GotFocus(object sender, EventArgs e)
        {
            UpdateApplicationMgrPanel();

            panel_ApplicationMgr.BackColor = SystemColors.Window;
            panel_ConfigureRFID.BackColor = SystemColors.Window;
            panel_ConfigureRegion.BackColor = SystemColors.Window;
            panel_Version.BackColor = SystemColors.Window;
        }

        /// <summary>
        /// Only Configure RFID depends on the status; it responds while the service is running,
        /// warning or critical. The run/stop, region and version panels are always enabled here,
        /// even when the state is EXIT.
        /// </summary>
        private void updatePanelItems()
        {
            bool enableRFID = false;
            switch (mobileRfidStatus)
            {
                case MOBILE_RFID_STATUS.ENABLING:
                    enableRFID = false;
                    break;
                case MOBILE_RFID_STATUS.RUNNING_RADIO_ON:
                case MOBILE_RFID_STATUS.RUNNING_RADIO_OFF:
                    enableRFID = true;
                    break;
                case MOBILE_RFID_STATUS.STOPPED:
                    enableRFID = false;
                    break;
                case MOBILE_RFID_STATUS.EXIT:
                    enableRFID = false;
                    break;
                case MOBILE_RFID_STATUS.WARNING:
                case MOBILE_RFID_STATUS.CRITICAL:
                    enableRFID = true;
                    break;
            }//switch

            panel_ApplicationMgr.Enabled = true;
            panel_ConfigureRegion.Enabled = true;
            panel_ConfigureRFID.Enabled = enableRFID;
            panel_Version.Enabled = true;
        }

		#endregion
    }
}
