/*
 * Spins an enemy while it moves, and turns it into a gravity well when it reaches its target or
 * enters a Hex or HexHeart. Becoming a well means stopping, spawning the gravityWell prefab at its
 * position and scheduling its own destruction after the well's lifetime. Component lookups and the
 * effect and damage-text handling follow the other enemy behaviours.
 */
using UnityEngine;

public class EnemyGravityBehaviour : MonoBehaviour
{
    public GameObject collisionEffect;
    public GameObject damageText;
    public GameObject gravityWell;
    private bool _selected;
    private GameObject _collisionEffectInstance;
    private IEnemyMovable movement;
    private IEnemyAction action;
    /// <summary>
    /// Degrees per second, scaled by deltaTime in Update, so 90 gives a quarter turn each second at
    /// any frame rate.
    /// </summary>
    private float _rotationAmount = 90f;

    private void Start()
    {
        movement = (IEnemyMovable) GetComponent(typeof (IEnemyMovable));
        action = (IEnemyAction) GetComponent(typeof (IEnemyAction));
    }

    private void Update()
    {
        transform.Rotate(0, 0, _rotationAmount*Time.deltaTime);

        // The Speed > 0 check fires this only once on arrival, because createGravityWell sets
        // Speed to 0.
        if (movement.Speed > 0 && Vector3.Distance(transform.localPosition, movement.TargetPosition) <= 0.1f)
            createGravityWell();
    }

    public void createGravityWell()
    {
        movement.Speed = 0;
        Instantiate(gravityWell, transform.localPosition, Quaternion.identity);
        // The delay is read from the GravityWell component on the prefab, not on the spawned
        // instance.
        Destroy(gameObject, gravityWell.GetComponent<GravityWell>().getLifetime());
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Hex" || other.tag == "HexHeart")
        {
            action.OnCollision(other);

            if (_collisionEffectInstance == null)
            {
                collisionEffect.transform.localScale = new Vector3(1f, 1f, 0f);
                _collisionEffectInstance = Instantiate(collisionEffect, transform.localPosition, Quaternion.identity);
            }

            // No speed check guards this call, so each qualifying entry spawns another well;
            // OnTriggerStay2D can also destroy the object before the scheduled delay runs out.
            createGravityWell();
        }
    }

    private void spawnDamageText(float damage, float x, float y)
    {
        x = Mathf.Clamp(x, .05f, .95f);
        y = Mathf.Clamp(y, 0.05f, 0.9f);
        GameObject text = Instantiate(damageText, new Vector3(x, y, 0), Quaternion.identity);
        text.GetComponent<GUIText>().text = damage.ToString();
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag == "Hex")
        {
            Destroy(gameObject);
        }
        else if (other.tag == "HexHeart")
        {
            Destroy(gameObject);
        }
    }
}
