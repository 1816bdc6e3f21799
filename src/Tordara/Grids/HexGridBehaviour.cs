/*
 * Watches a player grid. Every frame it asks HexGridController how many cells are full, using the
 * fillColors and destroyColors overload only when both lists are non-empty, stores the fill ratio,
 * and broadcasts HexGridFull whenever the check reports a full grid. A HexDeath event removes that
 * cell and broadcasts HexGridEmpty when CheckEmptyGrid reports true. Victory or Defeat sends
 * SetReward with the total and full counts, at most once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Gamelogic.Grids;

namespace Tordara.Grids
{
    public class HexGridBehaviour : GridBehaviour<FlatHexPoint>
    {
	
        public List<Color> fillColors;
        public List<Color> destroyColors;
        public bool hexClickable = true;

        private int _numHex;
        private int _numFullHex;
        private bool _rewardSet = false;
        private int _numSwaps = 0;
        private int _numOverfill = 0;
        private int _numFills = 0;
        private float _fillPercent;

        // Use this for initialization
        void Start()
        {
            // Both lists must be non-empty for the coloured count; if either is empty, the plain
            // overload is used. checkGrid applies the same rule, so _numHex and _numFullHex are
            // counted the same way.
            if (fillColors.Count > 0 && destroyColors.Count > 0)
            {
                _numHex = HexGridController.getNumHex(Grid, fillColors, destroyColors);
            } else
            {
                _numHex = HexGridController.getNumHex(Grid);
            }

            Messenger.AddListener<GameCell>(GameEvents.HexDeath, removeHex);
			Messenger.AddListener(GameEvents.Victory, setReward);
            Messenger.AddListener(GameEvents.Defeat, setReward);
            Messenger.AddListener(GameEvents.HexFull, checkGrid);
            Messenger.AddListener<GameCell, GameCell>(GameEvents.HexSwap, (hex1, hex2) => {
                _numSwaps++;
            });

            Messenger.AddListener<GameCell>(GameEvents.HexOverfill, (hex1) => {
                _numOverfill++;
            });

            Messenger.AddListener<int>(GameEvents.ScorePoints, (points) => {
                _numFills++;
            });

            if (!hexClickable) {
                foreach (FlatHexPoint iPoint in Grid)
                {
                    GameCell c = (GameCell)Grid[iPoint];
                    if (c != null)
                    {
                        c.interactable = false;
                    }
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
			checkGrid();
        }

        public override void InitGrid() { }

        public void checkGrid() {
			
			KeyValuePair<int, bool> tempResult;
			if (fillColors.Count > 0 && destroyColors.Count > 0)
			{
				tempResult = HexGridController.CheckFullGrid(Grid, fillColors, destroyColors);
			} else
			{
				tempResult = HexGridController.CheckFullGrid(Grid);
			}

			// Key is the full-cell count; Value reports whether the grid counts as full.
			_numFullHex = tempResult.Key;
            _fillPercent = _numFullHex / (float)_numHex;

			// checkGrid runs every Update, so HexGridFull is broadcast again on every frame while
			// the grid stays full.
			if (tempResult.Value)
			{
				Messenger.Broadcast(GameEvents.HexGridFull);
			}
		}

        /// <summary>
        /// Runs on every HexDeath broadcast, including deaths of cells on other grids, since the
        /// event carries no grid.
        /// </summary>
        public void removeHex(GameCell cell) {
            HexGridController.removeFromGrid(Grid, cell);

            if (HexGridController.CheckEmptyGrid(Grid))
            {
                Messenger.Broadcast(GameEvents.HexGridEmpty);
			}
        }

        public void setReward() {
            // The flag makes the reward go out once even if both Victory and Defeat arrive; later
            // calls do nothing.
            if (!_rewardSet)
            {
                Messenger.Broadcast<int, int>(GameEvents.SetReward, _numHex, _numFullHex);
                _rewardSet = true;
            }
        }
    }
}
