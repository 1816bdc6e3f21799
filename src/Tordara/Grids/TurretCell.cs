/*
 * A GameCell that fires at enemies. Every rateOfFire seconds it spawns turretProjectile aimed at
 * where the nearest collider tagged Enemy within range will be, and each frame it scans again for
 * that target. The aim comes from a first-order intercept: find the time t at which a shot of a
 * given speed from a stationary turret meets a target moving at constant velocity, then advance
 * the target by t. With no target no projectile spawns, but the timer still resets.
 */
using Gamelogic;
using UnityEngine;

namespace Tordara.Grids
{ 
    public class TurretCell : GameCell
    {
        public GameObject turretProjectile;
        public float rateOfFire = 1.5f;
        public float range = 0.01f;

        private float _timeTillShoot;
        private RangeSphere _rangeInstance;
        private GameObject nearestTarget;
        private GameObject _projectileInstance;

        void Start()
        {
            _timeTillShoot = rateOfFire;
        }

        // Update is called once per frame
        void Update()
        {
            updateSprite();
            _timeTillShoot -= Time.deltaTime;

            if (_timeTillShoot < 0)
            {
                spawnProjectile(transform.position);
                _timeTillShoot = rateOfFire;
            }

            // Runs after the shot, so a shot uses the target found on an earlier frame.
            findNearestTarget();
        }

        void findNearestTarget() {
            nearestTarget = null;
            // Starting at float.MaxValue lets the first enemy found win; later ones replace it
            // only if strictly closer.
            float shortestDistance = float.MaxValue;
            var hitColliders = Physics2D.OverlapCircleAll(transform.position, range);
            foreach (var hit in hitColliders) {
                if (hit.tag == "Enemy")
                {
                    var enemy = hit.gameObject;
                    var distance = Vector3.Distance(enemy.transform.position, transform.position);
                    if (distance < shortestDistance)
                    {
                        nearestTarget = enemy;
                        shortestDistance = distance;
                    }
                }
            }
        }

        public static Vector3 FirstOrderIntercept
        (
            Vector3 shooterPosition,
            Vector3 shooterVelocity,
            float shotSpeed,
            Vector3 targetPosition,
            Vector3 targetVelocity
        )
        {
            Vector3 targetRelativePosition = targetPosition - shooterPosition;
            Vector3 targetRelativeVelocity = targetVelocity - shooterVelocity;
            float t = FirstOrderInterceptTime
            (
                shotSpeed,
                targetRelativePosition,
                targetRelativeVelocity
            );
            // Advances the target by t times the relative velocity; with the stationary shooter
            // spawnProjectile passes, that equals the target's own velocity.
            return targetPosition + t * targetRelativeVelocity;
        }
        public static float FirstOrderInterceptTime
        (
            float shotSpeed,
            Vector3 targetRelativePosition,
            Vector3 targetRelativeVelocity
        )
        {
            // A target nearly at rest (squared speed below 0.001) needs no lead, so t is 0 and the
            // aim is its current spot.
            float velocitySquared = targetRelativeVelocity.sqrMagnitude;
            if (velocitySquared < 0.001f)
                return 0f;

            // Meeting at time t needs |P + V·t| = s·t, i.e. (V·V − s²)t² + 2(V·P)t + P·P = 0; a, b
            // and c are those coefficients.
            float a = velocitySquared - shotSpeed * shotSpeed;

            //handle similar velocities
            if (Mathf.Abs(a) < 0.001f)
            {
                // With a near 0 the equation is linear, 2(V·P)t + P·P = 0, so t = −P·P / (2 V·P).
                // This is positive only when the target is closing in (V·P < 0); otherwise the
                // clamp gives 0.
                float t = -targetRelativePosition.sqrMagnitude /
                (
                    2f * Vector3.Dot
                    (
                        targetRelativeVelocity,
                        targetRelativePosition
                    )
                );
                return Mathf.Max(t, 0f); //don't shoot back in time
            }

            float b = 2f * Vector3.Dot(targetRelativeVelocity, targetRelativePosition);
            float c = targetRelativePosition.sqrMagnitude;
            // Example: P = (10,0,0), V = (0,1,0), shot speed 2 gives a = −3, b = 0, c = 100 and
            // determinant 1200. Then t1 ≈ −5.77 and t2 ≈ 5.77, so t ≈ 5.77, and the target at (10,
            // 5.77) is about 11.55 away, which a shot at speed 2 covers in that time.
            float determinant = b * b - 4f * a * c;

            if (determinant > 0f)
            { //determinant > 0; two intercept paths (most common)
                float t1 = (-b + Mathf.Sqrt(determinant)) / (2f * a),
                        t2 = (-b - Mathf.Sqrt(determinant)) / (2f * a);
                // Picks the smallest positive root, the earliest moment the shot can meet the
                // target.
                if (t1 > 0f)
                {
                    if (t2 > 0f)
                        return Mathf.Min(t1, t2); //both are positive
                    else
                        return t1; //only t1 is positive
                }
                else
                    return Mathf.Max(t2, 0f); //don't shoot back in time
            }
            else if (determinant < 0f) //determinant < 0; no intercept path
                return 0f;
            else //determinant = 0; one intercept path, pretty much never happens
                return Mathf.Max(-b / (2f * a), 0f); //don't shoot back in time
        }

        public void spawnProjectile(Vector3 position) {
			// Both the projectile prefab and the target must carry an IEnemyMovable component, or
			// the cast results are null and the call below throws.
			if (nearestTarget != null) {
				_projectileInstance = GLMonoBehaviour.Instantiate(turretProjectile, position, Quaternion.identity);
                _projectileInstance.GetComponent<SpriteRenderer>().color = Color;
				IEnemyMovable projectileMovement = (IEnemyMovable)_projectileInstance.GetComponent(typeof(IEnemyMovable));
				IEnemyMovable targetMovement = (IEnemyMovable)nearestTarget.GetComponent(typeof(IEnemyMovable));

				// The shot speed passed in is (Speed + GameSpeed.speed) / Time.deltaTime, so it
				// changes with the frame's duration: at 60 fps a sum of 0.1 gives 6.
				Vector3 interceptionPoint = FirstOrderIntercept (position, Vector3.zero, (projectileMovement.Speed + GameSpeed.speed) / Time.deltaTime, nearestTarget.transform.position, targetMovement.Velocity);
				projectileMovement.TargetPosition = interceptionPoint;
			}
        }

        void OnDrawGizmos()
        {
            Gizmos.color = Color.white;
            // Draws the detection radius in the editor, matching the circle findNearestTarget
            // searches.
            Gizmos.DrawWireSphere(transform.position, range);
        }
        
    }
}
