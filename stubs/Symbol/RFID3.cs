// Stand-in for the RFID part of the handheld's device SDK: the reader is the handheld stand-in's
// radio, and the tags are those its "tags" command puts in the field.
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace Symbol.RFID3
{
    public enum SESSION
    {
        SESSION_S0,
        SESSION_S1,
        SESSION_S2,
        SESSION_S3
    }

    public class InvalidUsageException : Exception
    {
        public InvalidUsageException(string message) : base(message)
        {
        }
    }

    public class TagData
    {
        public string TagID { get; internal set; }
        public ushort TagSeenCount { get; internal set; }
    }

    public class RFIDReader
    {
        private readonly string hostName;
        private readonly uint port;
        private Handheld handheld;

        /// <summary>
        /// This stub ignores the timeout argument; the real reader uses it as the time to wait for
        /// the reader's responses.
        /// </summary>
        public RFIDReader(string hostName, uint port, uint timeoutMilliseconds)
        {
            this.hostName = hostName;
            this.port = port;
            ReaderCapabilities = new ReaderCapabilities();
            Config = new Config();
            Events = new Events();
            Actions = new Actions(this);
        }

        public ReaderCapabilities ReaderCapabilities { get; private set; }
        public Config Config { get; private set; }
        public Events Events { get; private set; }
        public Actions Actions { get; private set; }

        public bool IsConnected
        {
            get { return handheld != null; }
        }

        public void Connect()
        {
            try
            {
                handheld = new Handheld(hostName, (int)port, OnLine, OnLost);
            }
            catch (SocketException e)
            {
                throw new InvalidOperationException("Could not connect to the reader at " + hostName + ":" + port + ": " + e.Message, e);
            }
        }

        public void Disconnect()
        {
            Handheld connection = handheld;
            handheld = null;
            Actions.Inventory.Running = false;
            if (connection != null)
                connection.Close();
        }

        internal void Send(string line)
        {
            Handheld connection = handheld;
            if (connection == null)
                throw new InvalidUsageException("The reader is not connected");
            connection.Send(line);
        }

        /// <summary>
        /// Each round of an inventory reports the tags in the field; every report is one read.
        /// </summary>
        private void OnLine(string verb, string rest)
        {
            if (verb != "TAGS" || !Actions.Inventory.Running)
                return;
            Actions.Add(rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            Events.Read(this);
        }

        private void OnLost()
        {
            handheld = null;
            Actions.Inventory.Running = false;
            Events.Status(this, Events.STATUS_EVENT_TYPE.DISCONNECTION_EVENT, Events.NotifyReaderDisconnectEvent);
        }
    }

    public class ReaderCapabilities
    {
        /// <summary>
        /// The radio's power levels, 10.0 to 30.0 dBm in hundredths.
        /// </summary>
        public int[] TransmitPowerLevelValues
        {
            get
            {
                int[] levels = new int[21];
                for (int i = 0; i < levels.Length; i++)
                    levels[i] = 1000 + 100 * i;
                return levels;
            }
        }
    }

    public class Config
    {
        public Config()
        {
            Antennas = new Antennas();
        }

        public Antennas Antennas { get; private set; }
    }

    /// <summary>
    /// The handheld has one antenna, number 1.
    /// </summary>
    public class Antennas
    {
        private readonly Antenna[] antennas = { new Antenna() };

        public ushort[] AvailableAntennas
        {
            get { return new ushort[] { 1 }; }
        }

        public Antenna this[int antennaID]
        {
            get { return antennas[antennaID - 1]; }
        }

        public class Config
        {
            public ushort TransmitPowerIndex { get; set; }
        }

        public class SingulationControl
        {
            public SESSION Session { get; set; }
            public ushort TagPopulation { get; set; }
        }

        public class Antenna
        {
            private Config config = new Config();
            internal SingulationControl singulation = new SingulationControl();

            public Config GetConfig()
            {
                Config copy = new Config();
                copy.TransmitPowerIndex = config.TransmitPowerIndex;
                return copy;
            }

            public void SetConfig(Config value)
            {
                config = new Config();
                config.TransmitPowerIndex = value.TransmitPowerIndex;
            }

            public void SetSingulationControl(SingulationControl value)
            {
                singulation = value;
            }
        }
    }

    public class Events
    {
        public delegate void ReadNotifyHandler(object sender, ReadEventArgs readEventArgs);
        public delegate void StatusNotifyHandler(object sender, StatusEventArgs statusEventArgs);

        public enum STATUS_EVENT_TYPE
        {
            INVENTORY_START_EVENT,
            INVENTORY_STOP_EVENT,
            DISCONNECTION_EVENT
        }

        public class ReadEventArgs : EventArgs
        {
        }

        public class StatusEventData
        {
            public STATUS_EVENT_TYPE StatusEventType { get; internal set; }
        }

        public class StatusEventArgs : EventArgs
        {
            public StatusEventData StatusEventData { get; internal set; }
        }

        public bool AttachTagDataWithReadEvent { get; set; }
        public bool NotifyReaderDisconnectEvent { get; set; }
        public bool NotifyAccessStartEvent { get; set; }
        public bool NotifyAccessStopEvent { get; set; }
        public bool NotifyInventoryStartEvent { get; set; }
        public bool NotifyInventoryStopEvent { get; set; }

        public event ReadNotifyHandler ReadNotify;
        public event StatusNotifyHandler StatusNotify;

        internal void Read(object sender)
        {
            ReadNotifyHandler handler = ReadNotify;
            if (handler != null)
                handler(sender, new ReadEventArgs());
        }

        internal void Status(object sender, STATUS_EVENT_TYPE type, bool wanted)
        {
            StatusNotifyHandler handler = StatusNotify;
            if (wanted && handler != null)
            {
                StatusEventArgs args = new StatusEventArgs();
                args.StatusEventData = new StatusEventData();
                args.StatusEventData.StatusEventType = type;
                handler(sender, args);
            }
        }
    }

    public class Actions
    {
        private readonly Queue<TagData> readTags = new Queue<TagData>();

        internal Actions(RFIDReader reader)
        {
            PreFilters = new PreFilters();
            Inventory = new Inventory(reader);
        }

        public PreFilters PreFilters { get; private set; }
        public Inventory Inventory { get; private set; }

        /// <summary>
        /// Takes up to maxTags reads from the buffer; null when it is empty.
        /// </summary>
        public TagData[] GetReadTags(int maxTags)
        {
            lock (readTags)
            {
                if (readTags.Count == 0)
                    return null;
                TagData[] tags = new TagData[Math.Min(maxTags, readTags.Count)];
                for (int i = 0; i < tags.Length; i++)
                    tags[i] = readTags.Dequeue();
                return tags;
            }
        }

        internal void Add(string[] tagIDs)
        {
            lock (readTags)
            {
                foreach (string id in tagIDs)
                {
                    TagData tag = new TagData();
                    tag.TagID = id;
                    tag.TagSeenCount = 1;
                    readTags.Enqueue(tag);
                }
            }
        }
    }

    /// <summary>
    /// The stand-in's radio has no filters to keep, so there is nothing to delete.
    /// </summary>
    public class PreFilters
    {
        public void DeleteAll()
        {
        }
    }

    public class Inventory
    {
        private readonly RFIDReader reader;

        internal Inventory(RFIDReader reader)
        {
            this.reader = reader;
        }

        internal bool Running { get; set; }

        public void Perform()
        {
            Change(true, "START", Events.STATUS_EVENT_TYPE.INVENTORY_START_EVENT, reader.Events.NotifyInventoryStartEvent);
        }

        public void Stop()
        {
            Change(false, "STOP", Events.STATUS_EVENT_TYPE.INVENTORY_STOP_EVENT, reader.Events.NotifyInventoryStopEvent);
        }

        private void Change(bool running, string command, Events.STATUS_EVENT_TYPE type, bool wanted)
        {
            lock (this)
            {
                if (Running == running)
                    throw new InvalidUsageException("The inventory is already " + (running ? "running" : "stopped"));
                reader.Send(command);
                Running = running;
            }
            reader.Events.Status(reader, type, wanted);
        }
    }
}
