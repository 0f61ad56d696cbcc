/*
 * Enemy tuning asset made from the PluggableAI/EnemyStats menu: AI type, health, speeds, look and
 * attack ranges, damage.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/EnemyStats")]
public class EnemyStats : ScriptableObject
{
    public enum EnemyType {Passive, Static, Aggressive, Invicible }

    public EnemyType AIType;

	public float Health = 100;
	public float MovementSpeed = 5;
    public float RotationSpeed = 5;
	public float LookRange = 20;
	public float SphereCastRadius = 1;
	public float AttackRange = 10;
    public int AttackDamage = 10;

}
