using UnityEngine;
namespace Gamelogic.Grids
{
    /// <summary>
    /// The class for generic hex grids.
    /// </summary>
    public class FlatHexMap : AbstractMap<FlatHexPoint>
    {
        #region Private Fields
        /// <summary>
        /// Horizontal distance between neighbouring column centres, which is three quarters of
        /// cellDimensions.x.
        /// </summary>
        private readonly float hexWidth;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new instance of <c>FlatHexMap</c>.
        /// </summary>
		/// <param name="cellDimensions">
		/// The dimensions, in world coordinates, of the cells.
		/// The x component is twice the length of the sides of a hexagon.
		/// </param>
        public FlatHexMap(Vector2 cellDimensions) : base(cellDimensions)
        {
            // With cellDimensions.x of 2 (side length 1) this is 1.5; columns overlap because each
            // hexagon's side points fit between its neighbours.
            this.hexWidth = 1.5f*cellDimensions.x/2;
        }
        #endregion

        #region AbstractGrid Overrides
        public override Vector2 GridToWorld(FlatHexPoint point)
        {
            float x = point.X*hexWidth;
            // Every step in X raises the cell by half a cell height, so the vertical offset
            // follows X as well as Y.
            float y = (point.X/2f + point.Y)*cellDimensions.y;

            return new Vector2(x, y);
        }

		/// <summary>
		/// The inverse of <c>GridToWorld</c>.
		/// </summary>
		public override FlatHexPoint RawWorldToGrid(Vector2 point)
        {
            // The result equals half of cellDimensions.x, the side length of a hexagon.
            float denominator = hexWidth/1.5f;
            float y = point.y / cellDimensions.y;
            float v = point.x / denominator;
            
            float rx = Mathf.FloorToInt(v - y);
            float ry = Mathf.FloorToInt(v + y);

            float d = Mathf.FloorToInt(-2*y);
            
            int x =   Mathf.FloorToInt((rx + d + 2)/3);
            int z =   Mathf.FloorToInt((ry - d + 1)/3);
            int coord = -x - z;

            // The returned X is -coord, which equals x + z.
            return new FlatHexPoint(-coord, -x);
        }
        #endregion
    }
}
