// Stand-in for the grid library's base behaviour and extension helpers (namespace Gamelogic).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gamelogic
{
    public class GLMonoBehaviour : MonoBehaviour
    {
    }

    public static class GLExtensions
    {
        /// <summary>Destroys the game object of every child (at the end of the frame, like Destroy).</summary>
        public static void DestroyChildren(this Transform transform)
        {
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(transform.GetChild(i).gameObject);
            }
        }

        public static void RotateAroundZ(this Transform transform, float angle)
        {
            transform.Rotate(0, 0, angle);
        }

        public static T RandomItem<T>(this IEnumerable<T> source)
        {
            var list = source.ToList();
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        public static IEnumerable<T> ButFirst<T>(this IEnumerable<T> source)
        {
            return source.Skip(1);
        }
    }
}
