/*
 * Holds one platform's set of sprites, serializable so that an array of them can be edited in the
 * Inspector; InputManager picks entries by TargetPlatform.
 */
using System;
using UnityEngine;

[Serializable]
public partial class PlatformSettings
{
    /// <summary>
    /// Match key for InputManager's Array.Find; a new entry targets PS4 until it is changed.
    /// </summary>
    public RuntimePlatform TargetPlatform = RuntimePlatform.PS4;

    public UnityEngine.Sprite StartSprite;

    public UnityEngine.Sprite IdolSprite;

    public UnityEngine.Sprite Wholecircle;

    public UnityEngine.Sprite DuplicateSprite;

    public UnityEngine.Sprite VenusSprite;

    public UnityEngine.Sprite BeachstarSprite;

    public UnityEngine.Sprite DiscSprite;

    public UnityEngine.Sprite MoonSprite;

    public UnityEngine.Sprite KoboldNoFeatherSprite;

    public UnityEngine.Sprite KoboldFlutedSprite;

    public UnityEngine.Sprite LastScarfUpgrade;

    public UnityEngine.Sprite KnifeSprite;

    public UnityEngine.Sprite TornKoboldSprite;

    public UnityEngine.Sprite KobitoInside;

    public UnityEngine.Sprite ToolInside;

    public UnityEngine.Sprite UmbrellaSprite;

    public UnityEngine.Sprite LanternSprite;

    public UnityEngine.Sprite PluckedSprite;

    public UnityEngine.Sprite TemariFlutedSprite;

    public Sprite TemariLanternSprite;

    public Sprite TemariKnifeSprite;

    public Sprite TemariUmbrellaSprite;
}
