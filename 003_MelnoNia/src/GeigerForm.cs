/*
 * Shows how often one chosen tag is being read, as a proximity bar, while the reader's trigger is
 * held. Load subscribes to the reader's tag-read and trigger events, enables the reader, sizes a
 * circular array of per-interval read counts from options and starts the timer; Closed undoes
 * these steps. Each matching tag read bumps the current slot. Each timer tick turns the sum of all
 * slots into reads per minute for the bar, then moves to the next slot and zeroes it, so old reads
 * drop out after one full cycle. Releasing the trigger zeroes every slot and redraws the bar.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;

using Symbol.RFID3;
using MelnoNia.Properties;
using MelnoNia.Components;

namespace MelnoNia
{
	/// <summary>
	/// Summary description for GeigerForm.
	/// </summary>
	public class GeigerForm : System.Windows.Forms.Form
	{
		LLRP rfid = null;
		Tags tagToFind;

		TagReadLLRPEventHandler tagEvent;
		TriggerPulledNotifyHandler triggerPulled = null;
		TriggerReleasedNotifyHandler triggerReleased = null;

		private System.Windows.Forms.MainMenu mainMenu1;

		/// <summary>
		/// Only stores the tag and the reader; subscribing to events and enabling the reader wait
		/// until Load.
		/// </summary>
		public GeigerForm(Tags tag, LLRP reader)
		{
			//
			// Required for Windows Form Designer support
			//
			tagToFind = tag;
			rfid = reader;

			InitializeComponent();
		}


		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void GeigerForm_Load(object sender, System.EventArgs e)
		{
			labelRFID.Text = string.Format("{0}\r\n{1}", tagToFind.Name, tagToFind.TagID);

			Logger.Instance.Log("Geiger progress for " + tagToFind.TagID);

			tagEvent = new TagReadLLRPEventHandler(TagRead);
			rfid.TagReadEvent += tagEvent;
			triggerPulled = new TriggerPulledNotifyHandler(TriggerPulled);
			rfid.TriggerPulled += triggerPulled;
			triggerReleased = new TriggerReleasedNotifyHandler(TriggerReleased);
			rfid.TriggerReleased += triggerReleased;

			rfid.Enable();

			// Options are parsed with int.Parse, so a non-numeric value throws here. The defaults
			// give 10 slots, a 600 reads/min bar ceiling and one-second slots.
			readQueueSize = int.Parse(Global.Options.Get("ReadQueueSize", "10"));
			pbProximity.Maximum = int.Parse(Global.Options.Get("MaxReadsPerMin", "600"));
			readDegradeTimer.Interval = int.Parse(Global.Options.Get("ReadDegradeInterval", "1000"));  // 1 second

			// The array must exist before the timer starts, since each tick writes into it.
			readCounts = new int[readQueueSize];
			readDegradeTimer.Enabled = true;
			Cursor.Current = Cursors.Default;
		}

		private void GeigerForm_Closed(object sender, System.EventArgs e)
		{
			// The reader is disabled and the handlers detached so it stops calling into this
			// closed form.
			rfid.Disable();
			rfid.TagReadEvent -= tagEvent;
			rfid.TriggerPulled -= triggerPulled;
			rfid.TriggerReleased -= triggerReleased;
			readDegradeTimer.Enabled = false;
			GC.Collect();
		}

		private void TriggerPulled(Object sender, EventArgs e)
		{
			// Reader events can arrive off the UI thread; Invoke re-enters this method on the UI
			// thread before any control is touched.
			if (InvokeRequired)
			{
				Delegate d = new TriggerPulledDelegate(TriggerPulled);
				Invoke(d, new object[] { sender, e });
			}
			else
			{
				// Trigger presses are ignored while the reader reports scanning as disabled.
				if (!rfid.scanningEnabled)
					return;
				labelReaderStatus.Text = "Reading...";
				labelReaderStatus.Refresh();
			}
		}

		private void TriggerReleased(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				Delegate d = new TriggerReleasedDelegate(TriggerReleased);
				Invoke(d, new object[] { sender, e });
			}
			else
			{
				if (!rfid.scanningEnabled)
					return;
				labelReaderStatus.Text = "Not Reading...";
				labelReaderStatus.Refresh();
				// Clears the time queue and every count slot, so the bar drops to its minimum as
				// soon as the trigger is released.
				while (recentReadTimes.Count > 0)
				{
					recentReadTimes.Dequeue();
				}
				Array.Clear(readCounts, 0, readCounts.Length);
				UpdateProximity();
			}
		}

		private void TagRead(object sender, TagReadLLRPEventArgs e)
		{
			if (InvokeRequired)
			{
				Delegate d = new TagReadDelegate(TagRead);
				Invoke(d, new object[] { sender, e });
			}
			else
			{
				foreach (TagData tag in e.Tags)
				{
					// Tag IDs are compared ignoring case. Each match in the batch adds one to the
					// current slot and beeps.
					if (tag.TagID.Equals(tagToFind.TagID, StringComparison.CurrentCultureIgnoreCase))
					{
						readCounts[readCountsIdx]++;
						Global.BeepSound.Play();
					}
				}
			}
		}

		private void TagReadOld(object sender, TagReadLLRPEventArgs e)
		{
			if (InvokeRequired)
			{
				Delegate d = new TagReadDelegate(TagRead);
				Invoke(d, new object[] { sender, e });
			}
			else
			{
				foreach (TagData tag in e.Tags)
				{
					//Check for the tag being searched for
					if (tag.TagID.Equals(tagToFind.TagID))
					{
						Logger.Instance.Log("Geiger Progress: " + tag.TagID);
						recentReadTimes.Enqueue(System.DateTime.Now);
						if (recentReadTimes.Count > readQueueSize)
						{
							recentReadTimes.Dequeue();
						}
						Global.BeepSound.Play();
					}
				}
			}
		}

		private delegate void TagReadDelegate(object sender, TagReadLLRPEventArgs e);
		private delegate void TriggerPulledDelegate(object sender, EventArgs e);
		private delegate void TriggerReleasedDelegate(object sender, EventArgs e);
		private delegate void UpdateProximityDelegate();

		private void UpdateProximity()
		{
			if (InvokeRequired)
			{
				Invoke(new UpdateProximityDelegate(UpdateProximity));
			}
			else
			{
				try
				{
					// Convert.ToInt32 rounds to the nearest integer. The result is clamped into
					// the bar's range and written only when it changes.
					double readsPerMin = CalcReadsPerMin();
					int nBar = Convert.ToInt32(readsPerMin);
					if (nBar > pbProximity.Maximum)
						nBar = pbProximity.Maximum;
					if (nBar < pbProximity.Minimum)
						nBar = pbProximity.Minimum;
					if (pbProximity.Value != nBar)
					{
						pbProximity.Value = nBar;
						pbProximity.Update();
					}
				}
				catch (Exception ex)
				{
					// Failures are logged rather than rethrown, so they don't escape into the
					// timer or the event handlers.
					Logger.Instance.Log("Error in UpdateProximity: " + ex.ToString());					
				}
			};
		}

		/// <summary>
		/// Replaced in Load by the ReadQueueSize option.
		/// </summary>
		int readQueueSize = 10; 

		// maintain a Queue that you enqueue readTimes
		// and dequeue them after they have expired
		Queue<DateTime> recentReadTimes = new Queue<DateTime>();

		/// <summary>
		/// Holds one count per timer interval, used as a ring; readCountsIdx is the slot currently
		/// being filled.
		/// </summary>
		int[] readCounts;
		int readCountsIdx = 0;

		double CalcReadsPerMin()
		{
			double totalReadTimes = 0;
			for (int i = 0; i < readQueueSize; i++)
			{
				totalReadTimes += readCounts[i];
			}
			// Scales the sum over the whole window to one minute. For example, 10 slots of 1000 ms
			// holding 15 reads give 15 × 60000 / 10 / 1000 = 90 reads per minute. The current,
			// still-filling slot is included.
			totalReadTimes *= 60000.0 / readQueueSize / readDegradeTimer.Interval;  // # of reads in a minute
			return totalReadTimes;
		}

		double CalcReadsPerMinOld()
		{
			if (recentReadTimes.Count == 0)
			{
				return 0.0;  
			}

			DateTime now = System.DateTime.Now;
			double msdiffSum = 0;

			System.DateTime[] array = recentReadTimes.ToArray();
			Logger.Instance.Log("Geiger Progress total read: " + array.Length);
			int nNumReads = 0;
			for (int i = array.Length - 1; i >= 0; i--)
			{
				DateTime readDate = array[i];
				readDate = System.DateTime.Now.AddSeconds(-1);	
				// approximate by saying the read was taken one second
				// before the current time
				TimeSpan diffTime = now - readDate;
				msdiffSum += diffTime.TotalMilliseconds; 
				now = readDate;
				nNumReads++;
			}

			double readsPerMin = 1.0;
			if (msdiffSum > 0)
			{
				double msAverageDiffSum = msdiffSum / nNumReads;
				readsPerMin = 60000 / msAverageDiffSum;
			}
			return readsPerMin;
		}


		private void readDegradeTimer_Tick(object sender, System.EventArgs e)
		{
			Logger.Instance.Log("Geiger progress Timer fired");
			// The bar is updated before advancing, so it includes the slot just completed.
			UpdateProximity();

			// now, read counts are stored in a circular buffer
			readCountsIdx++;
			// Wraps the index, so slot 9 of 10 moves to 0. Zeroing the new slot drops the reads
			// from one full window ago.
			readCountsIdx %= readQueueSize;
			readCounts[readCountsIdx] = 0;
			
		}

		private void readDegradeTimer_TickOld(object sender, System.EventArgs e)
		{
			Logger.Instance.Log("Geiger progress Timer fired");
			if (recentReadTimes.Count > 0)
			{
				recentReadTimes.Dequeue();
				UpdateProximity();
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private System.Windows.Forms.Panel pnlProximity;
		private System.Windows.Forms.ProgressBar pbProximity;
		private System.Windows.Forms.Label lblProximity;
		private System.Windows.Forms.Label labelReaderStatus;
		private System.Windows.Forms.Label labelRFID;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.Timer readDegradeTimer;
		private System.ComponentModel.IContainer components;
		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose (disposing);
		}
		#endregion

		/// <summary>
		/// Wires the timer's Tick event and the Load and Closed handlers. The timer's Interval is
		/// not set here; Load takes it from the options.
		/// </summary>
		private void InitializeComponent()
		{
				this.mainMenu1 = new System.Windows.Forms.MainMenu();
				this.pnlProximity = new System.Windows.Forms.Panel();
				this.pbProximity = new System.Windows.Forms.ProgressBar();
				this.lblProximity = new System.Windows.Forms.Label();
				this.labelReaderStatus = new System.Windows.Forms.Label();
				this.labelRFID = new System.Windows.Forms.Label();
				this.label2 = new System.Windows.Forms.Label();
				this.buttonClose = new System.Windows.Forms.Button();
				this.readDegradeTimer = new System.Windows.Forms.Timer();
				this.pnlProximity.SuspendLayout();
				this.SuspendLayout();
				// 
				// pnlProximity
				// 
				this.pnlProximity.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
				this.pnlProximity.BackColor = System.Drawing.Color.LightGray;
				this.pnlProximity.Controls.Add(this.pbProximity);
				this.pnlProximity.Controls.Add(this.lblProximity);
				this.pnlProximity.Location = new System.Drawing.Point(20, 62);
				this.pnlProximity.Name = "pnlProximity";
				this.pnlProximity.Size = new System.Drawing.Size(200, 50);
				// 
				// pbProximity
				// 
				this.pbProximity.Location = new System.Drawing.Point(5, 21);
				this.pbProximity.Name = "pbProximity";
				this.pbProximity.Size = new System.Drawing.Size(190, 24);
				// 
				// lblProximity
				// 
				this.lblProximity.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
				this.lblProximity.Location = new System.Drawing.Point(5, 4);
				this.lblProximity.Name = "lblProximity";
				this.lblProximity.Size = new System.Drawing.Size(100, 20);
				this.lblProximity.Text = "Read Rate:";
				// 
				// labelReaderStatus
				// 
				this.labelReaderStatus.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
				this.labelReaderStatus.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
				this.labelReaderStatus.Location = new System.Drawing.Point(119, 155);
				this.labelReaderStatus.Name = "labelReaderStatus";
				this.labelReaderStatus.Size = new System.Drawing.Size(118, 20);
				this.labelReaderStatus.Text = "Not Reading...";
				this.labelReaderStatus.TextAlign = System.Drawing.ContentAlignment.TopRight;
				// 
				// labelRFID
				// 
				this.labelRFID.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
				this.labelRFID.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
				this.labelRFID.Location = new System.Drawing.Point(3, 20);
				this.labelRFID.Name = "labelRFID";
				this.labelRFID.Size = new System.Drawing.Size(217, 39);
				this.labelRFID.Text = "TAGID";
				// 
				// label2
				// 
				this.label2.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
				this.label2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
				this.label2.Location = new System.Drawing.Point(3, 0);
				this.label2.Name = "label2";
				this.label2.Size = new System.Drawing.Size(234, 20);
				this.label2.Text = "RFID:";
				// 
				// buttonClose
				// 
				this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
				this.buttonClose.BackColor = System.Drawing.Color.LightSteelBlue;
				this.buttonClose.Location = new System.Drawing.Point(20, 150);
				this.buttonClose.Name = "buttonClose";
				this.buttonClose.Size = new System.Drawing.Size(72, 25);
				this.buttonClose.TabIndex = 11;
				this.buttonClose.TabStop = false;
				this.buttonClose.Text = "Close";
				this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
				// 
				// readDegradeTimer
				// 
				this.readDegradeTimer.Tick += new System.EventHandler(this.readDegradeTimer_Tick);
				// 
				// GeigerForm
				// 
				this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
				this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
				this.AutoScroll = true;
				this.ClientSize = new System.Drawing.Size(240, 188);
				this.Controls.Add(this.buttonClose);
				this.Controls.Add(this.labelRFID);
				this.Controls.Add(this.label2);
				this.Controls.Add(this.labelReaderStatus);
				this.Controls.Add(this.pnlProximity);
				this.Menu = this.mainMenu1;
				this.MinimizeBox = false;
				this.Name = "GeigerForm";
				this.Text = "Geiger";
				this.Load += new System.EventHandler(this.GeigerForm_Load);
				this.Closed += new System.EventHandler(this.GeigerForm_Closed);
				this.pnlProximity.ResumeLayout(false);
				this.ResumeLayout(false);

		}
		#endregion
	}
}
