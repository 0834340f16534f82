/*
 * Serializable data record for one stimulus: its kind, a range, and two heartbeat values, one of
 * which multiplies the bpm. Unity serialization can create it empty, or the four-argument
 * constructor fills it in one call.
 */
using UnityEngine;

namespace Heartbeat
{
    [System.Serializable]
    public class Stimulus
    {
        public enum StimulusTypes
        {
            AudioSpiritMovement,
            AudioSpiritSound,
            AudioRainCoatBehind,
            AudioSpiritChaser,
            AudioTextMessage,
            VisualCanSeeSpirit,
            VisualLookingAtSmokeSpirit,
            InsideForest,
            InsideShrine,
            AudioCarAlarm
        }

        public StimulusTypes type;
        // Range of the stimulus
        public float range;
        public float HeartBeatDefaultChanger;
        // multiplies the bpm by this
        public float HeartBeatMultiplier;


        public Stimulus() { }

        /// <summary>
        /// Copies each argument straight into the field of the same name, with no range or sign
        /// checks.
        /// </summary>
        public Stimulus(StimulusTypes type, float range, float HeartBeatDefaultChanger, float HeartBeatMultiplier)
        {
            this.type = type;
            this.range = range;
            this.HeartBeatDefaultChanger = HeartBeatDefaultChanger;
            this.HeartBeatMultiplier = HeartBeatMultiplier;
        }
    }
}
