/*
 * Shows a title and two buttons, each of which opens one mode's form as a modal dialog over this
 * start screen; when that dialog closes, or its form fails, control comes back here.
 */
using System;
using System.Windows.Forms;

namespace MelnoNia
{
    /// <summary>
    /// The program's start: opens the Lite or the Full form.
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Button buttonLite;
        private System.Windows.Forms.Button buttonFull;
        private System.Windows.Forms.MainMenu mainMenu;

        public MainForm()
        {
            InitializeComponent();
        }

        private void buttonLite_Click(object sender, EventArgs e)
        {
            // The form is passed as a factory, not built here, so that an exception from its
            // constructor is raised inside ShowMode's try block.
            ShowMode(() => new LiteForm());
        }

        private void buttonFull_Click(object sender, EventArgs e)
        {
            ShowMode(() => new FullForm());
        }

        /// <summary>
        /// A mode's form that can't reach the reader has already said so and thrown; this form
        /// then stays open.
        /// </summary>
        private static void ShowMode(Func<Form> create)
        {
            try
            {
                // ShowDialog blocks until the mode's form closes, and the using block then
                // disposes it, so each press builds a fresh form.
                using (Form form = create())
                    form.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        private void InitializeComponent()
        {
            this.labelTitle = new System.Windows.Forms.Label();
            this.buttonLite = new System.Windows.Forms.Button();
            this.buttonFull = new System.Windows.Forms.Button();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.labelTitle.Location = new System.Drawing.Point(20, 20);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(200, 20);
            this.labelTitle.Text = "MelnoNia";
            this.labelTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // buttonLite
            // 
            this.buttonLite.BackColor = System.Drawing.Color.LightSteelBlue;
            this.buttonLite.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.buttonLite.Location = new System.Drawing.Point(20, 60);
            this.buttonLite.Name = "buttonLite";
            this.buttonLite.Size = new System.Drawing.Size(200, 40);
            this.buttonLite.TabIndex = 0;
            this.buttonLite.Text = "Lite";
            this.buttonLite.Click += new System.EventHandler(this.buttonLite_Click);
            // 
            // buttonFull
            // 
            this.buttonFull.BackColor = System.Drawing.Color.LightSteelBlue;
            this.buttonFull.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.buttonFull.Location = new System.Drawing.Point(20, 115);
            this.buttonFull.Name = "buttonFull";
            this.buttonFull.Size = new System.Drawing.Size(200, 40);
            this.buttonFull.TabIndex = 1;
            this.buttonFull.Text = "Full";
            this.buttonFull.Click += new System.EventHandler(this.buttonFull_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 188);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.buttonLite);
            this.Controls.Add(this.buttonFull);
            this.MaximizeBox = false;
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.Text = "MelnoNia";
            this.ResumeLayout(false);
        }
    }
}
