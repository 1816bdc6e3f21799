using Tordara.Grids;
using DG.Tweening;
using Gamelogic;
using Gamelogic.Grids;
using UnityEngine;

/// <summary>
/// This class demonstrates simple grid visualization and interaction using Gamekit methods.
/// </summary>
public class HexGrid : GLMonoBehaviour {
	#region Public
	public Material swapLineMaterial;
	public float linePenWidth;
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

	private Vector3[] linePositions;
	private int lineShape;
	private Color lineColor;

	private FlatHexGrid<GameCell> grid;
    private IMap3D<FlatHexPoint> map;
    private GameCell initialClickedHex;
    private GameCell endClickedHex;
	#endregion

    #region Public Variables
    public float lineMinDistance = 1f;

    private float _doubleClickDetectTime = 0.2f;
    #endregion

	#region Monobehaviour Methods
	// Use this for initialization
	public void Start() {

		Random.InitState((int)System.DateTime.Now.Ticks);

        Messenger.AddListener(GameEvents.DisableClicks, disableClicks);
        Messenger.AddListener(GameEvents.EnableClicks, enableClicks);
        Messenger.AddListener<GameCell>(GameEvents.HexClick, checkHexClick);
    }


	public void Update() {
		updateLine();
	}
	#endregion

    #region Methods
    /// <summary>
    /// Always false here, so no cell is ever skipped as a heart in this class.
    /// </summary>
    private bool isHexHeart(FlatHexPoint point) {

        return false;
    }

	private void drawLine() {
		if(!initialClickedHex.Dead) {
            linePositions = new Vector3[] { initialClickedHex.transform.position, _mousePos };
            // The start point is pushed to z = 10 while the mouse point keeps its camera depth.
            linePositions[0].z = 10;
            lineColor = Color.white;
        }
	}

	private void removeLine() {
        lineShape = 0;
        linePositions =new Vector3[0];
	}

	private void updateLine() {
		_mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// The swap branch is empty, so the line is never redrawn while the cursor moves.
		if(_swap) {
		}

	}

    private void checkHexClick (GameCell clickedHex) {
        if (!_clicksDisabled) {
            // the second hex has been selected
            if (_swap) {
                endClickedHex = clickedHex;
                if (endClickedHex.HighlightOn) {
                    endClickedHex.HighlightOn = false;
                }
                if (endClickedHex.Touched) {
                    // Clears a touch left over from the earlier button press on this same cell.
                    endClickedHex.Touched = !endClickedHex.Touched; //Touch is added in ButtonDown, so we just need the other end.
                }
                initialClickedHex.HighlightOn = false;
                initialClickedHex.Touched = false;
                removeLine();
                // A dead second cell cancels the swap.
                if (!endClickedHex.Dead) {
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
                    drawLine();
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

    private void SwapHexPoints(FlatHexPoint initialHexPoint, FlatHexPoint endHexPoint) {
        var hex1 = grid[initialHexPoint];
        var hex2 = grid[endHexPoint];

        var tempDest = hex1.transform.position;

        // The grid entries swap at once, while the transforms only arrive at their new places
        // after 0.25 seconds.
        grid[initialHexPoint] = hex2;
        grid[endHexPoint] = hex1;

        //need to do this step at the end because to update the hexpositions
        DOTween.Sequence().Append(hex1.transform.DOMove(hex2.transform.position, 0.25f));
        hex2.transform.DOMove(tempDest, 0.25f);
    }

    private void SwapHexPoints(GameCell initialClickedHex, GameCell endClickedHex) {

        // Read before any tween starts, so the second cell moves to where the first cell started.
        var tempDest = initialClickedHex.transform.position;

        //need to do this step at the end because to update the hexpositions
        DOTween.Sequence().Append(initialClickedHex.transform.DOMove(endClickedHex.transform.position, 0.25f));
        endClickedHex.transform.DOMove(tempDest, 0.25f);
    }
    #endregion

    #region Check Board
    private bool _gridFull;
    /// <summary>
    /// Stops at the first non-full cell, and once set the flag is never cleared again.
    /// </summary>
    private void CheckFullGrid () {
        if (!_gridFull) {
            foreach (var point in grid) {
                // not all hexes have to be full?
                if (isHexHeart(point))
                    continue;

                if (!grid[point].Full) {
                    return;
                }
            }
            _gridFull = true;
        }
    }

    

    private System.Collections.IEnumerator CheckAllMatches() {
        // list of cells that match eachother
        var fullList = new System.Collections.Generic.List<GameCell>();

        foreach (var point in grid) {

            // skip the heart
            if (isHexHeart(point))
                continue;

            // only do something when we find a full cell
            if (grid[point].Full) {
                // store the type of cell we found
                string check = grid[point].HexType;
                int total = 0; // how many matches we've found

                // The list starts with the centre cell, so a match of three holds that cell and
                // two neighbours.
                fullList.Add(grid[point]);

                // examine all neighbors
                foreach (var neighbor in grid.GetAllNeighbors(point)) {
                    if (grid.Contains(neighbor) && // if we haven't gone off the grid
                        grid[neighbor].Full && // and this cell is full
                        grid[neighbor].HexType == check) { // and the type matches the cell we found

                        fullList.Add(grid[neighbor]);
                        total++;
                    }
                } // check all neighbors

                // if at least 2 neighbors match
                // break apart the list, because the cells could be different fill/destroy colors
                if (total >= 2) {
                    foreach (var cell in fullList) {
                        // start zap animation
                        cell.Full = false;
                        cell.sendAttack();
                        cell.resetHex();
                    }
                }

                // Each full cell starts its own list, so a cell can match again as a neighbour of
                // a later cell.
                fullList.Clear(); // reset list
            }
        }

        yield return null;
    }

    private System.Collections.IEnumerator CheckMatches (FlatHexPoint point) {
        // list of cells that match eachother
        var fullList = new System.Collections.Generic.List<GameCell>();
        
        // skip the heart
        if (isHexHeart(point))
            yield return null;

        // only do something when we find a full cell
        if (grid[point].Full) {
            // store the type of cell we found
            string check = grid[point].HexType;
            int total = 0; // how many matches we've found

            fullList.Add(grid[point]);

            // examine all neighbors
            foreach (var neighbor in grid.GetAllNeighbors(point)) {
                if (grid.Contains(neighbor) && // if we haven't gone off the grid
                    grid[neighbor].Full && // and this cell is full
                    grid[neighbor].HexType == check) { // and the type matches the cell we found

                    fullList.Add(grid[neighbor]);
                    total++;
                }
            } // check all neighbors

            // if at least 2 neighbors match
            // break apart the list, because the cells could be different fill/destroy colors
            if (total >= 2) {
                foreach (var cell in fullList) {
                    // start zap animation
                    cell.Full = false;
                    cell.sendAttack();
                    cell.resetHex();
                }
            }

            fullList.Clear(); // reset list
        }
        yield return null;
    }

    private System.Collections.IEnumerator CheckGrid() {
        // check every cell in the grid for matches
        StartCoroutine(CheckAllMatches());

        yield return null;
    }

    #endregion
} // class
