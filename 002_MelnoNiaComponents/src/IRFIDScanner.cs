/*
 * Defines an RFID scanner contract: connect, start or stop automatic reading, tune attenuation,
 * timer, session and population, and receive tag batches and trigger pull and release events.
 */
namespace MelnoNia.Components
{
    public interface IRFIDScanner
    {
        void Connect();
        void Disconnect();

        bool StartAuto();
        void StopAuto();

        byte ReadAttenuation { get; set; }
        int ReadTimerInterval { get; set; }
        int RFIDSession { set; }
        int TagPopulation { set; }

        bool scanningEnabled { get; set; }

        void Enable();
        void Disable();

        event TagReadEventHandler TagReadEvent;

        event TriggerPulledNotifyHandler TriggerPulled;
        event TriggerReleasedNotifyHandler TriggerReleased;
    }
}
