/*
 * Runs the Hamsa ability. While the Hamsa input is held and the effect is present, movement stays
 * locked and a hold timer runs. Once the timer reaches timeUntilActivation, a coroutine plays the
 * activation animation, shows and then hides the sphere, and unlocks movement. Letting go before
 * that unlocks movement at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HamsterController : MonoBehaviour
{

    public Animator playerAnimator;

    public float timeUntilActivation = 2f;
    public float timeUntilShowHamsaSphere = 0.75f;
    public float timeUntilHideHamsaSphere = 1f;

    public ShowAndHide hamsterSphere;

    private float activateTimer;
    private bool hamsterActivated;
    private bool tryActivateHamster;

    public void Start()
    {
        // With the threshold forced to 0, the first held frame already passes the timer check and
        // activates.
        this.timeUntilActivation = 0;
    }

    void Update()
    {
        if (InputManager.DeactivateEffects || Time.timeScale == 0)
        {
            return;
        }

        // No activation starts while either player controller reports an effect in use.
        if ((PlayerBehaviour.PlayerBehaviourInstance != null && PlayerBehaviour.PlayerBehaviourInstance.IsUsingAnyEffect("Hamsa")) ||
            (CharacterController3D.Instance != null && CharacterController3D.Instance.IsUsingAnyEffect()))
        {
            return;
        }

        if (InputManager.Hamsa && !this.hamsterActivated && GameManagerScript.Instant.IsEffectPresent("Hamsa"))
        {
            this.tryActivateHamster = true;

            if (!InputManager.DisableMovements)
                InputManager.DisableMovements = true;

            if (activateTimer < this.timeUntilActivation)
            {
                activateTimer += Time.deltaTime;
            }
            else
            {
                this.hamsterActivated = true;
                StartCoroutine(this.HamsaRoutine());
            }
        }
        else if (this.tryActivateHamster)
        {
            // Releasing the input or losing the effect before activation restores movement, once.
            this.tryActivateHamster = false;
            InputManager.DisableMovements = false;
        }
    }

    IEnumerator HamsaRoutine()
    {
        // Cleanup waits for the whole animation-and-sphere sequence, then zeroes the timer so the
        // next hold starts fresh.
        yield return StartCoroutine(this.ActivateHamsa());
        this.hamsterSphere.Hide();
        this.hamsterActivated = false;
        this.activateTimer = 0;
        InputManager.DisableMovements = false;
    }

    IEnumerator ActivateHamsa()
    {
        playerAnimator.Play("Activate_Hamsa");

        yield return new WaitForSeconds(this.timeUntilShowHamsaSphere);

        Debug.Log("HAMSTER POWAAAA OVER 9000.");

        this.hamsterSphere.Show();

        yield return new WaitForSeconds(this.timeUntilHideHamsaSphere);
    }
}
