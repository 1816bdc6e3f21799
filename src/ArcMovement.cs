/*
 * Moves the object from its start position toward _targetPos along an arc. At each timed step it
 * advances t, interpolates linearly between start and target, and adds a sine-shaped vertical
 * offset; whether the arc bulges up or down is picked at random once. A Victory event stops the
 * movement.
 */
using UnityEngine;

public class ArcMovement : Movement {

	private Vector3 _startPos;
	private float _initialDistance;
	private float _currentDistance;
	private int angleType;
	private float t; 
	private float trajectoryHeight;
	private float angle = 45f;
	private float radius = 0.08f; 

	// Use this for initialization
	void Start () {
		_startPos = transform.position;
		_initialDistance = Vector3.Distance(transform.position, _targetPos);
		// Random.Range with ints excludes the upper bound, so angleType is 0 or 1, an even chance
		// of an upward or downward arc.
		angleType = Random.Range(0, 2);
			
		Messenger.AddListener(GameEvents.Victory, () => {
			stopMovement();
		});
	}

	void Update ()
    {
        if (!_stopped)
        {
            moveStep -= Time.deltaTime;
            if (moveStep < 0)
            {
                t += Time.deltaTime * (speed + GameSpeed.speed);
                if (angleType == 0)
                {
                    trajectoryHeight = 8;
                } else { 
                    trajectoryHeight = -8;
                }
                Vector3 pos = Vector3.Lerp(_startPos, _targetPos, t);
                // At t = 0.5 the offset peaks: sin(0.5π) = 1, so y shifts by ±8. Past t = 1, the
                // clamped sine gives 0 and Vector3.Lerp clamps to the target, so the object rests
                // there.
                pos.y += trajectoryHeight * Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI);
                transform.position = pos;
                moveStep = Timer.moveStep;
            }
        }
	}
}
