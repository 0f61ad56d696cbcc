/*
 * Unity asset holding the language and brightness plus master, effects and music volumes, each
 * limited to 0–1.
 */
using UnityEngine;
using UnityEngine.Audio;

[CreateAssetMenu]
public class GameSettings : ScriptableObject
{
    public string CurrentLanguage;

    [Range(0, 1)]
    public float MasterVolume;

    [Range(0, 1)]
    public float SFXVolume;

    [Range(0, 1)]
    public float MusicVolume;

    [Range(0, 1)]
    public float Brightness;
}
