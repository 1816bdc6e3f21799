/*
 * Resets a transform to the world origin, no local rotation and unit scale.
 */
using UnityEngine;

public static class TransformExtensions
{
	public static void ResetTransformation(this Transform trans)
	{
		trans.position = Vector3.zero;
		trans.localRotation = Quaternion.identity;
		trans.localScale = new Vector3(1, 1, 1);
	}
}
