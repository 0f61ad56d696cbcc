/*
 * Turns this object about y relative to the player. The player's direction, flattened to the
 * horizontal plane, is measured against ReferenceVector, and that angle plus Offset becomes the
 * yaw. This runs once on enable, and every frame when continuous is set.
 */
using UnityEngine;

public class SetRotationAsPlayersOnEnable : MonoBehaviour {

    public float Offset;

    Transform playerRef;

    Vector3 DirectionToPlayer;

    float AngleBetween;

    public bool continuous;

    bool playerIsOnXLeft;

    public bool ThisJellyfishIs3D;

    public bool InvertRotationY = true;

    public Vector3 ReferenceVector = new Vector3( 1, 0, 0 );

    void Start () {
		
	}

    private void OnEnable()
    {
        playerRef = GameObject.Find("Player").transform;
        DirectionToPlayer = playerRef.position - transform.position;
        DirectionToPlayer.y = 0;
        // Vector3.Angle is unsigned, 0 to 180; e.g. a player straight along ReferenceVector gives
        // 0, so the yaw is just Offset.
        AngleBetween = Vector3.Angle(DirectionToPlayer, ReferenceVector);
        transform.eulerAngles = new Vector3( 0, InvertRotationY ? -AngleBetween + Offset : AngleBetween + Offset, 0 );

    }

    void Update () {

        if(continuous)
        {
            DirectionToPlayer = playerRef.position - transform.position;
            DirectionToPlayer.y = 0;

            if(ThisJellyfishIs3D)
            {
                if(playerRef.position.x < transform.position.x)
                {
                    playerIsOnXLeft = true;
                }
                else
                {
                    playerIsOnXLeft = false;
                }
            }
            else
            {
                playerIsOnXLeft = false;
            }
            AngleBetween = Vector3.Angle(DirectionToPlayer, ReferenceVector);
            // The left flag supplies the sign the angle lacks: with InvertRotationY, a player on
            // the left gives -angle+Offset, otherwise +angle+Offset; without ThisJellyfishIs3D the
            // flag stays false.
            transform.eulerAngles = new Vector3( 0, InvertRotationY ? -(playerIsOnXLeft ? 1 : -1 ) * AngleBetween + Offset : AngleBetween + Offset, 0 );
        }
	}
}
