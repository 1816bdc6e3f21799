using UnityEngine;

/// <summary>
/// Component whose Start and Update do nothing.
/// </summary>
public class CollectorCell : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
