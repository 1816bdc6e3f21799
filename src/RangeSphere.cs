using UnityEngine;

/// <summary>
/// Marks a turret's range; it has no behaviour.
/// </summary>
public class RangeSphere : MonoBehaviour
{
}
