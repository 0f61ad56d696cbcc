/*
 * Base asset for sound events; each subclass decides how to play through the AudioSource it is
 * given.
 */
using UnityEngine;

public abstract class AudioEvent : ScriptableObject
{
    public abstract void Play(AudioSource source);
}
