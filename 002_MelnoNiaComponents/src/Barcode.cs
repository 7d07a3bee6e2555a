/*
 * Wraps a Symbol barcode reader whose single reads re-arm themselves. Connect creates and
 * configures the reader, Enable starts a read, and each successful read raises BarcodeReadEvent
 * and then starts the next read while scanning stays enabled. The reader, its data buffer and the
 * notify handler are static, so every Barcode instance shares one device. Connect must run before
 * Enable, and Disconnect releases the device so that Connect can run again.
 */
using System;
using Symbol.Barcode;

namespace MelnoNia.Components
{
    public class Barcode
    {
        /// <summary>
        /// Static, so while this is set, a second Connect from any instance returns false.
        /// </summary>
        static Reader bcReader;
        static ReaderData bcReaderData;
        /// <summary>
        /// Kept so that the exact delegate subscribed in StartRead can be removed later; a newly
        /// created delegate would not match it.
        /// </summary>
        static EventHandler bcEventHandler;

        /// <summary>
        /// Per instance, unlike the reader. It is set only when StartRead finds a connected reader,
        /// and ReadNotify checks it to decide whether to queue the next read.
        /// </summary>
        private bool isEnabled = false;        

        public bool IsEnabled
        {
            get { return isEnabled; }
        }

         
        public delegate void BarcodeReadEventHandler(object sender, BarcodeReadEventArgs e);

        public event BarcodeReadEventHandler BarcodeReadEvent;

        /// <summary>
        /// Returns false and changes nothing if a reader already exists. Otherwise it returns true
        /// after creating and configuring the reader.
        /// </summary>
        public bool Connect()
        {
            if (bcReader != null)
                return false;
            bcReader = new Reader();
            bcReaderData = new ReaderData(ReaderDataTypes.Text, ReaderDataLengths.MaximumLabel);
            bcReader.Actions.Enable();
            // Interleaved 2 of 5 labels of 1 to 50 characters are decoded.
            bcReader.Decoders.I2OF5.Enabled = true;
            bcReader.Decoders.I2OF5.MinimumLength = 1;
            bcReader.Decoders.I2OF5.MaximumLength = 50;
            bcReader.Parameters.Feedback.Success.BeepTime = 0;
            bcReader.Parameters.Feedback.Success.WaveFile = "\\windows\\alarm3.wav";
            return true;
        }

        public void Enable()
        {
            this.StartRead();
        }

        public void Disable()
        {
            // Any exception from unsubscribing or flushing is swallowed, so Disable never throws
            // to callers.
            try
            {
                StopRead();
            }
            catch { }
        }

        /// <summary>
        /// Actions are disabled before the reader is disposed. Both fields are set to null so that
        /// Connect can create them again.
        /// </summary>
        public void Disconnect()
        {
            if (bcReader != null)
            {
                bcReader.Actions.Disable();
                bcReader.Dispose();
                bcReader = null;
            }

            if (bcReaderData != null)
            {
                bcReaderData.Dispose();
                bcReaderData = null;
            }

           
        }


        /// <summary>
        /// Runs when a pending read completes. A result other than success is dropped without
        /// re-arming, so scanning stops until Enable is called again.
        /// </summary>
        private void bcReader_ReadNotify(object sender, EventArgs e)
        {
            if (bcReaderData.Result == Symbol.Results.SUCCESS)
            {
                String strBarcode = bcReaderData.Text;
                String strType = bcReaderData.Type.ToString().ToUpper();

                if (BarcodeReadEvent != null)
                {
                    // The sender is passed as null, so subscribers cannot use it to find the
                    // Barcode instance.
                    BarcodeReadEvent(null, new BarcodeReadEventArgs(strBarcode, strType));
                }

                // Re-arming here turns single reads into continuous scanning. Because StopRead
                // clears the flag, the chain ends after the current read.
                if (isEnabled)
                {
                    StartRead();
                }
            }
        }

        /// <summary>
        /// If Connect has not run, this does nothing and isEnabled stays false.
        /// </summary>
        private void StartRead()
        {
            if ((bcReader != null) && (bcReaderData != null))
            {
                isEnabled = true;
                // Removing before adding keeps exactly one subscription when StartRead runs
                // repeatedly; the new handler is bound to the instance that enables scanning.
                bcReader.ReadNotify -= bcEventHandler;
                bcEventHandler = new System.EventHandler(this.bcReader_ReadNotify);
                bcReader.ReadNotify += bcEventHandler;
                // Skipping the call while a read is already pending avoids queueing a second read
                // on the same buffer.
                if (!bcReaderData.IsPending)
                {
                    bcReader.Actions.Read(bcReaderData);
                }
            }
        }
        /// <summary>
        /// The flag is cleared first so that a notification arriving now does not re-arm the
        /// reader. The handler is then removed and the reader is flushed.
        /// </summary>
        private void StopRead()
        {
            isEnabled = false;
            if (bcReader != null)
            {
                bcReader.ReadNotify -= bcEventHandler;
                bcReader.Actions.Flush();
            }
        }
    }

    public class BarcodeReadEventArgs : EventArgs
    {
        private string barcode;

        private string decoderType;

        public BarcodeReadEventArgs(string Barcode, string DCType)
        {
            this.barcode = Barcode;
            this.decoderType = DCType;
        }

        public string Barcode
        {
            get { return this.barcode; }
           
        }

        public string DCType
        {
            get { return this.decoderType; }
        }
    }
}
