// Stand-in for the Unity engine: presentation without a renderer (sprites, textures, fonts, texts,
// animator, audio, gizmos). Values are kept; nothing is drawn; played sounds print a line.
using System;
using System.Globalization;

namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    /// <summary>A blank placeholder image known by its name.</summary>
    public class Sprite : Object { }
    public class Material : Object { }
    public class Texture2D : Object { }
    public class Font : Object { }

    public class GUIText : Behaviour
    {
        public string text { get; set; }
    }

    public class Animator : Behaviour
    {
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        public void SetTrigger(int id) { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public void PlayOneShot(AudioClip clip, float volumeScale) =>
            Console.WriteLine("Sound: " + (clip == null ? "null" : clip.name) + " at volume " + volumeScale.ToString(CultureInfo.InvariantCulture));
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds.</summary>
        public float length { get; set; }
    }

    /// <summary>Editor drawing: nothing happens at run time.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
