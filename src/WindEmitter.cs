/*
 * Switches emission of the ParticleSystem on the same object on or off without stopping the
 * system, so particles already emitted live out their lifetime. Start caches the component, so
 * Emit and StopEmitting rely on Start having run.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class WindEmitter : MonoBehaviour {
    ParticleSystem ps;

	// Use this for initialization
	void Start () {
        ps = GetComponent<ParticleSystem>();
	}
	
    public void Emit()
    {
        // EmissionModule is a struct, but it refers to the live system, so setting enabled on this
        // local copy takes effect.
        ParticleSystem.EmissionModule em = ps.emission;
        em.enabled = true;
    }

    public void StopEmitting()
    {
        ParticleSystem.EmissionModule em = ps.emission;
        em.enabled = false;
    }
}
