using UnityEngine;

/// <summary>
/// Shared state of the enemy movements; EnemyMovement and ArcMovement do the moving in their Update.
/// </summary>
public class Movement : MonoBehaviour, IEnemyMovable
{
    public float speed;

    protected Vector3 _targetPos;
    protected Vector3 _previousPos;
    protected Vector3 _velocity;
    protected bool _stopped;
    /// <summary>
    /// Seconds left until the next jump.
    /// </summary>
    protected float moveStep;

    public Vector3 TargetPosition
    {
        get { return _targetPos; }
        set { _targetPos = value; }
    }

    public float Speed
    {
        get { return speed; }
        set { speed = value; }
    }

    public Vector3 Direction
    {
        get { return (_targetPos - transform.position).normalized; }
        set { _targetPos = transform.position + value; }
    }

    public Vector3 Velocity
    {
        get { return _velocity; }
        set { _velocity = value; }
    }

    public void increaseSpeed(float multiplier)
    {
        speed *= multiplier;
    }

    public void stopMovement()
    {
        _stopped = true;
    }
}
