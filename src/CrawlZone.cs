/*
 * Puts the player into a crawl state while its collider, named and tagged Player, is inside this
 * trigger. Entry sets IsCrawl, switches the animator to crawl with the jump and held-item flags
 * cleared, and selects collider 1. Exit clears crawl and selects collider 0.
 */
using UnityEngine;

public class CrawlZone : MonoBehaviour {

	void OnTriggerEnter (Collider other) 
	{
		if(other.tag == "Player" && other.name == "Player") {
			other.GetComponent<PlayerBehaviour>().IsCrawl = true;
			other.transform.GetChild(0).GetComponent<Animator>().SetBool("isCrawl", true);
			other.transform.GetChild(0).GetComponent<Animator>().SetBool("isJumping", false);
			other.transform.GetChild(0).GetComponent<Animator>().SetBool("Umbrella", false);
			other.transform.GetChild(0).GetComponent<Animator>().SetBool("Flute", false);
			other.transform.GetChild(0).GetComponent<Animator>().SetBool("Lantern", false);
			other.GetComponent<RaycastController>().SwitchCollider(1);
		}
	}
	void OnTriggerExit (Collider other) 
	{
		if(other.tag == "Player" && other.name == "Player") {
			other.GetComponent<PlayerBehaviour>().IsCrawl = false;
			other.transform.GetChild(0).GetComponent<Animator>().SetBool("isCrawl", false);
			// Exit restores only crawl; the item flags stay cleared.
			other.GetComponent<RaycastController>().SwitchCollider(0);
		}
	}
}
