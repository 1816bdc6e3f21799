/*
 * Contract for enemy movement state: target position, speed, direction and velocity, plus a
 * speed-changing method.
 */
using UnityEngine;

interface IEnemyMovable {

    Vector3 TargetPosition { get; set; }
    float Speed { get; set; }
    Vector3 Direction { get; set; }
    Vector3 Velocity {get; set;}

    void increaseSpeed(float multiplier);
}
