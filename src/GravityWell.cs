/*
 * Spawns the effect prefab at this object's local x,y with z at 0, then steers any Enemy-tagged
 * object entering the trigger toward this position and raises its speed by pullForce, until
 * lifetime runs out and both objects are destroyed.
 */
using UnityEngine;

public class GravityWell : MonoBehaviour {

	public GameObject effect;

	public float pullRadius = 20f;
	public float pullForce = 1.5f;

	public float lifetime = 5f;

	private void Start() {
		Vector3 pos = new Vector3(transform.localPosition.x, transform.localPosition.y, 0f);
		// Replaces the prefab reference with the spawned instance, so Update destroys that
		// instance rather than the prefab.
		effect = Instantiate(effect, pos, Quaternion.identity);
	}

	private void Awake() {
		SphereCollider col = GetComponent<Collider>() as SphereCollider;
		col.radius = pullRadius;
	}

	private void Update() {
		lifetime -= Time.deltaTime;
		if(lifetime < 0) {
            DestroyImmediate(effect.gameObject);
			Destroy(gameObject);
		}
	}

	public float getLifetime () {
		return lifetime;
	}

	public void OnTriggerEnter (Collider collider) {
		if (collider.gameObject.tag == "Enemy") {
			IEnemyMovable enemyDownMovement = collider.GetComponent(typeof(IEnemyMovable)) as IEnemyMovable;

			// pull enemy down
			if (enemyDownMovement != null) {
				enemyDownMovement.TargetPosition = transform.position;
				enemyDownMovement.increaseSpeed(pullForce);
			}
		}
	}
}
