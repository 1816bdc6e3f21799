/*
 * When a hex overfills, gives one point of healing to a nearby hex and briefly draws a line
 * between the two. splashHeal runs on each HexOverfill message. The drawLine coroutine redraws the
 * link through HexGridController until its time runs out and then removes it.
 */
using UnityEngine;
using System.Collections;
using Tordara.Grids;

public class HexSplashPassiveSkill : MonoBehaviour
{

    private const int HEX_SIDES = 6;

    public float splashRadius = 1.0f;

    private HexGridController _hexGridControllerInstance;
    private HexGridBehaviour _hexGridBehaviourInstance;

    /// <summary>
    /// A reused buffer for the overlap query, so that at most six colliders are considered per
    /// splash.
    /// </summary>
    private Collider2D[] _colliders = new Collider2D[HEX_SIDES];

    // Use this for initialization
    void Start()
    {
        Messenger.AddListener<GameCell>(GameEvents.HexOverfill, this.splashHeal);
        _hexGridControllerInstance = GameObject.Find("HexGridController").GetComponent<HexGridController>();
        _hexGridBehaviourInstance = GameObject.Find("HexGridBuilder").GetComponent<HexGridBehaviour>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void splashHeal(GameCell hex)
    {
        int hitCount = Physics2D.OverlapCircleNonAlloc(hex.transform.position, splashRadius, _colliders);

        for (int i = 0; i < hitCount; i++)
        {
            Collider2D collider = _colliders[i];
            if (collider != null && (collider.tag == "Hex"))
            {
                GameCell hit = collider.gameObject.GetComponent<GameCell>();

                // Heals only the first eligible neighbour and then stops, skipping full cells and
                // colours listed in destroyColors.
                if (hit != null && !hit.Full && !_hexGridBehaviourInstance.destroyColors.Contains(hit.Color))
                {
                    hit.healDamage(1);
                    StartCoroutine(drawLine(hex, hit, 1f));
                    return;
                }
            }
        }
    }

    private IEnumerator drawLine(GameCell hex, GameCell neighborHex, float time)
    {
        // Redraws every 0.1 seconds until the time is used up; with time 1 that gives about ten
        // redraws before the line is removed.
        while (time > 0)
        {
            this._hexGridControllerInstance.drawLine(hex, neighborHex);
            yield return new WaitForSeconds(.1f);
            time -= .1f;
        }

        this._hexGridControllerInstance.removeSplashLine();
        yield return null;
    }
}
