/*
 * Lets the player redirect an enemy by clicking it and then clicking a destination, and stops the
 * enemy when it arrives. Releasing the mouse over its collider marks it as selected. The next
 * left-button press anywhere sets the target to the mouse's world point at speed 0.1 and clears
 * the selection. Entering a Hex or HexHeart runs the action's collision response, and staying
 * inside either one destroys this object.
 */
using UnityEngine;

public class EnemyDerpBehaviour : MonoBehaviour
{
    public GameObject collisionEffect;
    public GameObject damageText;
    private bool _selected;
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
        // Arrival within 0.1 units sets Speed to 0 but keeps the target; the next redirect
        // restores the speed.
        if (Vector3.Distance(transform.localPosition, movement.TargetPosition) <= 0.1f)
            movement.Speed = 0;

        if (Input.GetMouseButtonDown(0) && _selected)
        {
            // Only x and y of the mouse's world point are kept, so the target's z is 0.
            movement.TargetPosition = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,
                                                  Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
            movement.Speed = 0.1f;
            _selected = false;
        }
    }

    private void OnMouseUp()
    {
        _selected = true;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Hex" || other.tag == "HexHeart")
        {
            // Unlike EnemyBehaviour, the action runs on every entry; only the effect is limited to
            // one instance.
            action.OnCollision(other);
            if (_collisionEffectInstance == null)
            {
                collisionEffect.transform.localScale = new Vector3(1f, 1f, 0f);
                _collisionEffectInstance = Instantiate(collisionEffect, transform.localPosition, Quaternion.identity);
            }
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
            // Overlapping for even one physics step removes only this GameObject, not its root.
            Destroy(gameObject);
        }
        else if (other.tag == "HexHeart")
        {
            Destroy(gameObject);
        }
    }
}
