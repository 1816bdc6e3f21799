/*
 * Runs one side of a two-grid battle. On each frame and on each HexFull event, it drains every
 * full cell on its own grid to its minHealth and hides it. It then re-enables the same number of
 * randomly chosen inactive cells on enemyGrid, broadcasting HexDisable for each and clearing it.
 * Messenger events keep running counts of swaps, overfills and score events. enemyGrid must be
 * assigned before the first Update runs.
 */
using Gamelogic.Grids;
using System.Collections.Generic;
using UnityEngine;

namespace Tordara.Grids
{
    public class BattleModeGridBehaviour : GridBehaviour<FlatHexPoint>
    {
        public bool hexClickable = true;
        public BattleModeGridBehaviour enemyGrid;

        private int _numHex;
        private int _numFullHex;
        private bool _rewardSet = false;
        private int _numSwaps = 0;
        private int _numOverfill = 0;
        private int _numFills = 0;
        private float _fillPercent;

        private static System.Random megaRan;
        


        // Use this for initialization
        void Start()
        {
            megaRan = new System.Random();
            _numHex = HexGridController.getNumHex(Grid);

            Messenger.AddListener(GameEvents.HexFull, checkFullHexes);
            Messenger.AddListener<GameCell, GameCell>(GameEvents.HexSwap, (hex1, hex2) => {
                _numSwaps++;
            });

            Messenger.AddListener<GameCell>(GameEvents.HexOverfill, (hex1) => {
                _numOverfill++;
            });

            Messenger.AddListener<int>(GameEvents.ScorePoints, (points) => {
                _numFills++;
            });

            // With hexClickable off, every non-null cell gets interactable false, so
            // GameCell.OnMouseDown and OnMouseOver ignore the mouse on this grid.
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
            checkFullHexes();
        }

        public override void InitGrid() { }

        public void checkFullHexes() {
            List<GameCell> fullHexes = HexGridController.GetFullHex(Grid);
            _numFullHex = fullHexes.Count;
            // Fraction of cells that are full, e.g. 3 full out of 12 gives 0.25.
            _fillPercent = _numFullHex / (float)_numHex;

            for (int i = 0; i < fullHexes.Count; i++)
            {
                // takeDamage removes one point per unit only while Health is above minHealth, so
                // Health − minHealth lands the cell exactly at minHealth. Example: Health 9,
                // minHealth 5 gives damage 4 and leaves 5. A Protected cell keeps its health but
                // is still hidden.
                fullHexes[i].takeDamage(fullHexes[i].Health - fullHexes[i].minHealth);
                fullHexes[i].gameObject.SetActive(false);
            }
            List<GameCell> inactive = HexGridController.GetInactiveHex(enemyGrid.Grid);
            // One enemy cell is reactivated per full cell, and each pick is removed from the list
            // so none repeats, until the list runs out.
            for (int i = 0; i < _numFullHex && inactive.Count > 0; i++)
            {
                int index = megaRan.Next(inactive.Count);
                GameCell randomHex = inactive[index];
                Messenger.Broadcast<GameCell>(GameEvents.HexDisable, randomHex);
                randomHex.clear();
                randomHex.gameObject.SetActive(true);
                inactive.Remove(randomHex);
            }
            
        }
    }
}
