/*
 * Routes incoming MIDI control-change messages to UnityEvents set up in the inspector. Start
 * subscribes MidiCCDelegate to the static MidiMaster.knobDelegate and OnDestroy removes it. Each
 * message is matched against MidiEvents by channel and CC number and checked against that entry's
 * condition, and the value, either raw or rescaled, is passed to the entry's event.
 */
using System.Collections.Generic;
using UnityEngine;
using MidiJack;
using UnityEngine.Events;

public class MidiManager : MonoBehaviour
{
    [System.Serializable]
    public class MidiUnityEvent : UnityEvent<float> { }

    [System.Serializable]
    public class MidiEvent
    {
        public string CommandName = string.Empty;
        public MidiChannel Channel;
        public int CommandNumber;
        public Operation InvokeCondition;
        [Range(0, 127)]
        public int ValueToCompare;
        public bool UseCustomRange;
        public float CustomRangeMin;
        public float CustomRangeMax = 1;
        public MidiUnityEvent Event;
    }

    public enum Operation
    {
        Any,
        Equal,
        Different,
        LessThan,
        GreaterThan,
        LessOrEqual,
        GreaterOrEqual
    }

    public List<MidiEvent> MidiEvents;
                
    /// <summary>
    /// Linear map from 0–127 onto newMin–newMax: with min 0, max 1 and value 64 it returns 64/127 ≈
    /// 0.504, and a min above the max flips the direction.
    /// </summary>
    float ChangeRangeFromMidiValue(float newMin, float newMax, float value)
    {
        // convert range from 0 - 127 to newMin - newMax
        return (value * (newMax - newMin) / 127f) + newMin;
    }

    void MidiCCDelegate(MidiChannel channel, int CCNumber, int value)
    {
        Debug.Log($"<color=yellow>Midi command received: Channel {channel} CC{CCNumber} value: {value}</color>");
        bool Compare = false;
        // Every matching entry fires, in list order, so one knob can drive several events.
        List<MidiEvent> midiEvents = MidiEvents.FindAll(t => t.Channel == channel && t.CommandNumber == CCNumber);
        foreach (var midiEvent in midiEvents)
        {
            // Reset for each entry so a match on one entry does not fire the next.
            Compare = false;
            
            switch (midiEvent.InvokeCondition)
            {
                case Operation.Equal:
                    if (value == midiEvent.ValueToCompare)
                    {
                        Compare = true;
                    }
                    break;
                case Operation.Different:
                    if (value != midiEvent.ValueToCompare)
                    {
                        Compare = true;
                    }
                    break;
                case Operation.LessThan:
                    if (value < midiEvent.ValueToCompare)
                    {
                        Compare = true;
                    }
                    break;
                case Operation.GreaterThan:
                    if (value > midiEvent.ValueToCompare)
                    {
                        Compare = true;
                    }
                    break;
                case Operation.LessOrEqual:
                    if (value <= midiEvent.ValueToCompare)
                    {
                        Compare = true;
                    }
                    break;
                case Operation.GreaterOrEqual:
                    if (value >= midiEvent.ValueToCompare)
                    {
                        Compare = true;
                    }
                    break;
                case Operation.Any:
                    Compare = true;
                    break;
            }

            if (Compare && midiEvent.Event != null)
            {
                // Without a custom range the raw integer arrives as a float, such as 64.0.
                midiEvent.Event.Invoke(midiEvent.UseCustomRange ? ChangeRangeFromMidiValue(midiEvent.CustomRangeMin, midiEvent.CustomRangeMax, value) : value);
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        MidiMaster.knobDelegate += MidiCCDelegate;
    }

    void OnDestroy()
    {
        // Removing the handler stops the static delegate from calling into a destroyed component.
        MidiMaster.knobDelegate -= MidiCCDelegate;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
