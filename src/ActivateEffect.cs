/*
 * Picks one item GameObject by the EffectName string when its animator state is entered, then
 * keeps that object switched on while the state updates. When no PlayerBehaviour instance exists,
 * the object comes from CharacterController3D.Instance, and the Mafurako variant of each item is
 * used while MafurakoController.MafuraIsOn is true. Otherwise it comes from the matching item
 * field of PlayerBehaviourInstance. Nothing turns the object off on exit, so it stays active after
 * the state ends.
 */
using UnityEngine;

public class ActivateEffect : StateMachineBehaviour
{
    /// <summary>
    /// Must match one of the case labels exactly, since string comparison is case-sensitive:
    /// Umbrella, Lantern, Flute, Kokeshi, Temari, Hamsa, Knife or Mask.
    /// </summary>
    public string EffectName;
    /// <summary>
    /// Set in OnStateEnter and read every frame by OnStateUpdate; any other EffectName leaves it at
    /// whatever an earlier entry stored.
    /// </summary>
    GameObject Effect;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (PlayerBehaviour.PlayerBehaviourInstance == null)
        {
            switch (EffectName)
            {
                case "Umbrella":
                    // Each case takes the plain object when MafuraIsOn is false and the Mafurako
                    // one when it is true; Kokeshi maps to the Kobito pair and Mask to the
                    // MaskOfFear pair.
                    Effect = !CharacterController3D.Instance.MafurakoController.MafuraIsOn ? CharacterController3D.Instance.UmbrellaObject : CharacterController3D.Instance.MafurakoUmbrellaObject;
                    break;
                case "Lantern":
                    Effect = !CharacterController3D.Instance.MafurakoController.MafuraIsOn ? CharacterController3D.Instance.LanternObject : CharacterController3D.Instance.MafurakoLanternObject;
                    break;
                case "Flute":
                    Effect = !CharacterController3D.Instance.MafurakoController.MafuraIsOn ? CharacterController3D.Instance.FluteObject : CharacterController3D.Instance.MafurakoFluteObject;
                    break;
                case "Kokeshi":
                    Effect = !CharacterController3D.Instance.MafurakoController.MafuraIsOn ? CharacterController3D.Instance.KobitoObject : CharacterController3D.Instance.MafurakoKobitoObject;
                    break;
                case "Temari":
                    Effect = !CharacterController3D.Instance.MafurakoController.MafuraIsOn ? CharacterController3D.Instance.TemariObject : CharacterController3D.Instance.MafurakoTemariObject;
                    break;
                case "Hamsa":
                    Effect = !CharacterController3D.Instance.MafurakoController.MafuraIsOn ? CharacterController3D.Instance.HamsaObject : CharacterController3D.Instance.MafurakoHamsaObject;
                    break;
                case "Knife":
                    Effect = !CharacterController3D.Instance.MafurakoController.MafuraIsOn ? CharacterController3D.Instance.KnifeObject : CharacterController3D.Instance.MafurakoKnifeObject;
                    break;
                case "Mask":
                    Effect = !CharacterController3D.Instance.MafurakoController.MafuraIsOn ? CharacterController3D.Instance.MaskOfFearObject : CharacterController3D.Instance.MafurakoMaskOfFearObject;
                    break;
                default:
                    break;
            }
        }

        else
        {
            // With a PlayerBehaviour present, the item fields are used directly and the Mafurako
            // state is not consulted.
            switch (EffectName)
            {
                case "Umbrella":
                    Effect = PlayerBehaviour.PlayerBehaviourInstance.UmbrellaItem;
                    break;
                case "Lantern":
                    Effect = PlayerBehaviour.PlayerBehaviourInstance.LanternItem;
                    break;
                case "Flute":
                    Effect = PlayerBehaviour.PlayerBehaviourInstance.FluteItem;
                    break;
                case "Kokeshi":
                    Effect = PlayerBehaviour.PlayerBehaviourInstance.KokeshiItem;
                    break;
                case "Temari":
                    Effect = PlayerBehaviour.PlayerBehaviourInstance.TemariItem;
                    break;
                case "Hamsa":
                    Effect = PlayerBehaviour.PlayerBehaviourInstance.HamsaItem;
                    break;
                case "Knife":
                    Effect = PlayerBehaviour.PlayerBehaviourInstance.KnifeItem;
                    break;
                case "Mask":
                    Effect = PlayerBehaviour.PlayerBehaviourInstance.MaskItem;
                    break;
                default:
                    break;
            }
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Checked every frame, so if other code hides the object while the state is still playing,
        // it is turned back on at the next update.
        if (!Effect.activeSelf)
        {
            Effect.SetActive(true);
        }
    }

}
