/*
 * Builds spirals of evenly rotated arms, each arm a list of points that wind outward from an inner
 * radius, and can draw them as gizmo spheres in the editor. The parameterless CreateSpiral uses
 * the inspector fields. Arm points are laid out in the x/z plane around spiralCenter at its
 * height, and the result is wrapped in a Spiral whose arms are numbered from 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpiralCreator : MonoBehaviour
{

    public int arms;
    public Transform spiralCenter;
    public bool visualizeSpiralSettings;
    public float pointSize = 1f;
    public int points = 10;
    public int steps = 5;
    public float outerRadius = 180f;
    public float innerRadius = 10f;
    public float increaseAngle = 2f;

    private List<Spiral> spirals;

    private void OnDrawGizmos()
    {
        if (spiralCenter != null && visualizeSpiralSettings && arms > 0)
        {
            Spiral spiral = CreateSpiral(points, steps, innerRadius, outerRadius, increaseAngle, arms, spiralCenter.position);
            for (int i = 0; i < spiral.Arms.Count; i++)
            {
                for (int j = 0; j < spiral.Arms[i].Positions.Count; j++)
                {
                    Gizmos.DrawSphere(spiral.Arms[i].Positions[j], pointSize);
                }
            }
        }
    }

    public Spiral CreateSpiral()
    {
        return CreateSpiral(points, steps, innerRadius, outerRadius, increaseAngle, arms, spiralCenter.position);
    }

    public Spiral CreateSpiral(int points, int steps, float innerRadius, float outerRadius, float angle, int arms, Vector3 center)
    {
        List<SpiralArm> armList = new List<SpiralArm>();
        if (arms > 0)
        {
            // This is integer division: 4 arms give 90 between arms, but 7 arms give 51 rather
            // than 51.43.
            float angleBetweenEachArm = 360 / arms;

            armList.Add(new SpiralArm(0, CreateSpiralArm(points, steps, innerRadius, outerRadius, increaseAngle, 0)));
            for (int i = 1; i < arms; i++)
            {
                armList.Add(new SpiralArm(i, CreateSpiralArm(points, steps, innerRadius, outerRadius, increaseAngle, angleBetweenEachArm * i)));
            }
        }
        Spiral spiral = new Spiral(center, armList);
        return spiral;
    }

    private List<Vector3> CreateSpiralArm(int points, int steps, float innerRadius, float outerRadius, float increaseAngleBy, float startingAngle)
    {
        List<Vector3> spiralPositions = new List<Vector3>();

        float currentAngle = startingAngle;
        float currentRadius = innerRadius;

        for (int i = 0; i < points; i++)
        {
            Vector2 point = MathExtension.GetPointOnCircle(currentAngle, currentRadius, new Vector2(spiralCenter.position.x, spiralCenter.position.z));
            Vector3 pointOnSpiral = new Vector3(point.x, spiralCenter.position.y, point.y);
            spiralPositions.Add(pointOnSpiral);

            // Angle and radius grow only while the radius is below outerRadius. For example, with
            // inner 10, steps 5 and outer 180, point i has radius 10 + 5i until the 35th point
            // reaches 180, and every later point lands on that same spot.
            if (currentRadius < outerRadius)
            {
                currentAngle += increaseAngleBy;
                currentRadius += steps;
            }
        }

        return spiralPositions;
    }
}
