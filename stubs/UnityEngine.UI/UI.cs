// Stand-in for Unity's UI: buttons with click listeners, texts and fill images. Adding one of these
// turns the object's Transform into a RectTransform.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var call in calls.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        /// <summary>A copy made by Instantiate starts with no listeners.</summary>
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
    }

    public class Image : MonoBehaviour
    {
        public float fillAmount { get; set; } = 1;
    }
}
