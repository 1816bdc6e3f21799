using UnityEngine;

/// <summary>
/// Only a component holder; it adds no behaviour.
/// </summary>
public class StarEaterSkill : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
		
	}
	
	// Update is called once per frame
	void Update () 
    {
		
	}
}
