using UnityEngine;
/// <summary>
/// Drives the "Rain" animator bool from whether the umbrella item is shown. It only does so while
/// the Umbrella effect is present.
/// </summary>
public class PonikoRain : MonoBehaviour
{
    public Animator PonikoAnimator;

    // Start is called before the first frame update
    void Start()
    {
        if(PonikoAnimator == null)
        {
            // Disabling the component stops Update, so a missing animator is never used.
            enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Without the effect, the bool keeps whatever value it last had.
        if(GameManagerScript.Instant != null && GameManagerScript.Instant.IsEffectPresent("Umbrella"))
        {
            if (PlayerBehaviour.PlayerBehaviourInstance.UmbrellaItem.activeSelf)
            {
                PonikoAnimator.SetBool("Rain", true);
            }
            else
            {
                PonikoAnimator.SetBool("Rain", false);
            }
        }

        
    }
}
