/*
 * Deals the inspector-set attackDmg to any object tagged Player that enters this trigger, through
 * that object's Health component.
 */
using UnityEngine;

public class AttackDamage : MonoBehaviour {

    /// <summary>
    /// Tag to attack.
    /// </summary>
    public string AttackableTag;
    [SerializeField]
    protected float attackDmg = 10f;

    public void Attack(GameObject victim)
    {
        victim.GetComponent<Health>().LostHealth(attackDmg);
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            Attack(other.gameObject);
        }
    }
}
