// Stand-in for the tweening library: sequences and linear moves run as engine coroutines.
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
    }

    public class Tweener : Tween
    {
    }

    /// <summary>The tweens appended to it already play on their own.</summary>
    public class Sequence : Tween
    {
        public Sequence Append(Tween tween)
        {
            return this;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Moves the world position in a straight line to target over the seconds of scaled
        /// time (at once for 0 seconds); stops if the object is destroyed.</summary>
        public static Tweener DOMove(this Transform transform, Vector3 target, float duration)
        {
            Engine.Run(Move(transform, target, duration));
            return new Tweener();
        }

        private static IEnumerator Move(Transform transform, Vector3 target, float duration)
        {
            Vector3 start = transform.position;
            float elapsed = 0;
            while (elapsed < duration)
            {
                yield return null;
                if (transform == null)
                    yield break;
                elapsed += Time.deltaTime;
                float k = elapsed >= duration ? 1 : elapsed / duration;
                transform.position = start + (target - start) * k;
            }
            if (duration <= 0)
                transform.position = target;
        }
    }
}
