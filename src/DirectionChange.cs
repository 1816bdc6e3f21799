/*
 * Turns enemies that enter this object's 2D trigger toward a point 25 units away in one of eight
 * compass directions. It also sets the object's own z-rotation to match that direction on every
 * frame. The direction is copied from defaultDirection in Start. Enemies are recognised by the tag
 * "Enemy" and steered through the IEnemyMovable component found under their root object.
 */
using System.Collections;
using UnityEngine;

public class DirectionChange : MonoBehaviour
{
    public enum Direction
    {
        NorthEast,
        North,
        NorthWest,
        SouthEast,
        South,
        SouthWest,
        East,
        West
    }

    /// <summary>
    /// Only Start assigns this, so changing defaultDirection after Start has no effect on rotation
    /// or redirection.
    /// </summary>
    private Direction direction;
    /// <summary>
    /// Offset in world units added to the enemy's position for east, west and diagonal turns; for
    /// North and South it becomes an absolute y value instead.
    /// </summary>
    private const float screenSize = 25f;

    public Direction defaultDirection = Direction.South;

    private void Start()
    {
        direction = defaultDirection;
    }

	/// <summary>
	/// Diagonals use 60 degree steps and east and west use 90, so the angles run South 0, SouthEast
	/// 60, East 90, NorthEast 120, North 180, NorthWest 240, West 270 and SouthWest 300; at rest
	/// the sprite points south.
	/// </summary>
	private void Update ()
	{
	    if (direction == Direction.South)
	        transform.localEulerAngles = new Vector3(0, 0, 0);
	    else if (direction == Direction.NorthEast)
	        transform.localEulerAngles = new Vector3(0, 0, 120);
	    else if (direction == Direction.North)
	        transform.localEulerAngles = new Vector3(0, 0, 180);
	    else if (direction == Direction.NorthWest)
	        transform.localEulerAngles = new Vector3(0, 0, 240);
	    else if (direction == Direction.SouthEast)
	        transform.localEulerAngles = new Vector3(0, 0, 60);
	    else if (direction == Direction.SouthWest)
	        transform.localEulerAngles = new Vector3(0, 0, 300);
	    else if (direction == Direction.East)
            transform.localEulerAngles = new Vector3(0, 0, 90);
        else if (direction == Direction.West)
	        transform.localEulerAngles = new Vector3(0, 0, 270);
	}

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Searches from the collider's root, so a trigger on any child part of the enemy still
        // finds its movement component; this lookup runs before the tag check.
        var movement =
            (IEnemyMovable) other.transform.root.gameObject.GetComponentInChildren(typeof (IEnemyMovable));

        if (other.tag == "Enemy")
            StartCoroutine(switchPosition(movement, other));
    }

    /// <summary>
    /// Sets TargetPosition at once, then waits one frame and ends. With an enemy at (3, 4),
    /// NorthEast gives (28, 29), East gives (28, 4) and South gives (3, -25), because the y value
    /// for South is absolute. z is 0 because the two-argument Vector3 constructor is used.
    /// </summary>
    private IEnumerator switchPosition(IEnemyMovable movement, Collider2D other)
    {
        if (direction == Direction.South)
            movement.TargetPosition = new Vector3(other.transform.position.x, -screenSize);
        else if (direction == Direction.NorthEast)
            movement.TargetPosition = new Vector3(other.transform.position.x + screenSize,
                                                  other.transform.position.y + screenSize);
        else if (direction == Direction.North)
            movement.TargetPosition = new Vector3(other.transform.position.x, screenSize);
        else if (direction == Direction.NorthWest)
            movement.TargetPosition = new Vector3(other.transform.position.x - screenSize,
                                                  other.transform.position.y + screenSize);
        else if (direction == Direction.SouthEast)
            movement.TargetPosition = new Vector3(other.transform.position.x + screenSize,
                                                  other.transform.position.y - screenSize);
        else if (direction == Direction.SouthWest)
            movement.TargetPosition = new Vector3(other.transform.position.x - screenSize,
                                                  other.transform.position.y - screenSize);
        else if (direction == Direction.East)
            movement.TargetPosition = new Vector3(other.transform.position.x + screenSize, other.transform.position.y);
        else if (direction == Direction.West)
            movement.TargetPosition = new Vector3(other.transform.position.x - screenSize, other.transform.position.y);

        yield return null;
    }
}
