// Stand-in for the grid library's grids and shape building (hex grids of FlatHexPoints).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Gamelogic.Grids
{
    public interface IGrid<TCell, TPoint> : IEnumerable<TPoint>
    {
        TCell this[TPoint point] { get; set; }
    }

    /// <summary>A grid over a fixed set of points. Enumeration runs over the point list, so cells
    /// may be written while it runs.</summary>
    public class FlatHexGrid<TCell> : IGrid<TCell, FlatHexPoint>
    {
        private readonly List<FlatHexPoint> points;
        private readonly Dictionary<FlatHexPoint, TCell> cells = new Dictionary<FlatHexPoint, TCell>();

        /// <summary>A parallelogram: 0 &lt;= X &lt; width, 0 &lt;= Y &lt; height.</summary>
        public FlatHexGrid(int width, int height)
            : this(BeginShape().Parallelogram(width, height).Points())
        {
        }

        internal FlatHexGrid(IEnumerable<FlatHexPoint> shape)
        {
            points = shape.ToList();
            foreach (var point in points)
            {
                cells[point] = default(TCell);
            }
        }

        public TCell this[FlatHexPoint point]
        {
            get { return cells[point]; }
            set
            {
                if (!cells.ContainsKey(point))
                    throw new ArgumentOutOfRangeException("point", "Point " + point + " is not in the grid.");
                cells[point] = value;
            }
        }

        public bool Contains(FlatHexPoint point)
        {
            return cells.ContainsKey(point);
        }

        /// <summary>The neighbour points, whether or not they lie in the grid.</summary>
        public IEnumerable<FlatHexPoint> GetAllNeighbors(FlatHexPoint point)
        {
            return FlatHexPoint.NeighborDirections.Select(d => point + d);
        }

        public IEnumerator<FlatHexPoint> GetEnumerator() { return points.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public static FlatHexShapeInfo<TCell> BeginShape()
        {
            return new FlatHexShapeInfo<TCell>(new ShapeStorageInfo<FlatHexPoint>(new IntRect(), p => false));
        }

        /// <summary>Points within side - 1 steps of (0, 0).</summary>
        public static FlatHexGrid<TCell> Hexagon(int side) { return BeginShape().Hexagon(side).EndShape(); }

        /// <summary>Width columns from X = 0, each of height cells, bottoms level from (0, 0).</summary>
        public static FlatHexGrid<TCell> Rectangle(int width, int height) { return BeginShape().Rectangle(width, height).EndShape(); }

        public static FlatHexGrid<TCell> Diamond(int side) { return BeginShape().Parallelogram(side, side).EndShape(); }

        public static FlatHexGrid<TCell> LeftTriangle(int side) { return BeginShape().LeftTriangle(side).EndShape(); }
    }

    /// <summary>Integer rectangle of points: X..X+Width-1 by Y..Y+Height-1 (empty by default).</summary>
    public struct IntRect
    {
        public int X, Y, Width, Height;

        public IntRect(int x, int y, int width, int height)
        {
            X = x; Y = y; Width = width; Height = height;
        }

        public bool IsEmpty { get { return Width <= 0 || Height <= 0; } }

        public static IntRect Union(IntRect a, IntRect b)
        {
            if (a.IsEmpty) return b;
            if (b.IsEmpty) return a;
            int x = Math.Min(a.X, b.X), y = Math.Min(a.Y, b.Y);
            return new IntRect(x, y, Math.Max(a.X + a.Width, b.X + b.Width) - x, Math.Max(a.Y + a.Height, b.Y + b.Height) - y);
        }
    }

    /// <summary>A shape: the points of the rectangle for which contains is true.</summary>
    public class ShapeStorageInfo<TPoint>
    {
        public readonly IntRect storageRect;
        public readonly Func<TPoint, bool> contains;

        public ShapeStorageInfo(IntRect storageRect, Func<TPoint, bool> contains)
        {
            this.storageRect = storageRect;
            this.contains = contains;
        }
    }

    /// <summary>Builds a shape step by step: each shape is added to the shape so far, or taken from
    /// it after Difference(); EndShape makes the grid.</summary>
    public class FlatHexShapeInfo<TCell>
    {
        private readonly ShapeStorageInfo<FlatHexPoint> info;
        private readonly bool difference;

        public FlatHexShapeInfo(ShapeStorageInfo<FlatHexPoint> info) : this(info, false)
        {
        }

        private FlatHexShapeInfo(ShapeStorageInfo<FlatHexPoint> info, bool difference)
        {
            this.info = info;
            this.difference = difference;
        }

        public FlatHexShapeInfo<TCell> Union() { return new FlatHexShapeInfo<TCell>(info, false); }
        public FlatHexShapeInfo<TCell> Difference() { return new FlatHexShapeInfo<TCell>(info, true); }

        public FlatHexShapeInfo<TCell> Translate(FlatHexPoint offset)
        {
            var r = info.storageRect;
            var old = info.contains;
            return new FlatHexShapeInfo<TCell>(new ShapeStorageInfo<FlatHexPoint>(
                new IntRect(r.X + offset.X, r.Y + offset.Y, r.Width, r.Height), p => old(p - offset)), difference);
        }

        public FlatHexShapeInfo<TCell> Hexagon(int side)
        {
            return Add(new IntRect(1 - side, 1 - side, 2 * side - 1, 2 * side - 1), p => p.Magnitude() < side);
        }

        /// <summary>Even columns hold height cells, odd columns (half a cell higher) one more below.</summary>
        public FlatHexShapeInfo<TCell> FatRectangle(int width, int height)
        {
            return Add(new IntRect(0, -width / 2 - 1, width, height + width / 2 + 2),
                p => p.X >= 0 && p.X < width && p.Y >= -(p.X + 1) / 2 && p.Y < height - p.X / 2);
        }

        internal FlatHexShapeInfo<TCell> Rectangle(int width, int height)
        {
            return Add(new IntRect(0, -width / 2 - 1, width, height + width / 2 + 2),
                p => p.X >= 0 && p.X < width && p.Y >= -(p.X / 2) && p.Y < height - p.X / 2);
        }

        internal FlatHexShapeInfo<TCell> Parallelogram(int width, int height)
        {
            return Add(new IntRect(0, 0, width, height), p => true);
        }

        /// <summary>Pointing left, with (0, 0) the lower right corner.</summary>
        public FlatHexShapeInfo<TCell> LeftTriangle(int side)
        {
            return Add(new IntRect(1 - side, 0, side, side), p => p.X <= 0 && p.X + p.Y >= 0 && p.Y < side);
        }

        /// <summary>Pointing right, with (0, 0) the lower left corner.</summary>
        public FlatHexShapeInfo<TCell> RightTriangle(int side)
        {
            return Add(new IntRect(0, 0, side, side), p => p.X >= 0 && p.Y >= 0 && p.X + p.Y < side);
        }

        public FlatHexGrid<TCell> EndShape()
        {
            return new FlatHexGrid<TCell>(Points());
        }

        /// <summary>The shape's points, column by column from the left, each from the bottom.</summary>
        internal IEnumerable<FlatHexPoint> Points()
        {
            var r = info.storageRect;
            for (int x = r.X; x < r.X + r.Width; x++)
                for (int y = r.Y; y < r.Y + r.Height; y++)
                {
                    var p = new FlatHexPoint(x, y);
                    if (info.contains(p)) yield return p;
                }
        }

        private FlatHexShapeInfo<TCell> Add(IntRect rect, Func<FlatHexPoint, bool> shape)
        {
            var oldRect = info.storageRect;
            var old = info.contains;
            ShapeStorageInfo<FlatHexPoint> next = difference
                ? new ShapeStorageInfo<FlatHexPoint>(oldRect, p => old(p) && !(In(rect, p) && shape(p)))
                : new ShapeStorageInfo<FlatHexPoint>(IntRect.Union(oldRect, rect),
                    p => (In(oldRect, p) && old(p)) || (In(rect, p) && shape(p)));
            return new FlatHexShapeInfo<TCell>(next, false);
        }

        private static bool In(IntRect r, FlatHexPoint p)
        {
            return p.X >= r.X && p.X < r.X + r.Width && p.Y >= r.Y && p.Y < r.Y + r.Height;
        }
    }
}
