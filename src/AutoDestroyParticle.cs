using UnityEngine;

public class AutoDestroyParticle : MonoBehaviour {
    ParticleSystem ps;
    public PoolObject PoolObj;
	// Use this for initialization
	void Start () {
        ps = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
        // Pooled instances go back to the pool once no particles remain; unpooled ones are
        // destroyed.
        if (ps && !ps.IsAlive())
        {
            if (PoolObj != null)
            {
                PoolObj.ReturnObject();
            }
            else Destroy(gameObject);
        }
	}
}
