/*
 * Switches off held items and effect objects while its animator state is entered, running and
 * exited. Each callback takes one of two paths. When no PlayerBehaviour instance exists, it works
 * on the CharacterController3D singleton (on entry) or on named children of the animator's
 * EffectContainer (on update and exit). Otherwise it works on the item objects of the
 * PlayerBehaviour instance. The mask controller found on entry is kept in a field and reused
 * during updates, so entry has to run before update for the mask to be turned off there.
 */
using UnityEngine;

public class DeactivateAnyEffects : StateMachineBehaviour
{

    /// <summary>
    /// Set on entry, and only in the PlayerBehaviour branch. It stays null in the
    /// CharacterController3D branch, and OnStateUpdate then skips the mask step.
    /// </summary>
    private UboaMaskController MaskController;
    
    /// <summary>
    /// Each CharacterController3D item slot is null-checked before it is hidden, so empty slots are
    /// skipped instead of throwing.
    /// </summary>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (PlayerBehaviour.PlayerBehaviourInstance == null)
        {
            if (CharacterController3D.Instance.FluteObject != null)
            {
                CharacterController3D.Instance.FluteObject.SetActive(false);
            }
            if (CharacterController3D.Instance.LanternObject != null)
            {
                CharacterController3D.Instance.LanternObject.SetActive(false);
            }
            if (CharacterController3D.Instance.KnifeObject != null)
            {
                CharacterController3D.Instance.KnifeObject.SetActive(false);
            }
            if (CharacterController3D.Instance.TemariObject != null)
            {
                CharacterController3D.Instance.TemariObject.SetActive(false);
            }
            if (CharacterController3D.Instance.UmbrellaObject != null)
            {
                CharacterController3D.Instance.UmbrellaObject.SetActive(false);
            }
            if (CharacterController3D.Instance.HamsaObject != null)
            {
                CharacterController3D.Instance.HamsaObject.SetActive(false);
            }
            if (CharacterController3D.Instance.MaskOfFearObject != null)
            {
                CharacterController3D.Instance.MaskOfFearObject.SetActive(false);
            }
            if (CharacterController3D.Instance.MafurakoFluteObject != null)
            {
                CharacterController3D.Instance.MafurakoFluteObject.SetActive(false);
            }
            if (CharacterController3D.Instance.MafurakoLanternObject != null)
            {
                CharacterController3D.Instance.MafurakoLanternObject.SetActive(false);
            }
            if (CharacterController3D.Instance.MafurakoKnifeObject != null)
            {
                CharacterController3D.Instance.MafurakoKnifeObject.SetActive(false);
            }
            if (CharacterController3D.Instance.MafurakoTemariObject != null)
            {
                CharacterController3D.Instance.MafurakoTemariObject.SetActive(false);
            }
            if (CharacterController3D.Instance.MafurakoUmbrellaObject != null)
            {
                CharacterController3D.Instance.MafurakoUmbrellaObject.SetActive(false);
            }
            if (CharacterController3D.Instance.MafurakoHamsaObject != null)
            {
                CharacterController3D.Instance.MafurakoHamsaObject.SetActive(false);
            }
            if (CharacterController3D.Instance.MafurakoMaskOfFearObject != null)
            {
                CharacterController3D.Instance.MafurakoMaskOfFearObject.SetActive(false);
            }
            // The rain is stopped and the raining flag cleared only when a rain component is
            // assigned. Otherwise IsRaining keeps its current value.
            if (CharacterController3D.Instance.RainComponent != null)
            {
                CharacterController3D.Instance.RainComponent.StopRain ();
                CharacterController3D.Instance.IsRaining = false;
            }
        }
        else
        {
            // This branch hides all eight item objects with no null checks, so each one must be
            // assigned on the PlayerBehaviour instance.
            PlayerBehaviour.PlayerBehaviourInstance.UmbrellaItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.KnifeItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.LanternItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.HamsaItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.TemariItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.FluteItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.KokeshiItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.MaskItem.SetActive(false);

            // The mask flag is turned off through the UboaMaskController on the same object, if
            // there is one, and the controller is stored for OnStateUpdate.
            MaskController = PlayerBehaviour.PlayerBehaviourInstance.GetComponent<UboaMaskController>();
            if (MaskController != null)
                MaskController.MaskIsOn = false;
        }

          
    }

    /// <summary>
    /// Repeats the hiding on every frame the state is active, so items that other code switches on
    /// during the state are turned off again.
    /// </summary>
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (PlayerBehaviour.PlayerBehaviourInstance == null)
        {
            // These seven children are looked up with no checks, so each must exist under
            // EffectContainer. Only Mask is optional.
            animator.transform.Find("EffectContainer").transform.Find("Umbrella").gameObject.SetActive(false);
            animator.transform.Find("EffectContainer").transform.Find("Lantern").gameObject.SetActive(false);
            animator.transform.Find("EffectContainer").transform.Find("Knife").gameObject.SetActive(false);
            animator.transform.Find("EffectContainer").transform.Find("Kokeshi").gameObject.SetActive(false);
            animator.transform.Find("EffectContainer").transform.Find("Temari").gameObject.SetActive(false);
            animator.transform.Find("EffectContainer").transform.Find("Flute").gameObject.SetActive(false);
            animator.transform.Find("EffectContainer").transform.Find("Hamsa").gameObject.SetActive(false);

            // Mask is looked up first because it may be absent. If it is missing, it is skipped.
            if (animator.transform.Find("EffectContainer").transform.Find("Mask") != null)
                animator.transform.Find("EffectContainer").transform.Find("Mask").gameObject.SetActive(false);
        }
        else
        {
            PlayerBehaviour.PlayerBehaviourInstance.UmbrellaItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.KnifeItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.LanternItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.HamsaItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.TemariItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.FluteItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.KokeshiItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.MaskItem.SetActive(false);

            // Uses the controller cached in OnStateEnter. If entry found none, the mask flag is
            // left unchanged here.
            if (MaskController != null)
                MaskController.MaskIsOn = false;
        }
    }

    /// <summary>
    /// On exit the same objects are hidden once more, but the mask flag is not touched, so it keeps
    /// the value it had after the last update.
    /// </summary>
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (PlayerBehaviour.PlayerBehaviourInstance == null)
        {
            // Unlike the fallback branch of OnStateEnter, this one works on EffectContainer
            // children and not on CharacterController3D fields.
            animator.transform.Find("EffectContainer").transform.Find("Umbrella").gameObject.SetActive(false);
            animator.transform.Find("EffectContainer").transform.Find("Lantern").gameObject.SetActive(false);
            animator.transform.Find("EffectContainer").transform.Find("Knife").gameObject.SetActive(false);
            animator.transform.Find("EffectContainer").transform.Find("Kokeshi").gameObject.SetActive(false);
            animator.transform.Find("EffectContainer").transform.Find("Temari").gameObject.SetActive(false);
            animator.transform.Find("EffectContainer").transform.Find("Flute").gameObject.SetActive(false);
            animator.transform.Find("EffectContainer").transform.Find("Hamsa").gameObject.SetActive(false);

            if (animator.transform.Find("EffectContainer").transform.Find("Mask") != null)
                animator.transform.Find("EffectContainer").transform.Find("Mask").gameObject.SetActive(false);
        }
        else
        {
            PlayerBehaviour.PlayerBehaviourInstance.UmbrellaItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.KnifeItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.LanternItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.HamsaItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.TemariItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.FluteItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.KokeshiItem.SetActive(false);
            PlayerBehaviour.PlayerBehaviourInstance.MaskItem.SetActive(false);
        }
    }
}
