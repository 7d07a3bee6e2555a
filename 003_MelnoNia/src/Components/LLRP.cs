/*
 * Drives an RFID reader over LLRP on the local machine and turns its asynchronous read
 * notifications into TagReadEvent batches for callers. Connect creates the reader on first use,
 * connects it, applies transmit power and attaches the reader and trigger handlers once, guarded
 * by readerWired. Disconnect detaches those handlers and clears the guard so a later Connect wires
 * them again. Inventory runs either under trigger control while scanning is enabled, or in auto
 * mode via StartAuto and StopAuto. The triggerReleasedFlag and autoscan fields are shared by these
 * paths and decide whether read notifications are forwarded.
 */
using System;
using Symbol.RFID3;
using System.Net.Sockets;
using Symbol.ResourceCoordination;

namespace MelnoNia.Components
{
    public class LLRP
    {        
        const string IP_ADDRESS = "127.0.0.1";
        const int PORT = 5084;
        private RFIDReader deviceReader;
        private bool _scanningEnabled = false;
        private bool autoscan = false;
        /// <summary>
        /// ApplyFieldStrength scales this against MaxAttenuation (255) to pick a power index. The
        /// default 120 gives round(120 / 255 * 100) = 47 percent. Setting the property alone does
        /// not reach the reader; ApplyFieldStrength must run afterwards.
        /// </summary>
        private byte _ReadAttenuation = 120;
        /// <summary>
        /// In the code here, this is only stored and returned by ReadTimerInterval.
        /// </summary>
        private int _ReadTimerInterval = 150;
        private Trigger trigger;
        public event TagReadLLRPEventHandler TagReadEvent;
        public event TriggerPulledNotifyHandler TriggerPulled;
        public event TriggerReleasedNotifyHandler TriggerReleased;
        /// <summary>
        /// This is false while the trigger is held with scanning enabled. During that time
        /// StartAuto refuses to start and tag reads are forwarded.
        /// </summary>
        private bool triggerReleasedFlag = true;
        private SESSION rfidSession;
        /// <summary>
        /// SetTransmitPowerIndex copies this into the singulation control of every antenna,
        /// together with the session.
        /// </summary>
        private ushort tagPopulation = 128;

        

        public byte ReadAttenuation
        {
            get { return _ReadAttenuation; }
            set
            {
                _ReadAttenuation = value;
            }
        }

        public int ReadTimerInterval
        {
            get { return _ReadTimerInterval; }
            set
            {
                _ReadTimerInterval = value;
            }
        }

        public bool scanningEnabled
        {
            get { return _scanningEnabled; }
            set { _scanningEnabled = value; }
        }

        public int MaxAttenuation
        {
            get
            {
                return 255;
            }
        }

        /// <summary>
        /// This maps the SDK session enum to 0 through 3. The getter returns -1 for any other enum
        /// value, and the setter maps any number outside 0 to 3 to session S3. The new session
        /// reaches the reader only on the next SetTransmitPowerIndex.
        /// </summary>
        public int RFIDSession
        {
            get
            {
                int r = -1;
                switch (rfidSession)
                {
                    case SESSION.SESSION_S0: r = 0; break;
                    case SESSION.SESSION_S1: r = 1; break;
                    case SESSION.SESSION_S2: r = 2; break;
                    case SESSION.SESSION_S3: r = 3; break;
                }

                return r;
            }
            set
            {
                switch (value)
                {
                    case 0: rfidSession = SESSION.SESSION_S0; break;
                    case 1: rfidSession = SESSION.SESSION_S1; break;
                    case 2: rfidSession = SESSION.SESSION_S2; break;
                    case 3: rfidSession = SESSION.SESSION_S3; break;
                    default: rfidSession = SESSION.SESSION_S3; break;
                }
            }
        }

        public int TagPopulation
        { 
            get { return tagPopulation; }
            // The ushort cast keeps only the low 16 bits when unchecked, so 70000 is stored as
            // 4464 and -1 as 65535.
            set { tagPopulation = (ushort) value; }
        }

        /// <summary>
        /// This only sets the flag. It starts nothing, but trigger pulls and StartAuto check it.
        /// </summary>
        public void Enable()
        {
            _scanningEnabled = true;
        }

        public void Disable()
        {
            _scanningEnabled = false;
        }

        public LLRP()
        {

        }

        /// <summary>
        /// This keeps repeated Connect calls from attaching the same handlers and trigger more than
        /// once.
        /// </summary>
        bool readerWired=false;
        public void Connect()
        {
            //check if our instance is created
            if(deviceReader==null)
            {
                // The instance is created once and reused, including after Disconnect.
                deviceReader = new RFIDReader(IP_ADDRESS, PORT, 0);
            }

            if (!deviceReader.IsConnected)
            {
                //connect to llrp reader on localhost at port 5084
                deviceReader.Connect();
            }

            if (deviceReader.IsConnected && !readerWired)
            {                
                ApplyFieldStrength();
                //fake a null trigger (i handle the actual scanning)
                TriggerDevice td = new TriggerDevice(TriggerID.CLIENT_ACTION_0, null);
                trigger = new Trigger(td);
                // Stage-two state changes of this trigger start and stop inventory in
                // trigger_Stage2Notify.
                trigger.Stage2Notify += new Trigger.TriggerEventHandler(trigger_Stage2Notify);

                //set event settings
                deviceReader.Events.AttachTagDataWithReadEvent = false; //don't attach TagData on READ event.
                deviceReader.Actions.PreFilters.DeleteAll();            //clear all filters.
                // Tag data is not attached to the event, so the handler pulls the tags from the
                // reader itself.
                deviceReader.Events.ReadNotify += new Symbol.RFID3.Events.ReadNotifyHandler(deviceReader_TagEvent);
                deviceReader.Events.StatusNotify += new Symbol.RFID3.Events.StatusNotifyHandler(deviceReader_StatusNotify);
                deviceReader.Events.NotifyReaderDisconnectEvent = true; //enable notification on reader disconnection.
                deviceReader.Events.NotifyAccessStartEvent = false;     //disable notification on access start.
                deviceReader.Events.NotifyAccessStopEvent = false;      //disable notification on access stop.
                deviceReader.Events.NotifyInventoryStartEvent = true;
                deviceReader.Events.NotifyInventoryStopEvent = true;

                readerWired = true;
            }
        }

        /// <summary>
        /// This picks an index into the reader's power-level table in proportion to
        /// ReadAttenuation. For example, with 201 levels maxPower is 200, and 47 percent gives idx
        /// 94.0 and strength 94. Convert.ToUInt16 rounds to the nearest integer rather than
        /// truncating.
        /// </summary>
        public void ApplyFieldStrength()
        {
            int[] powerLevelValues = GetTransmitPowerValues();          
            int maxPower = powerLevelValues.Length - 1;          

            // The ratio is rounded to a whole percent first, so the index moves in steps of 1% of
            // maxPower.
            double pct = Math.Round((double)_ReadAttenuation / MaxAttenuation * 100);
            Logger.Instance.Log("max power level " + maxPower.ToString());
            double idx =  maxPower * (pct/ 100);
            ushort strength = Convert.ToUInt16(idx);
            Logger.Instance.Log("applying antenna strength " + strength.ToString());
            SetTransmitPowerIndex(strength);
        }

        private int[] GetTransmitPowerValues()
        {
            // When the reader is not connected, the result is an empty table and maxPower becomes
            // -1.
            int[] res = new int[0];
            if (deviceReader.IsConnected)
            {
                res = deviceReader.ReaderCapabilities.TransmitPowerLevelValues;               
            }
            return res;
        }

        /// <summary>
        /// This reads the power index of the first available antenna only, and it indexes element 0
        /// of the antenna list.
        /// </summary>
        private ushort GetTransmitPowerIndex()
        {
            ushort res = 0;
            if (deviceReader.IsConnected)
            {
                ushort[] aa = deviceReader.Config.Antennas.AvailableAntennas;
                Symbol.RFID3.Antennas.Config cfg = deviceReader.Config.Antennas[aa[0]].GetConfig();
                res = cfg.TransmitPowerIndex;
            }
            return res;
        }

        /// <summary>
        /// This writes the same power index and the current session and tag population to every
        /// available antenna. It does nothing when the reader is not connected.
        /// </summary>
        private void SetTransmitPowerIndex(ushort txPwr)
        {
            if (deviceReader.IsConnected)
            {
                Symbol.RFID3.Antennas.SingulationControl sc = new Symbol.RFID3.Antennas.SingulationControl();

                sc.Session = rfidSession;
                sc.TagPopulation = tagPopulation;
                ushort[] aa = deviceReader.Config.Antennas.AvailableAntennas;
                foreach (ushort antenna in aa)
                {
                    Symbol.RFID3.Antennas.Config cfg = deviceReader.Config.Antennas[antenna].GetConfig();
                    cfg.TransmitPowerIndex = txPwr;
                    deviceReader.Config.Antennas[antenna].SetConfig(cfg);
                    Logger.Instance.Log("setting session " + sc.Session);
                    Logger.Instance.Log("setting tag pop " + sc.TagPopulation);
                    deviceReader.Config.Antennas[antenna].SetSingulationControl(sc);
                }
            }
        }

        /// <summary>
        /// Trigger changes are ignored while auto mode is on. Releasing the trigger always stops
        /// inventory and raises TriggerReleased, even if scanning is disabled. Any other state
        /// starts inventory only when scanning is enabled. Errors from Stop or Perform are
        /// swallowed, so the notify event is still raised.
        /// </summary>
        private void trigger_Stage2Notify(object sender, TriggerEventArgs e)
        {
            if(autoscan)
            {
                return;
            }
            
            if (e.NewState == TriggerState.TRIGGER_STATE_INACTIVE)
            {
                triggerReleasedFlag = true;
                try
                {
                    deviceReader.Actions.Inventory.Stop();
                }
                catch
                {
                    //if the device is busy (Symbol.RFID.InvalidUsageException), skip
                }
                if (TriggerReleased!=null)
                {
                    TriggerReleased(null, new EventArgs());
                }
            }
            else if (_scanningEnabled)
            {
                triggerReleasedFlag = false;
                try
                {
                    deviceReader.Actions.Inventory.Perform();
                }
                catch
                {
                    //if the device is busy (Symbol.RFID.InvalidUsageException), skip
                }
                if (TriggerPulled != null)
                {
                    TriggerPulled(null, new EventArgs());
                }
            }
        }

        /// <summary>
        /// This returns false while the trigger is held or scanning is disabled. If Perform throws
        /// InvalidUsageException, it is treated as already running, and auto mode is still set and
        /// true returned. Other exceptions propagate, leaving autoscan unchanged.
        /// </summary>
        public bool StartAuto()
        {
            if (!triggerReleasedFlag)
            {
                return false;
            }
            if (_scanningEnabled)
            {
                try
                {
                    deviceReader.Actions.Inventory.Perform();
                }
                catch(Symbol.RFID3.InvalidUsageException)
                {
                    //reader is already active
                }
                autoscan = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// autoscan is cleared even when Stop reports the reader as already idle. Any other
        /// exception propagates before the flag is reset.
        /// </summary>
        public void StopAuto()
        {
            try
            {
                deviceReader.Actions.Inventory.Stop();
            }
            catch (Symbol.RFID3.InvalidUsageException)
            {
                //reader is already inactive
            }
            autoscan = false;
        }

        //tag read event handler
        private void deviceReader_TagEvent(object sender, Symbol.RFID3.Events.ReadEventArgs args)
        {
            // Reads are forwarded only while the trigger is held or auto mode is on. Otherwise the
            // notification is dropped without fetching tags. TagReadEvent is raised with a null
            // sender.
            if (!triggerReleasedFlag || autoscan)
            {
                try
                {
                    TagData[] myTags = deviceReader.Actions.GetReadTags(1000);
                    //no tags in buffer
                    if (myTags == null)
                    {
                        return;
                    }
                    if (TagReadEvent != null)
                    {
                        TagReadEvent(null, new TagReadLLRPEventArgs(myTags));
                    }
                }
                catch (Exception)
                {
                    //this method gets called asynchronously by the reader
                    //so if we call device.Disconnect(), it will still fire
                    //this line of code that crashed when we tried to Actions.GetReadTags(1000);
                    //I could not find a event in the device code that let me
                    //know that the connection was gone
                    return;
                }
            }
        }

        /// <summary>
        /// Only the status type is logged; the event is not otherwise acted on.
        /// </summary>
        private void deviceReader_StatusNotify(object sender, Symbol.RFID3.Events.StatusEventArgs args)
        {
            Logger.Instance.Log("reader status: " + args.StatusEventData.StatusEventType);
        }

        /// <summary>
        /// The reader object is kept, so the next Connect reuses it. Handlers are removed with
        /// newly built delegates, which works because delegate equality compares target and method.
        /// All exceptions are swallowed, so a failure early in this block silently skips the rest,
        /// including the reset of readerWired.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                if (deviceReader != null)
                {
                    if (deviceReader.IsConnected)
                    {
                        deviceReader.Disconnect();
                    }
                    deviceReader.Events.ReadNotify -= new Symbol.RFID3.Events.ReadNotifyHandler(deviceReader_TagEvent);
                    deviceReader.Events.StatusNotify -= new Symbol.RFID3.Events.StatusNotifyHandler(deviceReader_StatusNotify);
                }

                if (trigger != null)
                {
                    trigger.Stage2Notify -= new Trigger.TriggerEventHandler(trigger_Stage2Notify);
                }
                readerWired = false;
            }
            catch
            {
            }
        }

    }

    /// <summary>
    /// Carries the batch returned by GetReadTags. It keeps the array reference it was given.
    /// </summary>
    public class TagReadLLRPEventArgs : EventArgs
    {        
        private TagData[] tags;
        public TagReadLLRPEventArgs(Symbol.RFID3.TagData[] Tags)
        {      
            tags = Tags;
        }

        public Symbol.RFID3.TagData[] Tags { get { return tags; } }
    }
    /// <summary>
    /// The signature subscribers of LLRP.TagReadEvent must match.
    /// </summary>
    public delegate void TagReadLLRPEventHandler(object sender, TagReadLLRPEventArgs e);

}
