/*
 * Moves this object to the next point the player clicks after clicking on it.
 */
using UnityEngine;

public class HugoPassiveSkill : MonoBehaviour {

	private bool _selected;

    private IEnemyMovable movement;

    // Use this for initialization
    void Start () {
        movement = (IEnemyMovable)GetComponent(typeof(IEnemyMovable));
	}
	
	// Update is called once per frame
	void Update () {
        // The selection is set on mouse release and acts on the next press, which targets the
        // clicked world point at z 0 and clears the selection.
        if (Input.GetMouseButtonDown(0) && _selected) {
            movement.TargetPosition = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, 0);
            movement.Speed = .1f;
			_selected = false;
        }
	}

	void OnMouseUp() {
		_selected = true;
	}
}
