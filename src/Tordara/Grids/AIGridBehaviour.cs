/*
 * Plays a grid without a player. Each time the AISpeed countdown falls below zero, it picks two
 * different active points at random and swaps them through HexGridController, then restarts the
 * countdown. With fewer than two active points no swap happens and the countdown stays negative,
 * so the check repeats every frame.
 */
using Gamelogic.Grids;
using System.Collections.Generic;
using UnityEngine;

namespace Tordara.Grids
{
    public class AIGridBehaviour : GridBehaviour<FlatHexPoint>
    {
        public float AISpeed = 0.5f;

        private static System.Random megaRan;
        private List<FlatHexPoint> _points;
        private float _timeTillSwap;


        private void Start()
        {
            megaRan = new System.Random();
            _timeTillSwap = AISpeed;
        }

        void Update()
        {
            if (_timeTillSwap < 0) {
                _points = HexGridController.GetActiveHexPoints(Grid);
                if (_points.Count >= 2)
                {
                    int targetIndex = megaRan.Next(_points.Count);
                    int swap = megaRan.Next(_points.Count);
                    // Rerolls until the second index differs from the first; the Count >= 2 check
                    // above ensures this loop can end.
                    while (targetIndex == swap)
                    {
                        swap = megaRan.Next(_points.Count);
                    }

                    HexGridController.SwapHexPoints(Grid, _points[targetIndex], _points[swap]);

                    _timeTillSwap = AISpeed;
                }
            }
            _timeTillSwap -= Time.deltaTime;
        }

        public override void InitGrid()
        {

        }

    }

}
