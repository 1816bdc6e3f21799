/*
 * Builds a grid of GameCell objects as children of this object and then keeps it up to date. Start
 * runs BuildGrid, which picks a grid shape, builds a map from grid points to local positions,
 * creates one cell per point and colours it. The filled grid is then handed to every GridBehaviour
 * on the same object. The grid and map fields are shared by all later calls: the spawn methods
 * swap a plain cell for a special prefab at the same map position, and HexDeath messages remove
 * cells through HexGridController.
 */
using UnityEngine;
using System.Collections.Generic;
using Tordara.Grids;
using Gamelogic;
using Gamelogic.Grids;
using System.Linq;

/*
     * This class builds a grid of GameCells, each of which can be different
     * colors. This will be the base Hex game object.
     */
public class HexGridGenerator : GLMonoBehaviour
{

    public GameCell cellPrefab;
    public GameCell heartPrefab;
    public GameCell turretPrefab;
    public GameCell shieldPrefab;
    public GameCell bombPrefab;

    public int mapDensity = 5;
    public int numColors = 1;
    public bool rotateGrid;
    public bool hasHealthHex;
    public string gridType = "Hexagon";
    public string colorType = "Graph";

    /// <summary>
    /// Counts how many cells of each HexType ("attack0", "attack1", ...) BuildGrid creates. The
    /// heart cell is not counted, and nothing clears the dictionary, so a second build would add to
    /// the old counts.
    /// </summary>
    private Dictionary<string, int> _hexTypeDict = new Dictionary<string, int>();

    /// <summary>
    /// Holds the cells by hex point; each value is either a cell placed by BuildGrid or a
    /// replacement stored by a spawn method.
    /// </summary>
    private FlatHexGrid<TileCell> grid;
    /// <summary>
    /// Converts a grid point to the local position of its cell; the spawn methods reuse it so that
    /// a replacement lands exactly where the old cell was.
    /// </summary>
    private IMap3D<FlatHexPoint> map;
    private GameCell deadHex;
    /// <summary>
    /// Number of cells created by the last BuildGrid, heart included; removing cells does not lower
    /// it.
    /// </summary>
    private int _gridSize = 0;

    // Use this for initialization
    void Start()
    {
        // Start stops before building anything if any of the three checks returns false.
        if (!__CompilerHint__GameCell())
        {
            return;
        }
        if (!__CompilerHint__TurretCell())
        {
            return;
        }
        if (!__CompilerHint__BombCell())
        {
            return;
        }
        // The grid has to exist before the loop below, because each GridBehaviour receives the
        // grid reference and initialises from it.
        BuildGrid();
        foreach (var behaviour in GetComponents<GridBehaviour<FlatHexPoint>>())
        {
            behaviour.Grid = grid;
            behaviour.InitGrid();
        }
        // Seeds Unity's random generator from the current tick count, narrowed from long to int.
        Random.InitState((int)System.DateTime.Now.Ticks);
        // Subscribes removeHex so that each HexDeath message takes the dying cell out of the grid.
        Messenger.AddListener<GameCell>(GameEvents.HexDeath, this.removeHex);
    }

    // Update is called once per frame
    void Update()
    {
        if (rotateGrid)
        {
            // Turns by a fixed 0.03 each frame rather than scaling by frame time, so the turning
            // speed follows the frame rate.
            transform.RotateAroundZ(.03f);
        }
        HexGridController.CheckFullGrid(grid);
    }

    public int GridSize
    {
        get
        {
            return _gridSize;
        }
    }

    public void removeHex(GameCell cell)
    {
        HexGridController.removeFromGrid(grid, cell);
    }

    /// <summary>
    /// Returns the first point in grid order whose cell is tagged HexHeart. If no cell has that
    /// tag, it falls back to a random grid point.
    /// </summary>
    private FlatHexPoint getHexHeart()
    {
        foreach (var item in grid)
        {
            if (isHexHeart(item))
            {
                return item;
            }
        }
        return grid.RandomItem();
    }

    private bool isHexHeart(FlatHexPoint hexPoint)
    {
        // Containment is tested first so that a point outside the grid is never used as an index;
        // such a point counts as not a heart.
        if (grid.Contains(hexPoint))
            if (grid[hexPoint].tag == "HexHeart")
            {
                return true;
            }
            else
            {
                return false;
            }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Creates a 1x1 flat hex grid whose single slot gets a new one-element array. Array elements
    /// start as null, so the left side of the return is true and Translate is not evaluated. The
    /// TurretCell and BombCell versions below do the same with their own types.
    /// </summary>
    public static bool __CompilerHint__GameCell()
    {
        var hintGrid = new FlatHexGrid<GameCell[]>(1, 1);
        foreach (var point in hintGrid)
        {
            hintGrid[point] = new GameCell[1];
        }
        var storageInfo = new ShapeStorageInfo<FlatHexPoint>(new IntRect(), p => true);
        var shapeInfo = new FlatHexShapeInfo<GameCell>(storageInfo);
        return hintGrid[hintGrid.First()][0] == null || shapeInfo.Translate(FlatHexPoint.Zero) != null;
    }

    public static bool __CompilerHint__TurretCell()
    {
        var hintGrid = new FlatHexGrid<TurretCell[]>(1, 1);
        foreach (var point in hintGrid)
        {
            hintGrid[point] = new TurretCell[1];
        }
        var storageInfo = new ShapeStorageInfo<FlatHexPoint>(new IntRect(), p => true);
        var shapeInfo = new FlatHexShapeInfo<TurretCell>(storageInfo);
        return hintGrid[hintGrid.First()][0] == null || shapeInfo.Translate(FlatHexPoint.Zero) != null;
    }

    public static bool __CompilerHint__BombCell()
    {
        var hintGrid = new FlatHexGrid<BombCell[]>(1, 1);
        foreach (var point in hintGrid)
        {
            hintGrid[point] = new BombCell[1];
        }
        var storageInfo = new ShapeStorageInfo<FlatHexPoint>(new IntRect(), p => true);
        var shapeInfo = new FlatHexShapeInfo<BombCell>(storageInfo);
        return hintGrid[hintGrid.First()][0] == null || shapeInfo.Translate(FlatHexPoint.Zero) != null;
    }

    private void BuildGrid()
    {

        int colorVal = 0;
        // Removes existing child objects first, so that cells from an earlier build don't remain
        // in the scene beside the new ones.
        transform.DestroyChildren();
        _gridSize = 0;
        // Shape names are matched case-sensitively, and only the listed spellings are recognised;
        // any other name falls back to a hexagon of mapDensity. The named custom shapes have fixed
        // sizes and ignore mapDensity.
        switch (this.gridType)
        {
            case "hexagon":
            case "Hexagon":
                grid = FlatHexGrid<TileCell>.Hexagon(mapDensity);
                break;
            case "rectangle":
            case "Rectangle":
                grid = FlatHexGrid<TileCell>.Rectangle(mapDensity, mapDensity);
                break;
            case "power_i":
                grid = FlatHexGrid<TileCell>
                    .BeginShape()
                    .FatRectangle(2, 7)
                    .EndShape();
                break;
            case "www":
                grid = FlatHexGrid<TileCell>
                    .BeginShape()
                    .FatRectangle(7, 1)
                    .EndShape();
                break;
            // "power_c" is a 4 by 4 fat rectangle with Hexagon(2) removed. "power_c2" below is
            // Hexagon(2) with a 1 by 1 fat rectangle removed.
            case "power_c":
                grid = FlatHexGrid<TileCell>
                    .BeginShape()
                    .FatRectangle(4, 4)
                    .Difference()
                    .Hexagon(2)
                    .EndShape();
                break;
            case "power_c2":
                grid = FlatHexGrid<TileCell>
                    .BeginShape()
                    .Hexagon(2)
                    .Difference()
                    .FatRectangle(1, 1)
                    .EndShape();
                break;
            case "leg-o":
                grid = FlatHexGrid<TileCell>
                    .BeginShape()
                    .LeftTriangle(2)
                    .Union()
                    .Hexagon(2)
                    .EndShape();
                break;
            case "triad":
                grid = FlatHexGrid<TileCell>
                    .BeginShape()
                    .RightTriangle(4)
                    .Difference()
                    .Hexagon(2)
                    .EndShape();
                break;
            case "diamond":
            case "Diamond":
                grid = FlatHexGrid<TileCell>.Diamond(mapDensity);
                break;
            case "triangle":
            case "Triangle":
                grid = FlatHexGrid<TileCell>.LeftTriangle(mapDensity);
                break;
            default:
                grid = FlatHexGrid<TileCell>.Hexagon(mapDensity);
                break;

        }

        // Cell spacing comes from the plain cell prefab's Dimensions. The map is anchored on cell
        // centres and aligned so the whole grid sits centred in the screen rectangle, then placed
        // on the XY plane in 3D.
        map = new FlatHexMap(cellPrefab.Dimensions)
            .AnchorCellMiddleCenter()
            .WithWindow(GameUtils.ScreenRect)
            .AlignMiddleCenter(grid)
            .To3DXY();

        foreach (var point in grid)
        {
            GameCell newCell;
            // Only the origin point becomes the heart, and only when hasHealthHex is set; a shape
            // without the origin gets no heart. The heart gets the core colour, is not marked
            // Empty and gets no HexType.
            if (point.X == 0 && point.Y == 0 && hasHealthHex)
            {
                //Core
                newCell = Instantiate(this.heartPrefab);
                Vector3 mapLoc = map[point];
                newCell.transform.SetParent(this.transform);
                // Scale is reset after parenting so that the cell shows at scale one relative to
                // this object.
                newCell.transform.localScale = Vector3.one;
                newCell.transform.localPosition = mapLoc;

                newCell.Color = GameUtils.CoreColor;
                newCell.name = point.ToString();
            }
            else
            {
                newCell = Instantiate(this.cellPrefab);
                Vector3 mapLoc = map[point];
                newCell.transform.SetParent(this.transform);
                newCell.transform.localScale = Vector3.one;
                newCell.transform.localPosition = mapLoc;
                newCell.Empty = true;
                // colorVal is declared outside the loop, so for "Even" and for any unlisted
                // colorType it carries over from the previous plain cell.
                switch (this.colorType)
                {
                    case "Graph":
                        // numColors selects one of the point's colouring functions. Values of 5 or
                        // more all use GetColor5_5, and zero or negative values reach the last
                        // branch and use GetColor2_4, the same as 4.
                        if (this.numColors == 1)
                        {
                            colorVal = point.GetColor1_1();
                        }
                        else if (this.numColors == 2)
                        {
                            colorVal = point.GetColor2_2();
                        }
                        else if (this.numColors == 3)
                        {
                            colorVal = point.GetColor1_3();
                        }
                        else if (this.numColors == 4)
                        {
                            colorVal = point.GetColor2_4();
                        }
                        else if (this.numColors >= 5)
                        {
                            colorVal = point.GetColor5_5();
                        }
                        else
                        {
                            colorVal = point.GetColor2_4();
                        }
                        break;
                    case "Even":

                        // Cycles through 0 to numColors-1 in grid order. colorVal starts at 0 and
                        // is advanced before use, so with numColors 3 the plain cells get 1, 2, 0,
                        // 1, 2, 0. With numColors 1, every cell gets 0.
                        if (colorVal == (this.numColors - 1))
                        {
                            colorVal = 0;
                        }
                        else
                        {
                            colorVal++;
                        }
                        break;
                    default:

                        break;
                }
                // colorVal has to be a valid index into GameUtils.Colors. The HexType names that
                // index; for example, colorVal 2 gives "attack2".
                newCell.Color = GameUtils.Colors[colorVal];
                newCell.HexType = "attack" + colorVal;
                newCell.name = point.ToString();

                // Adds one to this type's count and starts it at 1 the first time the type
                // appears.
                if (this._hexTypeDict.ContainsKey(newCell.HexType))
                {
                    this._hexTypeDict[newCell.HexType]++;
                }
                else
                {
                    this._hexTypeDict[newCell.HexType] = 1;
                }
            }

            grid[point] = newCell;
            _gridSize++;
        }

    }

    /// <summary>
    /// Creates the prefab under this object at pos and copies the old cell's colour, name and
    /// current health. initialHealth is set to that current health, so a damaged cell's replacement
    /// treats its remaining health as its starting value. The old cell's object is destroyed, so
    /// the caller must store the returned cell in the grid.
    /// </summary>
    public GameCell replaceHex(GameCell prefab, GameCell gameCell, Vector3 pos)
    {
        GameCell newHex = Instantiate(prefab);
        newHex.transform.SetParent(this.transform);
        newHex.transform.localScale = Vector3.one;
        newHex.transform.localPosition = pos;
        newHex.Color = gameCell.Color;
        newHex.name = gameCell.name;

        newHex.Health = gameCell.Health;
        newHex.initialHealth = gameCell.Health;
        Destroy(gameCell.gameObject);
        return newHex;
    }

    public void spawnTurretHex()
    {
        // Skips the first point in grid order, then replaces only the first cell whose runtime
        // type is exactly GameCell; a cell of a type derived from GameCell doesn't match. If no
        // plain cell remains, nothing happens.
        foreach (var item in grid.ButFirst())
        {
            if (grid[item].GetType().Equals(typeof(GameCell)))
            {
                Vector3 pos = map[item];
                GameCell newTurret = replaceHex(turretPrefab, (GameCell)this.grid[item], pos);
                grid[item] = newTurret;
                break;
            }
        }
    }

    public void spawnShieldHex()
    {
        // Chooses its cell the same way as spawnTurretHex, but uses the shield prefab.
        foreach (var item in grid.ButFirst())
        {
            if (grid[item].GetType().Equals(typeof(GameCell)))
            {
                Vector3 pos = map[item];
                GameCell newShield = replaceHex(shieldPrefab, (GameCell)this.grid[item], pos);
                grid[item] = newShield;
                break;
            }
        }
    }

    public void spawnBombHex()
    {
        // Chooses its cell the same way as spawnTurretHex, but uses the bomb prefab.
        foreach (var item in grid.ButFirst())
        {
            if (grid[item].GetType().Equals(typeof(GameCell)))
            {
                Vector3 pos = map[item];
                GameCell newBomb = replaceHex(bombPrefab, (GameCell)this.grid[item], pos);
                grid[item] = newBomb;
                break;
            }
        }
    }

    public void spawnShieldHex(FlatHexPoint point)
    {
        // The point must be in the grid, because it is indexed before isHexHeart checks
        // containment. The cell is replaced only if it is exactly a GameCell and is not tagged
        // HexHeart.
        if (grid[point].GetType().Equals(typeof(GameCell)) && !isHexHeart(point))
        {
            Vector3 pos = map[point];
            GameCell newShield = replaceHex(shieldPrefab, (GameCell)this.grid[point], pos);
            grid[point] = newShield;
        }
    }

    public void spawnNormalHex(FlatHexPoint point)
    {
        // Works opposite to the shield swap: only a cell whose type is not exactly GameCell is
        // turned back into a plain cell, and a heart is left as it is.
        if (!grid[point].GetType().Equals(typeof(GameCell)) && !isHexHeart(point))
        {
            Vector3 pos = map[point];
            GameCell newHex = replaceHex(cellPrefab, (GameCell)this.grid[point], pos);
            grid[point] = newHex;
        }
    }

    public void spawnSlowConeHex()
    {

    }

    public void spawnGeneratorHex()
    {
    }

}
