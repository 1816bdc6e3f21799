/*
 * Spins a barrier continuously and recolors any enemy-tagged collider it touches to the barrier's
 * own sprite color, which setColor picks from GameUtils.Colors. createSkill destroys the stored
 * selection canvas and broadcasts Unpause, and OnDestroy also destroys that canvas if it is still
 * set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StarBarrierSkill : MonoBehaviour 
{
    public GameObject selectionCanvas;
    private GameObject _selectionCanvas;
    private float angle = 0;
	private float rotationSpeed = 90f;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
        angle += Time.deltaTime * rotationSpeed;
        // Turns at rotationSpeed degrees per second, so 90 gives a full turn every 4 seconds, and
        // angle keeps the running total.
        transform.Rotate(Vector3.forward, Time.deltaTime * rotationSpeed);
	}

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Enemy")
        {
            col.gameObject.GetComponent<SpriteRenderer>().color = this.gameObject.GetComponent<SpriteRenderer>().color;
        }
    }

    public void setColor(int colorIndex)
    {
        // colorIndex must be a valid index into GameUtils.Colors.
        this.gameObject.GetComponent<SpriteRenderer>().color = GameUtils.Colors[colorIndex];
    }

    public void createSkill() 
    {
        Destroy(_selectionCanvas);
        _selectionCanvas = null;

        Messenger.Broadcast(GameEvents.Unpause);
    }

    IEnumerator turnBarrier(float angle, float increment, float maxAngle)
    {
        while (true)
        {
            yield return Timer.WaitForRealSeconds(increment / maxAngle);
            transform.Rotate(0, 0, angle);
            angle += increment;
        }
    }

    void OnDestroy()
    {
        if (_selectionCanvas != null)
        {
            Destroy(_selectionCanvas);
        }
    }
}
