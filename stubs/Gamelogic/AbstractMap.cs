// Stand-in for the grid library's maps between grid points and world space.
using System.Collections.Generic;
using UnityEngine;

namespace Gamelogic.Grids
{
    public interface IMap3D<TPoint>
    {
        Vector3 this[TPoint point] { get; }
    }

    /// <summary>GridToWorld gives a cell's centre; the alignment offset is added by the 3D map.</summary>
    public abstract class AbstractMap<TPoint>
    {
        protected readonly Vector2 cellDimensions;
        private Rect window;
        private Vector2 offset;

        protected AbstractMap(Vector2 cellDimensions)
        {
            this.cellDimensions = cellDimensions;
        }

        public abstract Vector2 GridToWorld(TPoint point);
        public abstract TPoint RawWorldToGrid(Vector2 point);

        /// <summary>A point maps to its cell's middle centre, which GridToWorld already gives.</summary>
        public AbstractMap<TPoint> AnchorCellMiddleCenter()
        {
            return this;
        }

        public AbstractMap<TPoint> WithWindow(Rect window)
        {
            this.window = window;
            return this;
        }

        /// <summary>Moves the bounding box of the grid's cell centres to the middle of the window.</summary>
        public AbstractMap<TPoint> AlignMiddleCenter(IEnumerable<TPoint> grid)
        {
            bool first = true;
            float minX = 0, maxX = 0, minY = 0, maxY = 0;
            foreach (var point in grid)
            {
                Vector2 p = GridToWorld(point);
                if (first || p.x < minX) minX = p.x;
                if (first || p.x > maxX) maxX = p.x;
                if (first || p.y < minY) minY = p.y;
                if (first || p.y > maxY) maxY = p.y;
                first = false;
            }
            offset = new Vector2(window.x + window.width / 2 - (minX + maxX) / 2,
                                 window.y + window.height / 2 - (minY + maxY) / 2);
            return this;
        }

        public IMap3D<TPoint> To3DXY()
        {
            return new Map3DXY(this);
        }

        private class Map3DXY : IMap3D<TPoint>
        {
            private readonly AbstractMap<TPoint> map;

            public Map3DXY(AbstractMap<TPoint> map)
            {
                this.map = map;
            }

            public Vector3 this[TPoint point]
            {
                get
                {
                    Vector2 p = map.GridToWorld(point);
                    return new Vector3(p.x + map.offset.x, p.y + map.offset.y, 0);
                }
            }
        }
    }
}
