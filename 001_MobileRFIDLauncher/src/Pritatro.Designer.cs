namespace MobileRFIDLauncher
{
    partial class Pritatro
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Pritatro));
            this.panel_ConfigureRegion = new System.Windows.Forms.Panel();
            this.label_ConfigureRegion_Desc = new System.Windows.Forms.Label();
            this.label_ConfigureRegion = new System.Windows.Forms.Label();
            this.panel_ConfigureRFID = new System.Windows.Forms.Panel();
            this.label_ConfigureRFID_Desc = new System.Windows.Forms.Label();
            this.label_ConfigureRFID = new System.Windows.Forms.Label();
            this.panel_Version = new System.Windows.Forms.Panel();
            this.label_Version_Desc = new System.Windows.Forms.Label();
            this.label_Version = new System.Windows.Forms.Label();
            this.panel_ApplicationMgr = new System.Windows.Forms.Panel();
            this.pictureBox_RfidStatus = new System.Windows.Forms.PictureBox();
            this.label_ApplicationMgr_Desc = new System.Windows.Forms.Label();
            this.label_ApplicationMgrStatus = new System.Windows.Forms.Label();
            this.panel_Title = new System.Windows.Forms.Panel();
            this.pictureBox_pritatro = new System.Windows.Forms.PictureBox();
            this.label_MobileRFID = new System.Windows.Forms.Label();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.panel_ConfigureRegion.SuspendLayout();
            this.panel_ConfigureRFID.SuspendLayout();
            this.panel_Version.SuspendLayout();
            this.panel_ApplicationMgr.SuspendLayout();
            this.panel_Title.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_ConfigureRegion
            // 
            this.panel_ConfigureRegion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_ConfigureRegion.Controls.Add(this.label_ConfigureRegion_Desc);
            this.panel_ConfigureRegion.Controls.Add(this.label_ConfigureRegion);
            this.panel_ConfigureRegion.Location = new System.Drawing.Point(0, 114);
            this.panel_ConfigureRegion.Name = "panel_ConfigureRegion";
            this.panel_ConfigureRegion.Size = new System.Drawing.Size(241, 36);
            this.panel_ConfigureRegion.Click += new System.EventHandler(this.panel_ConfigureRegion_Click);
            // 
            // label_ConfigureRegion_Desc
            // 
            this.label_ConfigureRegion_Desc.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular);
            this.label_ConfigureRegion_Desc.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label_ConfigureRegion_Desc.Location = new System.Drawing.Point(3, 19);
            this.label_ConfigureRegion_Desc.Name = "label_ConfigureRegion_Desc";
            this.label_ConfigureRegion_Desc.Size = new System.Drawing.Size(206, 15);
            this.label_ConfigureRegion_Desc.Text = "View/Change Regulatory Settings";
            // 
            // label_ConfigureRegion
            // 
            this.label_ConfigureRegion.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.label_ConfigureRegion.Location = new System.Drawing.Point(3, 3);
            this.label_ConfigureRegion.Name = "label_ConfigureRegion";
            this.label_ConfigureRegion.Size = new System.Drawing.Size(193, 15);
            this.label_ConfigureRegion.Text = "Configure Region";
            // 
            // panel_ConfigureRFID
            // 
            this.panel_ConfigureRFID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_ConfigureRFID.Controls.Add(this.label_ConfigureRFID_Desc);
            this.panel_ConfigureRFID.Controls.Add(this.label_ConfigureRFID);
            this.panel_ConfigureRFID.Location = new System.Drawing.Point(0, 69);
            this.panel_ConfigureRFID.Name = "panel_ConfigureRFID";
            this.panel_ConfigureRFID.Size = new System.Drawing.Size(241, 45);
            this.panel_ConfigureRFID.Click += new System.EventHandler(this.panel_ConfigureRFID_Click);
            // 
            // label_ConfigureRFID_Desc
            // 
            this.label_ConfigureRFID_Desc.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular);
            this.label_ConfigureRFID_Desc.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label_ConfigureRFID_Desc.Location = new System.Drawing.Point(3, 18);
            this.label_ConfigureRFID_Desc.Name = "label_ConfigureRFID_Desc";
            this.label_ConfigureRFID_Desc.Size = new System.Drawing.Size(219, 26);
            this.label_ConfigureRFID_Desc.Text = "View/Change LLRP Server/Client Settings, connectivity status";
            // 
            // label_ConfigureRFID
            // 
            this.label_ConfigureRFID.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.label_ConfigureRFID.Location = new System.Drawing.Point(3, 3);
            this.label_ConfigureRFID.Name = "label_ConfigureRFID";
            this.label_ConfigureRFID.Size = new System.Drawing.Size(193, 18);
            this.label_ConfigureRFID.Text = "Configure RFID";
            // 
            // panel_Version
            // 
            this.panel_Version.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_Version.Controls.Add(this.label_Version_Desc);
            this.panel_Version.Controls.Add(this.label_Version);
            this.panel_Version.Location = new System.Drawing.Point(0, 150);
            this.panel_Version.Name = "panel_Version";
            this.panel_Version.Size = new System.Drawing.Size(241, 35);
            this.panel_Version.Tag = "";
            this.panel_Version.Click += new System.EventHandler(this.panel_Version_Click);
            // 
            // label_Version_Desc
            // 
            this.label_Version_Desc.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular);
            this.label_Version_Desc.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label_Version_Desc.Location = new System.Drawing.Point(3, 17);
            this.label_Version_Desc.Name = "label_Version_Desc";
            this.label_Version_Desc.Size = new System.Drawing.Size(193, 14);
            this.label_Version_Desc.Text = "View version of RFID, Firmware, OEM";
            // 
            // label_Version
            // 
            this.label_Version.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.label_Version.Location = new System.Drawing.Point(3, 2);
            this.label_Version.Name = "label_Version";
            this.label_Version.Size = new System.Drawing.Size(193, 14);
            this.label_Version.Text = "About";
            // 
            // panel_ApplicationMgr
            // 
            this.panel_ApplicationMgr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_ApplicationMgr.Controls.Add(this.pictureBox_RfidStatus);
            this.panel_ApplicationMgr.Controls.Add(this.label_ApplicationMgr_Desc);
            this.panel_ApplicationMgr.Controls.Add(this.label_ApplicationMgrStatus);
            this.panel_ApplicationMgr.Location = new System.Drawing.Point(0, 32);
            this.panel_ApplicationMgr.Name = "panel_ApplicationMgr";
            this.panel_ApplicationMgr.Size = new System.Drawing.Size(241, 37);
            this.panel_ApplicationMgr.Click += new System.EventHandler(this.panel_ApplicationMgr_Click);
            // 
            // pictureBox_RfidStatus
            // 
            this.pictureBox_RfidStatus.Location = new System.Drawing.Point(198, 2);
            this.pictureBox_RfidStatus.Name = "pictureBox_RfidStatus";
            this.pictureBox_RfidStatus.Size = new System.Drawing.Size(32, 32);
            this.pictureBox_RfidStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // label_ApplicationMgr_Desc
            // 
            this.label_ApplicationMgr_Desc.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular);
            this.label_ApplicationMgr_Desc.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label_ApplicationMgr_Desc.Location = new System.Drawing.Point(3, 21);
            this.label_ApplicationMgr_Desc.Name = "label_ApplicationMgr_Desc";
            this.label_ApplicationMgr_Desc.Size = new System.Drawing.Size(189, 14);
            this.label_ApplicationMgr_Desc.Text = "Run/Stop RFID";
            // 
            // label_ApplicationMgrStatus
            // 
            this.label_ApplicationMgrStatus.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.label_ApplicationMgrStatus.ForeColor = System.Drawing.Color.Orange;
            this.label_ApplicationMgrStatus.Location = new System.Drawing.Point(3, 3);
            this.label_ApplicationMgrStatus.Name = "label_ApplicationMgrStatus";
            this.label_ApplicationMgrStatus.Size = new System.Drawing.Size(189, 18);
            this.label_ApplicationMgrStatus.Text = "RFID: Not running";
            // 
            // panel_Title
            // 
            this.panel_Title.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_Title.Controls.Add(this.pictureBox_pritatro);
            this.panel_Title.Controls.Add(this.label_MobileRFID);
            this.panel_Title.Location = new System.Drawing.Point(0, 0);
            this.panel_Title.Name = "panel_Title";
            this.panel_Title.Size = new System.Drawing.Size(241, 33);
            // 
            // pictureBox_pritatro
            // 
            this.pictureBox_pritatro.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox_pritatro.Image")));
            this.pictureBox_pritatro.Location = new System.Drawing.Point(7, 7);
            this.pictureBox_pritatro.Name = "pictureBox_pritatro";
            this.pictureBox_pritatro.Size = new System.Drawing.Size(74, 29);
            this.pictureBox_pritatro.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // label_MobileRFID
            // 
            this.label_MobileRFID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label_MobileRFID.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label_MobileRFID.ForeColor = System.Drawing.Color.White;
            this.label_MobileRFID.Location = new System.Drawing.Point(88, 2);
            this.label_MobileRFID.Name = "label_MobileRFID";
            this.label_MobileRFID.Size = new System.Drawing.Size(153, 28);
            // 
            // Pritatro
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(241, 268);
            this.Controls.Add(this.panel_Title);
            this.Controls.Add(this.panel_ApplicationMgr);
            this.Controls.Add(this.panel_Version);
            this.Controls.Add(this.panel_ConfigureRFID);
            this.Controls.Add(this.panel_ConfigureRegion);
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "Pritatro";
            this.Text = "RFID Settings";
            this.Load += new System.EventHandler(this.RFID_Load);
            this.GotFocus += new System.EventHandler(this.RFID_GotFocus);
            this.panel_ConfigureRegion.ResumeLayout(false);
            this.panel_ConfigureRFID.ResumeLayout(false);
            this.panel_Version.ResumeLayout(false);
            this.panel_ApplicationMgr.ResumeLayout(false);
            this.panel_Title.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel_ConfigureRegion;
        private System.Windows.Forms.Label label_ConfigureRegion_Desc;
        private System.Windows.Forms.Label label_ConfigureRegion;
        private System.Windows.Forms.Panel panel_ConfigureRFID;
        private System.Windows.Forms.Label label_ConfigureRFID_Desc;
        private System.Windows.Forms.Label label_ConfigureRFID;
        private System.Windows.Forms.Panel panel_Version;
        private System.Windows.Forms.Label label_Version_Desc;
        private System.Windows.Forms.Label label_Version;
        private System.Windows.Forms.Panel panel_ApplicationMgr;
        private System.Windows.Forms.Label label_ApplicationMgr_Desc;
        private System.Windows.Forms.Label label_ApplicationMgrStatus;
        private System.Windows.Forms.PictureBox pictureBox_RfidStatus;
        private System.Windows.Forms.Panel panel_Title;
        private System.Windows.Forms.Label label_MobileRFID;
        private System.Windows.Forms.PictureBox pictureBox_pritatro;
        private System.Windows.Forms.MainMenu mainMenu1;
    }
}
