/*
 * Shifts this object by a multiple of the main camera's movement since the last frame, which makes
 * a parallax layer. freezeX or freezeY holds an axis at its last value, and z is always forced to
 * 0.
 */
using UnityEngine;

namespace Yumenikki_TheRoom
{
    public class Parallax : MonoBehaviour
    {
        [SerializeField] private float moveSpeed;
        [SerializeField] private bool freezeX;
        [SerializeField] private bool freezeY;
        private Vector3 prevPos;

        private float parallaxX;
        private float parallaxY;
        private float moveX;
        private float moveY;

        private void Start()
        {
            // prevPos equals the camera position here, so both offsets are 0 and moveX and moveY
            // start at the object's own position.
            prevPos = Camera.main.transform.position;
            parallaxX = (prevPos.x - Camera.main.transform.position.x) * moveSpeed;
            moveX = transform.position.x + parallaxX;
            parallaxY = (prevPos.y - Camera.main.transform.position.y) * moveSpeed;
            moveY = transform.position.y + parallaxY * 2f;
        }

        private void Update()
        {
            if (!freezeX)
            {
                // Example for x: the camera moves +1 with moveSpeed 0.5, so parallaxX is -0.5 and
                // the subtraction moves the object +0.5, following the camera.
                parallaxX = (prevPos.x - Camera.main.transform.position.x) * moveSpeed;
                moveX = transform.position.x - parallaxX;
            }

            if (!freezeY)
            {
                // For y the offset is added and doubled, so with moveSpeed 0.5 a camera step of +1
                // moves the object -1.
                parallaxY = (prevPos.y - Camera.main.transform.position.y) * moveSpeed;
                moveY = transform.position.y + parallaxY * 2f;
            }

            transform.position = new Vector3(moveX, moveY, 0f);
            prevPos = Camera.main.transform.position;
        }
    }
}
