// Stand-in for the line-drawing library: lines keep their state; nothing is rendered.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous }

    public enum Joins { Weld }

    public class VectorLine
    {
        /// <summary>The lines made since the scene was loaded (for listing them).</summary>
        public static readonly List<VectorLine> lines = new List<VectorLine>();

        public string name;
        public List<Vector3> points3;
        public bool active = true;
        public float textureScale = 1;
        public float textureOffset;

        static VectorLine()
        {
            Engine.SceneUnloaded += () => lines.Clear();
        }

        public VectorLine(string name, List<Vector3> points, Texture2D texture, float width, LineType lineType, Joins joins)
        {
            this.name = name;
            points3 = points;
            lines.Add(this);
        }

        /// <summary>Draws the line in world space; without a renderer the state is all there is.</summary>
        public void Draw3D()
        {
        }
    }
}
