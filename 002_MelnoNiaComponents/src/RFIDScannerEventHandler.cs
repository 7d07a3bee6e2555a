using System;

namespace MelnoNia.Components
{
    public enum TagStatus
    {
        /// <summary>
        /// Explicit values keep the numeric codes stable.
        /// </summary>
        Read = 0,
        NotRead = 1,
        UnExpected = 2,
        /// <summary>
        /// The names that the tag reading forms and the tag list use for the same three states.
        /// </summary>
        Valid = Read,
        ScanAgain = NotRead,
        Unknown = UnExpected,
        Closed = Read,
        Open = NotRead
    }

    public delegate void TagReadEventHandler(object sender, TagReadEventArgs e);

    public class TagReadEventArgs : EventArgs
    {
        private string[] tags;

        public TagReadEventArgs(string[] Tags)
        {
            this.tags = Tags;
        }

        public string[] Tags
        {
            get { return this.tags; }
        }
    }

    public delegate void TriggerPulledNotifyHandler(object sender, System.EventArgs e);
    public delegate void TriggerReleasedNotifyHandler(object sender, System.EventArgs e);
}
