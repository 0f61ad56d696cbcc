/*
 * Freezes and restores an object: Pause hides its sprite renderers, saves its Rigidbody2D velocity
 * before sleeping it, and saves the animator speed before setting it to 0, and Resume restores
 * each. Calls must alternate, since a second Pause would overwrite the saved animator speed with
 * 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class minigame_ObjectBase : MonoBehaviour
{
    [Header("Base setup")]
    public List<SpriteRenderer> ObjectRenderer;
    public Rigidbody2D Rigidbody;

    public Animator SpriteAnimator;
    private float SpriteAnimatorSpeed;

    private Vector2 RigidbodyVelocity = new Vector2(0, 0);

    public void Pause()
    {
        for (int i = 0; i < ObjectRenderer.Count; i++)
        {
            ObjectRenderer[i].enabled = false;
        }

        if (Rigidbody != null)
        {
            RigidbodyVelocity = Rigidbody.velocity;
            Rigidbody.Sleep();
        }


        if (SpriteAnimator != null)
        {
            SpriteAnimatorSpeed = SpriteAnimator.speed;
            SpriteAnimator.speed = 0;
        }
    }

    public void Resume()
    {
        for (int i = 0; i < ObjectRenderer.Count; i++)
        {
            ObjectRenderer[i].enabled = true;
        }

        if (Rigidbody != null)
        {
            // Velocity is written back before WakeUp, so the body continues moving as it was
            // before the pause.
            Rigidbody.velocity = RigidbodyVelocity;
            Rigidbody.WakeUp();
        }


        if (SpriteAnimator != null)
        {
            SpriteAnimator.speed = SpriteAnimatorSpeed;
        }
    }
}
