// Stand-in for the grid library's cell and grid behaviours.
using UnityEngine;

namespace Gamelogic.Grids
{
    public abstract class TileCell : GLMonoBehaviour
    {
        /// <summary>The cell's size in world units (used by maps to space cells).</summary>
        public abstract Vector2 Dimensions { get; }

        public abstract void __UpdatePresentation(bool forceUpdate);
    }

    /// <summary>A cell shown by the SpriteRenderer on its object; every setter refreshes it.</summary>
    public abstract class SpriteCell : TileCell
    {
        private Color color;
        private bool highlightOn;
        private int frameIndex;

        public Color Color
        {
            get { return color; }
            set { color = value; __UpdatePresentation(true); }
        }

        public bool HighlightOn
        {
            get { return highlightOn; }
            set { highlightOn = value; __UpdatePresentation(true); }
        }

        /// <summary>The frame of the sprite sheet shown (kept; there is no renderer).</summary>
        public int FrameIndex
        {
            get { return frameIndex; }
            set { frameIndex = value; __UpdatePresentation(true); }
        }

        public SpriteRenderer SpriteRenderer
        {
            get { return GetComponent<SpriteRenderer>(); }
        }

        public override void __UpdatePresentation(bool forceUpdate)
        {
            SpriteRenderer.color = color;
        }
    }

    public abstract class GridBehaviour<TPoint> : GLMonoBehaviour
    {
        /// <summary>Set by the grid's builder before InitGrid is called.</summary>
        public IGrid<TileCell, TPoint> Grid { get; set; }

        public abstract void InitGrid();
    }
}
