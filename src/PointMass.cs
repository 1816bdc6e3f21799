/*
 * Moves no position itself: ApplyForce adds force times InverseMass to Velocity, so an InverseMass
 * of 0 gives a fixed point.
 */
using UnityEngine;

/// <summary>
/// An end of a Spring.
/// </summary>
public class PointMass
{
    public Vector3 Position;
    public Vector3 Velocity;
    public float InverseMass;

    public PointMass(Vector3 position, float inverseMass)
    {
        Position = position;
        InverseMass = inverseMass;
    }

    public void ApplyForce(Vector3 force)
    {
        Velocity += force * InverseMass;
    }
}
