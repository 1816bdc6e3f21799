using System.Collections;
using Tordara.Grids;
using DG.Tweening;
using Gamelogic;
using Gamelogic.Grids;
using UnityEngine;
using Vectrosity;

public class HexGridController : GLMonoBehaviour {
	#region Public
	public Material swapLineMaterial;
	public Texture2D swapLineTexture;
    public Texture2D splashLineTexture;
	#endregion

	#region Private Variables
	private bool _swap;
	private Vector3 _initialDragPosition;
	private Vector3 _endDragPosition;
	private bool _mouseState;
	private Vector3 _mousePos;
	private float _buttonDownPhaseStart;
	private float _doubleClickPhaseStart;
	private bool _clicksDisabled;

    private VectorLine _swapLine, _splashLine;

	private FlatHexGrid<GameCell> grid;
    private IMap3D<FlatHexPoint> map;
    private GameCell initialClickedHex;
    private GameCell endClickedHex;
	#endregion

    #region Public Variables
    public float lineWidth = 1f;
    public float lineMinDistance = 1f;
    public int lineSegments = 60;
    public int textureScale = 4;

    private float _doubleClickDetectTime = 0.2f;
    #endregion

    #region Grid Check Functions
    /// <summary>
    /// Returns the count of full cells whose colour is in fillColors, and whether every non-heart
    /// cell counts as one; destroyColors is ignored.
    /// </summary>
    public static System.Collections.Generic.KeyValuePair<int, bool> CheckFullGrid(IGrid<TileCell, FlatHexPoint> grid, System.Collections.Generic.List<Color> fillColors, System.Collections.Generic.List<Color> destroyColors) {
        if (grid == null) {
            return new System.Collections.Generic.KeyValuePair<int, bool>(0, false);
        }

        int total = 0;
        int fullTotal = 0;

        bool result = false;

        foreach (var point in grid) {
            // not all hexes have to be full?
            if (isHexHeart(grid, point))
                continue;

            var hex = (GameCell)grid[point];

            if (hex != null) {
                total++;

                if (hex.Full &&
                    fillColors.Contains(hex.Color)) {
                    fullTotal++;
                }
            }
        } // for each cell

        // if there's at least one cell and the total matches the full total, the grid is full
        if (total != 0 && fullTotal == total) {
            result = true;
        }

        return new System.Collections.Generic.KeyValuePair<int, bool>(fullTotal, result);
    }

	public static System.Collections.Generic.KeyValuePair<int, bool> CheckFullGrid(IGrid<TileCell, FlatHexPoint> grid) {
		if (grid == null) {
			return new System.Collections.Generic.KeyValuePair<int, bool>(0, false);
		}

		int total = 0;
		int fullTotal = 0;

		bool result = false;

		foreach (var point in grid) {
			// not all hexes have to be full?
			if (isHexHeart(grid, point))
				continue;

			var hex = (GameCell)grid[point];

			if (hex != null) {
				total++;
                
				if (hex.Full) {
					fullTotal++;
				}
			}
		} // for each cell

		// if there's at least one cell and the total matches the full total, the grid is full
		if (total != 0 && fullTotal == total) {
			result = true;
		}

		return new System.Collections.Generic.KeyValuePair<int, bool>(fullTotal, result);
	}

    //Returns a list of the full hex cells
    public static System.Collections.Generic.List<GameCell> GetFullHex(IGrid<TileCell, FlatHexPoint> grid) {
        System.Collections.Generic.List<GameCell> returnValue = new System.Collections.Generic.List<GameCell>();

        if (grid == null) {
            return returnValue;
        }

        foreach (var point in grid) {
            // not all hexes have to be full?
            if (isHexHeart(grid, point))
                continue;

            var hex = (GameCell)grid[point];

            if (hex != null && hex.Full && hex.gameObject.activeSelf) {
                returnValue.Add(hex);
            }
        }  // for each cell

        return returnValue;
    }

    //Returns a list of the inactive hex cells
    public static System.Collections.Generic.List<GameCell> GetInactiveHex(IGrid<TileCell, FlatHexPoint> grid) {
        System.Collections.Generic.List<GameCell> returnValue = new System.Collections.Generic.List<GameCell>();

        if (grid == null) {
            return returnValue;
        }

        foreach (var point in grid) {
            // not all hexes have to be full?
            if (isHexHeart(grid, point))
                continue;

            var hex = (GameCell)grid[point];

            if (hex != null && !hex.gameObject.activeSelf) {
                returnValue.Add(hex);
            }
        } // for each cell

        return returnValue;
    }

    //Returns a list of points for all active hex cells
    public static System.Collections.Generic.List<FlatHexPoint> GetActiveHexPoints(IGrid<TileCell, FlatHexPoint> grid) {
        System.Collections.Generic.List<FlatHexPoint> returnValue = new System.Collections.Generic.List<FlatHexPoint>();

        if (grid == null) {
            return returnValue;
        }

        foreach (var point in grid) {
            // not all hexes have to be full?
            if (isHexHeart(grid, point))
                continue;

            var hex = (GameCell)grid[point];

            if (hex != null && hex.gameObject.activeSelf) {
                returnValue.Add(point);
            }
        } // for each cell

        return returnValue;
    }

    /// <summary>
    /// Counts non-null, non-heart cells whose colour is not a destroy colour; fillColors is
    /// ignored.
    /// </summary>
    public static int getNumHex(IGrid<TileCell, FlatHexPoint> grid, System.Collections.Generic.List<Color> fillColors, System.Collections.Generic.List<Color> destroyColors) {
        if (grid == null) {
            return 0;
        }

        int total = 0;

        foreach (var point in grid) {
            // not all hexes have to be full?
            if (isHexHeart(grid, point))
                continue;

            var hex = (GameCell)grid[point];

            if (hex == null || destroyColors.Contains(hex.Color)) {
                continue;
            }

            total++;
        } // for each cell

        return total;
    }

    public static int getNumHex(IGrid<TileCell, FlatHexPoint> grid) {
		if (grid == null) {
			return 0;
		}

		int total = 0;

		foreach (var point in grid) {
			// not all hexes have to be full?
			if (isHexHeart(grid, point))
				continue;

			var hex = (GameCell)grid[point];

			if (hex == null) {
				continue;
			}
            
            total++;
		} // for each cell

		return total;
	}

    /// <summary>
    /// An empty grid means no non-heart cell; a null grid returns false, not true.
    /// </summary>
    public static bool CheckEmptyGrid(IGrid<TileCell, FlatHexPoint> grid) {
        if (grid == null) {
            return false;
        }

        foreach (var point in grid) {
            // not all hexes have to be full?
            if (isHexHeart(grid, point))
                continue;

            var hex = (GameCell)grid[point];

            if (hex != null) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Heart cells are included here, unlike in the other checks. A null grid still broadcasts 0 of
    /// 0.
    /// </summary>
    public static void CheckGridEnergy(IGrid<TileCell, FlatHexPoint> grid) {
        int total = 0;
        int totalMax = 0;
        if (grid != null) {
            foreach (var point in grid) {
                var hex = (GameCell)grid[point];

                if (hex != null) {
                    total += hex.Health;
                    totalMax += hex.MaxHealth;
                }
            }
        }
        Messenger.Broadcast(GameEvents.SetEnergy, total, totalMax);
    }
    #endregion

    #region Hex Swap Functions
    public static void SwapHexPoints(IGrid<TileCell, FlatHexPoint> grid, FlatHexPoint initialHexPoint, FlatHexPoint endHexPoint) {
        var hex1 = (GameCell)grid[initialHexPoint];
        var hex2 = (GameCell)grid[endHexPoint];

        // The grid entries are swapped even when a cell is not swappable; only the animation and
        // the HexSwap event depend on the flag.
        grid[initialHexPoint] = hex2;
        grid[endHexPoint] = hex1;

        if (hex1.swappable && hex2.swappable) {
            SwapHexPoints(hex1, hex2);
        }
    }

    public static void SwapHexPoints(GameCell initialClickedHex, GameCell endClickedHex) {

        initialClickedHex.showSwapAnimation();
        endClickedHex.showSwapAnimation();

        SwapObjects(initialClickedHex.transform, endClickedHex.transform);

        initialClickedHex.HighlightOn = false;
        endClickedHex.HighlightOn = false;

        // Listeners receive the cells after their tweens have started, not after the tweens
        // finish.
        Messenger.Broadcast<GameCell, GameCell>(GameEvents.HexSwap, initialClickedHex, endClickedHex);
    }

    private static float hexSwapTime = 0.25f;
    public static void SwapObjects(Transform obj1, Transform obj2) {
        Vector3 tempDest = obj1.position;

        // With time paused, a 0.25-second tween would never advance, so the move is given zero
        // duration instead.
        if (Time.timeScale != 0) {
            DOTween.Sequence().Append(obj1.DOMove(obj2.position, hexSwapTime));
            obj2.DOMove(tempDest, hexSwapTime);
        } else {
            DOTween.Sequence().Append(obj1.DOMove(obj2.position, 0));
            obj2.DOMove(tempDest, 0);
        }
    }

    #endregion

    #region Other Grid Utility Function
    public static void removeFromGrid(IGrid<TileCell, FlatHexPoint> grid, GameCell hex) {
        foreach (var point in grid) {
            var hex2 = (GameCell)grid[point];

            // Every grid point holding this cell is cleared, not just the first one found.
            if (hex2 != null && hex2.Equals(hex)) {
                Destroy(hex2.gameObject);
                grid[point] = null;
            }
        }
    }

    public static bool isHexHeart(IGrid<TileCell, FlatHexPoint> grid, FlatHexPoint point) {
        var hex = (GameCell)grid[point];
        return isHexHeart(hex);
    }

    /// <summary>
    /// Only an active object tagged as the heart counts, so a disabled heart takes part in the
    /// checks like any other cell.
    /// </summary>
    public static bool isHexHeart(GameCell hex) {
        return hex != null &&
               hex.gameObject != null &&
               hex.gameObject.activeSelf &&
               hex.gameObject.tag == "HexHeart";
    }

    #endregion

    #region Monobehaviour Methods
    // Use this for initialization
    private void Start() {

		Random.InitState((int)System.DateTime.Now.Ticks);

        Messenger.AddListener(GameEvents.DisableClicks, disableClicks);
        Messenger.AddListener(GameEvents.EnableClicks, enableClicks);
        Messenger.AddListener<GameCell>(GameEvents.HexClick, checkHexClick);

        Messenger.AddListener<GameCell>(GameEvents.HexDeath, checkSwapLine);
        Messenger.AddListener<GameCell>(GameEvents.HexDisable, clearHexSelection);
        Messenger.AddListener(GameEvents.ClearSelection, clearHexSelection);

        initLine();
    }


    private void Update () {
        // Lines do not work on mobile!
        if (!Application.isMobilePlatform) {
            // A new coroutine starts every frame; because it has no wait before its work, the
            // drawing runs at once.
            StartCoroutine(updateLine());

            // allow mouse to cancel selection with right click
            if (Input.GetMouseButtonDown(1) && initialClickedHex) {
                clearHexSelection(initialClickedHex);
            }
        }
    }
    #endregion

    #region Line Methods
    /// <summary>
    /// Initializes both the swap and splash lines
    /// </summary>
    private void initLine() {
        // Each point list is sized to lineSegments + 1, though drawing later replaces it with two
        // points.
        _swapLine = new VectorLine("swapLine",
                            new System.Collections.Generic.List<Vector3>(lineSegments + 1),
                            swapLineTexture,
                            lineWidth,
                            LineType.Continuous,
                            Joins.Weld
                            );
        _swapLine.textureScale = textureScale;

       _splashLine = new VectorLine("splashLine",
                            new System.Collections.Generic.List<Vector3>(lineSegments + 1),
                            splashLineTexture,
                            lineWidth,
                            LineType.Continuous,
                            Joins.Weld
                            );
        _splashLine.textureScale = textureScale;
    }

    /// <summary>
    /// Draws the first swap line from the initialClickedHex to the mouse position
    /// </summary>
    private void drawLine () {
        // do not draw if the previously clicked hex has been disabled
        if(!initialClickedHex.Dead) { 
            _mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            var hexPos = initialClickedHex.transform.position;

            _swapLine.points3 = new System.Collections.Generic.List<Vector3>() { hexPos, _mousePos };
            _swapLine.active = true;

            // A negative offset that wraps into the range -1 to 0 makes the texture scroll toward
            // the start hex over time.
            _swapLine.textureOffset = Time.time * -1.2f % 1;
            _swapLine.Draw3D();
        }
    }

    /// <summary>
    /// Draws the swap line between two hexes, e.g. for splash ability
    /// </summary>
    /// <param name="hex1">Start hex</param>
    /// <param name="hex2">End hex</param>
    public void drawLine (GameCell hex1, GameCell hex2) {
        var pos1 = hex1.gameObject.transform.position;
        var pos2 = hex2.gameObject.transform.position;

        _splashLine.points3 = new System.Collections.Generic.List<Vector3>() { pos1, pos2 };
        _splashLine.active = true;

        _splashLine.textureOffset = Time.time * -1.2f % 1;
        _splashLine.Draw3D();
    }

    public void removeSplashLine() {
        _splashLine.active = false;
    }

    /// <summary>
    /// Removes and reset the first swap line
    /// </summary>
    public void removeLine() {
        _swapLine.active = false;
    }

    /// <summary>
    /// Remove the previous hex click and remove the swap line, stops swapping state
    /// </summary>
    public void clearHexSelection() {
        _swap = false;
        if (initialClickedHex != null) {
            initialClickedHex.HighlightOn = false;
            initialClickedHex.Touched = false;

            initialClickedHex = null;
        }

        removeLine();
    }

    /// <summary>
    /// Clears the selection only if the specified hexes was selected
    /// </summary>
    public void clearHexSelection (GameCell hex) {
        // Matches by reference, so a hex that is not the selected one leaves the selection
        // untouched.
        if (hex == initialClickedHex) {
            _swap = false;
            initialClickedHex.HighlightOn = false;
            initialClickedHex.Touched = false;

            initialClickedHex = null;

            removeLine();
        }
    }

    /// <summary>
    /// If we are in the middle of swapping, keeps the line updated
    /// </summary>
    private System.Collections.IEnumerator updateLine() {
        if (_swap && initialClickedHex != null) {
            var hexPos = initialClickedHex.transform.position;

            _mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // Only x and y are compared. With lineMinDistance 1, a cursor 0.8 units away leaves
            // the last drawn line as it was.
            if(((Vector2)_mousePos - (Vector2)hexPos).magnitude > lineMinDistance) {
                drawLine();
            }
        }

        yield return null;
    }
    #endregion

    /// <summary>
    /// Clears the hex selection if the hex is selected and will die
    /// </summary>
    /// <param name="deadHex">hex that will die</param>
    private void checkSwapLine (GameCell deadHex) {
        // Unlike clearHexSelection, this leaves the highlight and touch state on the dying cell.
        if (_swap && initialClickedHex == deadHex) {
            initialClickedHex = null;
            _swap = false;
            removeLine();
        }
    }

    private void checkHexClick (GameCell clickedHex) {
        if (!_clicksDisabled) {
            // the second hex has been selected
            if (_swap) {
                endClickedHex = clickedHex;
                // A dead second cell cancels the swap, and the first cell keeps its highlight.
                if (!endClickedHex.Dead) {
                    initialClickedHex.HighlightOn = false;
                    initialClickedHex.Touched = false;

                    endClickedHex.Touched = false;
                    endClickedHex.HighlightOn = false;

                    // No line is ever drawn on mobile, so there is nothing to remove.
                    if (!Application.isMobilePlatform) {
                        removeLine();
                    }
                    SwapHexPoints(initialClickedHex, endClickedHex);
                }
                _swap = false;
            } else {
                // select the first hex
                initialClickedHex = clickedHex;
                if (!initialClickedHex.Dead) {
                    initialClickedHex.HighlightOn = true;
                    initialClickedHex.Touched = true;
                    _swap = true;
                    if (!Application.isMobilePlatform) {
                        drawLine();
                    }
                }
            }
        }
    }

    private void OnDoubleClick(FlatHexPoint hexPoint) {

    }

    private void disableClicks () {
        _clicksDisabled = true;
    }

    private void enableClicks () {
        _clicksDisabled = false;
    }

}// class
