/*
 * Destroys an enemy when it reaches its movement target, or when it hits an object tagged Hex,
 * HexHeart, Boss or Hugo. On such a hit it first runs the IEnemyAction collision response and
 * spawns one collision effect. Start fetches the movable and action components from this object,
 * and Update uses them from the first frame. destroyAll chooses whether the whole root hierarchy
 * or only this object is removed.
 */
using UnityEngine;

public class EnemyBehaviour : MonoBehaviour
{
    public GameObject collisionEffect;
    public GameObject damageText;
    public bool destroyOnCollision = true;
    public bool destroyAll = true;
    private GameObject _collisionEffectInstance;
    private IEnemyMovable movement;
    private IEnemyAction action;

    private void Start()
    {
        movement = (IEnemyMovable) GetComponent(typeof (IEnemyMovable));
        action = (IEnemyAction) GetComponent(typeof (IEnemyAction));
    }

    private void Update()
    {
        // An enemy counts as arrived within 0.1 units, comparing its local position with the
        // target.
        if (Vector3.Distance(transform.localPosition, movement.TargetPosition) <= 0.1f)
            DestroyAll();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Hex" || other.tag == "HexHeart" || other.tag == "Boss" || other.tag == "Hugo")
        {
            // The stored effect instance stops a second hit response while the object still
            // exists, for example when it touches two tagged colliders before the deferred Destroy
            // takes place.
            if (_collisionEffectInstance == null)
            {
                action.OnCollision(other);
                // Scales the prefab itself rather than the spawned copy, so every later instance
                // also uses this scale.
                collisionEffect.transform.localScale = new Vector3(1f, 1f, 0f);
                _collisionEffectInstance = Instantiate(collisionEffect, transform.localPosition,
                                                       Quaternion.identity);
                if (destroyOnCollision)
                    DestroyAll();
            }
        }
        else if (other.tag == "BumperHex")
        {
        }
    }
    private void spawnDamageText(float damage, float x, float y)
    {
        // Keeps the label inside the 0 to 1 viewport range with a margin; for example, x = 1.2
        // becomes 0.95 and y is capped at 0.9.
        x = Mathf.Clamp(x, .05f, .95f);
        y = Mathf.Clamp(y, 0.05f, 0.9f);
        GameObject text = Instantiate(damageText, new Vector3(x, y, 0), Quaternion.identity);
        text.GetComponent<GUIText>().text = damage.ToString();
    }

    private void DestroyAll()
    {
        if (destroyAll)
            Destroy(transform.root.gameObject);
        else
            Destroy(gameObject);
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag == "Hex")
        {
        }
        else if (other.tag == "HexHeart")
        {
        }
    }
}
