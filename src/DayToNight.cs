/*
 * Runs a day/night cycle on a light object named "Sun" or "Moon". The Moon orbits the world origin
 * and switches MainLight on or off by its height. Either body's own Light brightens while it rises
 * and dims while it sinks. Direction is found by comparing this frame's height with the last one.
 */
using UnityEngine;

public class DayToNight : MonoBehaviour
{
    public float Speed = 10f;
    public float SunTransitionSpeed = 2f;
    public float MoonTransitionSpeed = 0.5f;

    public GameObject MainLight;
    private Light dirLight;
    /// <summary>
    /// Height from the previous frame. Set in Awake, so the first Update sees no movement and
    /// leaves intensity alone.
    /// </summary>
    float lastY;

    void Awake()
    {
        dirLight = GetComponent<Light>();
        lastY = transform.position.y;
    }

    void Update()
    {
        if (gameObject.name == "Moon")
        {
            // Orbits about the world X axis through the origin at Speed degrees per second, and
            // LookAt keeps the directional light aimed at the origin.
            transform.RotateAround(Vector3.zero, Vector3.right, Speed * Time.deltaTime);
            transform.LookAt(Vector3.zero);
        }

        // Between y -350 and -70 neither check fires, so MainLight keeps whatever state it had.
        if (transform.position.y > -70 && gameObject.name == "Moon")
        {
            MainLight.SetActive(true);
        }

        if (transform.position.y < -350 && gameObject.name == "Moon")
        {
            MainLight.SetActive(false);
        }

        // Dimming only happens while sinking below y 120. The intensity is tested before
        // subtracting, so it stops stepping once it drops under 0.
        if (transform.position.y < lastY)
        {
            if (transform.position.y < 120)
            {
                if (dirLight.intensity >= 0 && gameObject.name == "Sun")
                {
                    dirLight.intensity -= SunTransitionSpeed * Time.deltaTime;
                }

                if (dirLight.intensity >= 0 && gameObject.name == "Moon")
                {
                    dirLight.intensity -= MoonTransitionSpeed * Time.deltaTime;
                }
            }
        }

        // Brightening only happens while rising above y 0.5. The Sun stops near 3 and the Moon
        // near 0.5. At SunTransitionSpeed 2, the Sun goes from 0 to 3 in about 1.5 s.
        if (transform.position.y > lastY)
        {
            if (transform.position.y > 0.5f)
            {
                if (dirLight.intensity < 3 && gameObject.name == "Sun")
                {
                    dirLight.intensity += SunTransitionSpeed * Time.deltaTime;
                }

                if (dirLight.intensity < 0.5f && gameObject.name == "Moon")
                {
                    dirLight.intensity += MoonTransitionSpeed * Time.deltaTime;
                }
            }
        }

        lastY = transform.position.y;
    }
}
