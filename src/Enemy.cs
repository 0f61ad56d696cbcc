using System;
using UnityEngine;
using UnityEngine.Events;

// <summary>
/// Virtual Monobehaviour that has a good base of functions that every enemy can use, that could help any developer to make their own enemies... enemies :)
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public abstract class Enemy : AttackDamage  {
    /// <summary>
    /// The player object.
    /// </summary>
    public GameObject Target;
    /// <summary>
    /// Integer array for layers to ignore collision.
    /// </summary>
    [Tooltip("Go to Edit -> Project Settings -> Tags and Layers.")]
    [SerializeField]
    protected int[] PhysiscIgnoreLayers;

    /// <summary>
    /// The rigidbody of the enemy.
    /// </summary>
    Rigidbody rigd;
    /// <summary>
    /// An array for all the sounds that can be heard by the enemy object.
    /// </summary>
    [SerializeField]
    protected Sound[] sounds;

    /// <summary>
    /// Awake for base behaviour (finding the player, ignoring physics, adding sounds).
    /// If you implement your own Awake method, make sure to override it.
    /// </summary>
    public virtual void Awake ()
    {
        /*Find the player if he hasn't been specified*/
        if (Target == null)
        {
            // Falls back to the object named "Player" only when no target is set in the inspector.
            Target = GameObject.Find("Player");
        }
        /*Get the rigidbody*/
        rigd = GetComponent<Rigidbody>();
        /*Ignore all layers that are written*/
        foreach (int layer in PhysiscIgnoreLayers)
        {
            // This changes the global layer matrix, so it affects every object on these layers,
            // not only this enemy.
            Physics.IgnoreLayerCollision(gameObject.layer, layer);
        }
        /*Add the sounds to the object*/
        foreach (var s in sounds)
        {
            // One AudioSource is added per sound, so the sounds can play at the same time.
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
            if (s.playOnAwake)
            {
                s.source.Play();
            }
        }
	}
    #region Base Functions
    /// <summary>
    /// Play the specified sound.  
    /// </summary>
    /// <param name="name">The sounds name.</param>
    public void Play(string name)
    {
		/*Find the particular sound*/
		Sound s = Array.Find(sounds, sound => sound.name == name);
		/*Error handling*/
		if (s == null)
        {
            // An unknown name only logs a warning, so a typo fails quietly at run time.
            Debug.LogWarning("Sound: " + name + " not found!");
            return;
        }
		/*If the delay is 0, play instantaniously*/
		if (s.delay == 0)
		{
			// PlayDelayed takes seconds; zero delay uses Play directly.
			s.source.Play();
		}
		else//play with the delay
		{
			s.source.PlayDelayed(s.delay);
		}
	}
	/// <summary>
	/// Stop the specified sound.  
	/// </summary>
	/// <param name="name">The sounds name.</param>
	public void Stop(string name)
    {
        /*Find the particular sound*/
        Sound s = Array.Find(sounds, sound => sound.name == name);
        /*Error handling*/
        if (s == null)
        {
            // Same lookup as Play; unknown names are only logged.
            Debug.LogWarning("Sound: " + name + " not found!");
            return;
        }
        /*Stop the sound*/
        s.source.Stop();
    }
    /// <summary>
    /// Move by setting the Transform's position by the desired direction.
    /// </summary>
    /// <param name="position">The direction to move by. Remember to require a normalized vector.</param>
    /// <param name="speed">The movement speed.</param>
    public void MoveByPositioning(Vector3 position, float speed)
    {
        /*Move by position*/
        transform.position += position * speed;
    }
    /// <summary>
    /// Move by the rigidbody's velocity on the desired direction.
    /// </summary>
    /// <param name="direction">The direction to move by. Remember to require a normalized vector.</param>
    /// <param name="force">The for to moveby.</param>
    public void MoveByPhysics(Vector3 direction, float force)
    {
        /*Move by velocity*/
        rigd.AddForce(direction * force);
    }
    /// <summary>
    /// Rotate to the desired rotation.  
    /// </summary>
    /// <param name="rotation">The rotation to rotatie to.</param>
    public void RotateTo(Quaternion rotation)
    {
        /*Rotate to the desored rotation*/
        transform.rotation = rotation;
    }
    /// <summary>
    /// Jump on the desired direction at the desired force.
    /// </summary>
    /// <param name="direction">The direction of the jump. Remember to require a normalized vector.</param>
    /// <param name="force">The force of the jump.</param>
    /// /// <param name="mode">The mode of the addition of force.</param>
    public void Jump(Vector3 direction, float force, ForceMode mode)
    {
        /*Add force to the rigidbody*/
        rigd.AddForce(direction * force, mode);
    }
    /// <summary>
    /// The distance from the player.
    /// </summary>
    /// <returns>Returns a float of the distance</returns>
    public float TargetDistance()
    {
        // Full 3D distance; an unset and unfound Target makes this throw.
        return Vector3.Distance(Target.transform.position, transform.position);
    }
    /// <summary>
    /// Returns horizontal x distance while the vertical gap is at most max_Y_dis, otherwise the
    /// full 3D distance; e.g. with dx 3, dy 4 and max 100 it returns 3.
    /// </summary>
    public float TargetXDistance(float max_Y_dis = 100)
	{
		// With the default of 100, only targets more than 100 units above or below use full
		// distance.
		if (Mathf.Abs(Target.transform.position.y - transform.position.y) <= max_Y_dis)
		{
			return Mathf.Abs(Target.transform.position.x - transform.position.x);
		}
		else
		{
			// A large vertical gap counts in the result, so the target reads as farther away.
			return Vector3.Distance(Target.transform.position, transform.position);
		}
	}
    #endregion
}
