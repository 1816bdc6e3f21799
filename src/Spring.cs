/*
 * Models a one-sided spring between two point masses: Update measures how far the ends are apart
 * and pushes them toward each other with equal and opposite forces.
 */
using UnityEngine;

public class Spring
{
    public PointMass End1;
    public PointMass End2;

    public float TargetLength;

    public float Stiffness;
    public float Damping;

    public Spring(PointMass end1, PointMass end2, float stiffness, float damping)
    {
        End1 = end1;
        End2 = end2;
        Stiffness = stiffness;
        Damping = damping;
        // Set to 95% of the starting gap, so ends 10 apart get 9.5, and the spring already pulls
        // on its first update.
        TargetLength = Vector3.Distance(end1.Position, end2.Position) * 0.95f;
    }

    /// <summary>
    /// Pulls both ends together when the spring is stretched beyond its target length
    /// </summary>
    public void Update()
    {
        Vector3 x = End1.Position - End2.Position;

        float length = x.magnitude;

        // A compressed or slack spring exerts no force.
        if (length <= TargetLength)
        {
            return;
        }

        x = (x / length) * (length - TargetLength);

        Vector3 dv = End2.Velocity - End1.Velocity;
        Vector3 force = Stiffness * x - dv * Damping;

        End1.ApplyForce(-force);
        End2.ApplyForce(force);
    }
}
