// Replacement for MidiJack (MidiChannel, MidiMaster): knob (control change) values kept per channel; a host feeds MIDI input through SendKnob.
using System.Collections.Generic;
using UnityEngine;

namespace MidiJack
{
    public enum MidiChannel
    {
        Ch1,
        Ch2,
        Ch3,
        Ch4,
        Ch5,
        Ch6,
        Ch7,
        Ch8,
        Ch9,
        Ch10,
        Ch11,
        Ch12,
        Ch13,
        Ch14,
        Ch15,
        Ch16,
        All
    }

    /// <summary>Knob change handler as the game uses it: channel, control number, value 0..127.</summary>
    public delegate void KnobDelegate(MidiChannel channel, int knobNumber, int knobValue);

    public static class MidiMaster
    {
        // Latest value (0..1) of each knob, per channel; index 16 is "All" (the last value on any channel).
        private static readonly Dictionary<int, float>[] s_Knobs = CreateTables();

        public static KnobDelegate knobDelegate;

        static MidiMaster()
        {
            EngineHost.Resetting += Reset;
        }

        /// <summary>
        /// Host side: a control change arrived on <paramref name="channel"/> (Ch1..Ch16) with value 0..127.
        /// Stores it and raises knobDelegate, as the MIDI driver does.
        /// </summary>
        public static void SendKnob(MidiChannel channel, int knobNumber, int value)
        {
            if (channel == MidiChannel.All)
            {
                channel = MidiChannel.Ch1;
            }
            int clamped = Mathf.Clamp(value, 0, 127);
            float normalized = clamped / 127f;
            s_Knobs[(int)channel][knobNumber] = normalized;
            s_Knobs[(int)MidiChannel.All][knobNumber] = normalized;
            KnobDelegate handler = knobDelegate;
            if (handler != null)
            {
                handler(channel, knobNumber, clamped);
            }
        }

        private static Dictionary<int, float>[] CreateTables()
        {
            Dictionary<int, float>[] tables = new Dictionary<int, float>[17];
            for (int i = 0; i < tables.Length; i++)
            {
                tables[i] = new Dictionary<int, float>();
            }
            return tables;
        }

        private static void Reset()
        {
            knobDelegate = null;
            foreach (Dictionary<int, float> table in s_Knobs)
            {
                table.Clear();
            }
        }
    }
}
