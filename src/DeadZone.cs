/*
 * Handles objects that reach this kill volume. For Player-tagged objects it fires MyUnityEvent,
 * then takes 100 health from the one named Player. Any Player-tagged object whose name contains
 * Kobito is hidden; one named exactly Kobito is first moved, along with the player, to the
 * player's save point and the camera is reset. Other objects are hidden only when their name is
 * listed in ToDeactivate.
 */
using UnityEngine;
using UnityEngine.Events;

public class DeadZone : MonoBehaviour 
{
    public GameObject player;
    [SerializeField]
    private string[] ToDeactivate;
    public UnityEvent MyUnityEvent;

	void OnTriggerEnter (Collider other) 
	{
		if(other.tag == "Player")
		{
            MyUnityEvent.Invoke();
            if (other.name == "Player") {
				// Goes through the static player instance rather than the player field.
				PlayerBehaviour.PlayerBehaviourInstance.MyHealth.LostHealth(100f);
			}
			else if(other.name.Contains("Kobito"))
			{
                if(other.name == "Kobito" )
                {
                 
                    other.transform.position = player.GetComponent<Health>().SavePoint.position;
                    player.SetActive(true);
                    player.transform.position = player.GetComponent<Health>().SavePoint.position;
                    Camera.main.gameObject.GetComponent<CameraBehaviour>().z_offset = -10f;
                    Camera.main.gameObject.GetComponent<Animator>().Play("FadeOutDead");
                }
                other.gameObject.SetActive(false);
            }
		}
        else if(IsToDestroy(other.name))
        {
            Debug.Log(other.name + " entry the dead zone!");
            other.gameObject.SetActive(false);
        }
	}
    /// <summary>
    /// Uses an exact, case-sensitive match; an empty array gives false.
    /// </summary>
    public bool IsToDestroy(string name)
    {
        foreach (var item in ToDeactivate)
        {
            if(name == item)
            {
                return true;
            }
        }
        return false;
    }
}
