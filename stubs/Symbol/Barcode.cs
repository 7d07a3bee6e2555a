// Stand-in for the scanner part of the handheld's device SDK: labels come from the handheld
// stand-in's "scan TYPE DATA" command.
using System;

namespace Symbol.Barcode
{
    public enum ReaderDataTypes
    {
        Text
    }

    public enum ReaderDataLengths
    {
        MaximumLabel = 7200
    }

    /// <summary>
    /// The symbologies that the scanner knows.
    /// </summary>
    public enum DecoderTypes
    {
        UPCA,
        UPCE0,
        EAN8,
        EAN13,
        CODE39,
        CODE128,
        I2OF5,
        PDF417,
        QRCODE,
        DATAMATRIX
    }

    /// <summary>
    /// A buffer that one armed read fills.
    /// </summary>
    public class ReaderData : IDisposable
    {
        public ReaderData(ReaderDataTypes type, ReaderDataLengths length)
        {
        }

        public Results Result { get; internal set; }
        public string Text { get; internal set; }
        public DecoderTypes Type { get; internal set; }
        public bool IsPending { get; internal set; }

        public void Dispose()
        {
        }
    }

    public class Reader : IDisposable
    {
        private readonly Handheld handheld;

        public Reader()
        {
            Actions = new Actions();
            Decoders = new Decoders();
            Parameters = new Parameters();
            handheld = new Handheld(Handheld.LocalHost, Handheld.LocalPort, OnLine, null);
        }

        public Actions Actions { get; private set; }
        public Decoders Decoders { get; private set; }
        public Parameters Parameters { get; private set; }

        public event EventHandler ReadNotify;

        /// <summary>
        /// A label fills the armed read if its symbology is known and its decoder takes it;
        /// otherwise, or with no read armed, it is lost.
        /// </summary>
        private void OnLine(string verb, string rest)
        {
            string[] label = rest.Split(new char[] { ' ' }, 2);
            DecoderTypes type;
            if (verb != "LABEL" || label.Length < 2 || !Enum.TryParse(label[0], true, out type) || !Decoders.Decodes(type, label[1]))
                return;
            ReaderData data = Actions.Take();
            if (data == null)
                return;
            data.Text = label[1];
            data.Type = type;
            data.Result = Results.SUCCESS;
            if (ReadNotify != null)
                ReadNotify(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            handheld.Close();
        }
    }

    public class Actions
    {
        private bool enabled;
        private ReaderData pending;

        public void Enable()
        {
            enabled = true;
        }

        public void Disable()
        {
            enabled = false;
            Flush();
        }

        /// <summary>
        /// Arms the buffer for the next label.
        /// </summary>
        public void Read(ReaderData data)
        {
            lock (this)
            {
                data.IsPending = true;
                pending = data;
            }
        }

        /// <summary>
        /// Cancels the pending read.
        /// </summary>
        public void Flush()
        {
            lock (this)
            {
                if (pending != null)
                {
                    pending.IsPending = false;
                    pending.Result = Results.CANCELED;
                    pending = null;
                }
            }
        }

        internal ReaderData Take()
        {
            lock (this)
            {
                ReaderData data = enabled ? pending : null;
                if (data != null)
                {
                    data.IsPending = false;
                    pending = null;
                }
                return data;
            }
        }
    }

    public class Decoders
    {
        public Decoders()
        {
            I2OF5 = new I2OF5();
        }

        public I2OF5 I2OF5 { get; private set; }

        internal bool Decodes(DecoderTypes type, string text)
        {
            return type != DecoderTypes.I2OF5 || (I2OF5.Enabled && text.Length >= I2OF5.MinimumLength && text.Length <= I2OF5.MaximumLength);
        }
    }

    /// <summary>
    /// Interleaved 2 of 5: off until enabled, and only labels within the length range.
    /// </summary>
    public class I2OF5
    {
        public I2OF5()
        {
            MinimumLength = 14;
            MaximumLength = 14;
        }

        public bool Enabled { get; set; }
        public int MinimumLength { get; set; }
        public int MaximumLength { get; set; }
    }

    public class Parameters
    {
        public Parameters()
        {
            Feedback = new Feedback();
        }

        public Feedback Feedback { get; private set; }
    }

    public class Feedback
    {
        public Feedback()
        {
            Success = new FeedbackSettings();
        }

        public FeedbackSettings Success { get; private set; }
    }

    public class FeedbackSettings
    {
        public int BeepTime { get; set; }
        public string WaveFile { get; set; }
    }
}
