/*
 * Moves the enemy toward its target in timed steps rather than on every frame, and stops all
 * movement when Victory is broadcast.
 */
using UnityEngine;

public class EnemyMovement : Movement
{
    private void Start()
    {
        _previousPos = transform.position;
        Messenger.AddListener(GameEvents.Victory, () => { stopMovement(); });
    }

    private void Update()
    {
        if (!_stopped)
        {
            // When this real-time countdown drops below zero, one step of speed plus
            // GameSpeed.speed units is taken and the countdown resets to Timer.moveStep.
            moveStep -= Time.deltaTime;
            if (moveStep < 0)
            {
                _previousPos = transform.localPosition;
                var direction = (_targetPos - transform.position).normalized;
                transform.localPosition += (speed + GameSpeed.speed)*direction;

                _velocity = (transform.localPosition - _previousPos)/Time.deltaTime;

                moveStep = Timer.moveStep;
            }
        }
    }
}
