using UnityEngine;

public class TutorialCursor : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    void OnMouseDown() 
    {
        // get rid of the instructional note
        Messenger.Broadcast(GameEvents.TutorialCursorMove);
    }
}
