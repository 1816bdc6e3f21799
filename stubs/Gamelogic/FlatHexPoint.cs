// Stand-in for the grid library's flat-topped hex point (axial X, Y; layout as in FlatHexMap).
using System;

namespace Gamelogic.Grids
{
    public struct FlatHexPoint : IEquatable<FlatHexPoint>
    {
        public static readonly FlatHexPoint Zero = new FlatHexPoint(0, 0);

        /// <summary>The six neighbour offsets: up, up-right, down-right, down, down-left, up-left.</summary>
        internal static readonly FlatHexPoint[] NeighborDirections =
        {
            new FlatHexPoint(0, 1), new FlatHexPoint(1, 0), new FlatHexPoint(1, -1),
            new FlatHexPoint(0, -1), new FlatHexPoint(-1, 0), new FlatHexPoint(-1, 1)
        };

        private readonly int x, y;

        public FlatHexPoint(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public int X { get { return x; } }
        public int Y { get { return y; } }

        public static FlatHexPoint operator +(FlatHexPoint a, FlatHexPoint b)
        {
            return new FlatHexPoint(a.x + b.x, a.y + b.y);
        }

        public static FlatHexPoint operator -(FlatHexPoint a, FlatHexPoint b)
        {
            return new FlatHexPoint(a.x - b.x, a.y - b.y);
        }

        /// <summary>Steps between this point and (0, 0).</summary>
        internal int Magnitude()
        {
            return Math.Max(Math.Abs(x), Math.Max(Math.Abs(y), Math.Abs(x + y)));
        }

        // Colourings: GetColorA_N gives 0..N-1 from X and Y.
        public int GetColor1_1() { return 0; }

        /// <summary>Stripes by column; two colours cannot keep every neighbour apart on hexes.</summary>
        public int GetColor2_2() { return Mod(x, 2); }

        /// <summary>Every neighbour differs (neighbour steps change X - Y by ±1 or ±2).</summary>
        public int GetColor1_3() { return Mod(x - y, 3); }

        /// <summary>Parity of X and of Y; every neighbour step flips at least one.</summary>
        public int GetColor2_4() { return Mod(x, 2) + 2 * Mod(y, 2); }

        /// <summary>Every neighbour differs (neighbour steps change X + 2Y by ±1 or ±2).</summary>
        public int GetColor5_5() { return Mod(x + 2 * y, 5); }

        private static int Mod(int a, int n)
        {
            return ((a % n) + n) % n;
        }

        public bool Equals(FlatHexPoint other) { return x == other.x && y == other.y; }
        public override int GetHashCode() { return x * 7919 + y; }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }
}
