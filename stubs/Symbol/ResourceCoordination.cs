// Stand-in for the trigger part of the handheld's device SDK: the trigger is pulled and released
// by the handheld stand-in's "pull" and "release" commands.
using System;

namespace Symbol.ResourceCoordination
{
    /// <summary>
    /// Raises Stage2Notify for each TRIGGER line, stage 2 on PULL and inactive otherwise; the
    /// TriggerDevice arguments are ignored.
    /// </summary>
    public enum TriggerID
    {
        CLIENT_ACTION_0
    }

    public enum TriggerState
    {
        TRIGGER_STATE_INACTIVE,
        TRIGGER_STATE_STAGE2
    }

    public class TriggerDevice
    {
        public TriggerDevice(TriggerID id, TriggerState[] states)
        {
        }
    }

    public class TriggerEventArgs : EventArgs
    {
        public TriggerState NewState { get; internal set; }
    }

    public class Trigger
    {
        public delegate void TriggerEventHandler(object sender, TriggerEventArgs e);

        public event TriggerEventHandler Stage2Notify;

        public Trigger(TriggerDevice device)
        {
            new Handheld(Handheld.LocalHost, Handheld.LocalPort, OnLine, null);
        }

        private void OnLine(string verb, string rest)
        {
            TriggerEventHandler handler = Stage2Notify;
            if (verb != "TRIGGER" || handler == null)
                return;
            TriggerEventArgs args = new TriggerEventArgs();
            args.NewState = rest == "PULL" ? TriggerState.TRIGGER_STATE_STAGE2 : TriggerState.TRIGGER_STATE_INACTIVE;
            handler(this, args);
        }
    }
}
