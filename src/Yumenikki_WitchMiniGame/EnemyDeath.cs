/*
 * Returns this death-effect object to the pool under its serialized name when ReturnToPool is
 * called.
 */
using UnityEngine;

namespace Yumenikki_WitchMiniGame
{
    public class EnemyDeath : MonoBehaviour
    {
        [SerializeField]
        private string name;

        public void ReturnToPool()
        {
            PoolManager.instance.PushToPool(name, this.gameObject);
        }
    }

}
