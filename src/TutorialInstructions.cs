/*
 * Shows the tutorial hand only on three named levels and deactivates itself everywhere else. On
 * those levels each TutorialCursorMove event moves it to endPosition or, once it is there,
 * destroys it.
 */
using UnityEngine;

public class TutorialInstructions : MonoBehaviour {
	private RectTransform rectTransform;
	public Vector3 endPosition = new Vector3(16, 8, 0);

	// Use this for initialization
	void Start () {
	
		rectTransform = this.GetComponent<RectTransform>();

		string levelName = MadLevelManager.MadLevel.currentLevelName;
		if (levelName == "Moon Training 1" || levelName == "Moon Training 2" || levelName == "Coran Moon 4")
		{
			Messenger.AddListener(GameEvents.TutorialCursorMove, moveHand);
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void moveHand() 
    {
		// The first event moves the hand to endPosition, and the second finds it there and
		// destroys the object.
		if (rectTransform.localPosition != endPosition)
		{
			rectTransform.localPosition = endPosition;
		}
		else
		{
			Destroy(this.gameObject);
		}
    }
    void OnMouseDown() 
    {
    }
}
