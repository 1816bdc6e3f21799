using UnityEngine;
using System.Collections;

public class SpecialAbility : MonoBehaviour 
{
	
	public bool Rainbow;
	/// <summary>
	/// Seconds each color is shown before the next.
	/// </summary>
	public float rainbowTime = .1f;

	// Use this for initialization
	void Start () 
	{
		// Determine if Gleepstar has a special ability to be found
		
		// we create a 0.5% chance to find something in each Star, but this is a bit broelesque because it's not controlled
		if (Random.Range(0f, 100f) < .5f)
		{
			Rainbow = true;
		}
		if (Rainbow)
		{
			this.StartCoroutine (ApplyRainbow());
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	/// <summary>
	/// Force a color in a renderer, needed for Rainbow ability
	/// </summary>
	/// <param name="renderer"></param>
	/// <param name="color"></param>
	void forceColor (SpriteRenderer renderer, Color color)
	{
		if (renderer != null) 
		{
			renderer.color = color;
		}
	}
	/// <summary>
	/// Force a color on multiple SpriteRenderers, used for rainbow ability and group enemies
	/// </summary>
	/// <param name="renderers"></param>
	/// <param name="color"></param>
	void forceColor (SpriteRenderer[] renderers, Color color)
	{
		foreach (SpriteRenderer renderer in renderers) {
			this.forceColor (renderer, color);		
		}
		
	}
	
	/// <summary>
	/// Cycles through the colors the star can take forever until the object is destroyed
	/// </summary>
	IEnumerator ApplyRainbow()
	{
		SpriteRenderer renderer = GetComponent<SpriteRenderer>();
		// GetComponentsInChildren includes this object's own renderer, so the root is colored
		// twice per step.
		SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
		forceColor(renderer, GameUtils.Colors[0]);
		forceColor(renderers, GameUtils.Colors[0]);

		yield return new WaitForSeconds (rainbowTime); 
		
		forceColor(renderer, GameUtils.Colors[1]);
		forceColor(renderers, GameUtils.Colors[1]);
		
		yield return new WaitForSeconds (rainbowTime); 
		
		forceColor(renderer, GameUtils.Colors[2]);
		forceColor(renderers, GameUtils.Colors[2]);
		
		yield return new WaitForSeconds (rainbowTime); 
		
		forceColor(renderer, GameUtils.Colors[3]);
		forceColor(renderers, GameUtils.Colors[3]);
		
		yield return new WaitForSeconds (rainbowTime); 
		
		// Restarts itself after four colors, looping until the object is destroyed or disabled.
		StartCoroutine(ApplyRainbow());
		
	}
}
