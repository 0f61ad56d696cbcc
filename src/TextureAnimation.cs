/*
 * Cycles one renderer material's texture through a list at a fixed interval, either while enabled
 * (StartOnEnable) or between StartAnim and StopAnim calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class TextureAnimation : MonoBehaviour
{
    public bool StartOnEnable;
    public List<Texture2D> Textures = new List<Texture2D>();
    public string TextureChannelName="_MainTexture";
    public float WaitBetweenNext;
    public int StartIndex;
    public int MaterialIndex;

    private bool Animate;
    private float DelayTimer;
    private Renderer Renderer;
    private int CurrentIndex;

    private void Start()
    {
        Renderer = GetComponent<Renderer>();
        CurrentIndex = StartIndex;

        if (Textures.Count == 0)
        {
            // With no textures the component turns itself off, so Update never indexes an empty
            // list.
            enabled = false;
        }
    }

    private void OnEnable()
    {
        if (StartOnEnable)
        {
            Animate = true;
        }
    }

    private void OnDisable()
    {
        if (StartOnEnable)
        {
            Animate = false;
        }
    }

    public void StartAnim()
    {
        Animate = true;
    }

    public void StopAnim()
    {
        Animate = false;
    }

    private void Update()
    {
        if (Animate)
        {
            if (DelayTimer > 0)
            {
                DelayTimer -= Time.deltaTime;
            }
            else
            {
                // The timer starts at zero, so the first texture is set on the first animating
                // frame; a WaitBetweenNext of 0 switches the texture every frame.
                DelayTimer = WaitBetweenNext;
                Renderer.materials[MaterialIndex].SetTexture(TextureChannelName, Textures[CurrentIndex]);

                CurrentIndex++;

                // Wraps to 0, not StartIndex: with three textures and StartIndex 1 the order is 1,
                // 2, 0, 1.
                if (CurrentIndex >= Textures.Count)
                {
                    CurrentIndex = 0;
                }
            }
        }
    }
}
