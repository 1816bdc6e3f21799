/*
 * A GameCell that counts fills as a fuse. Each healDamage call made before the fuse is lit adds
 * one to the counter. When the counter equals fillCapacity, the fuse lights, the Animator starts,
 * and fuseTimer seconds later the cell takes 3 damage, resets the counter, spawns explosionEffect
 * and broadcasts ExplodeHex with its position. A UI Text created on the canvas follows the cell on
 * screen and shows the counter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tordara.Grids
{
    public class BombCell : GameCell
    {

        public int fillCapacity = 5;
        public float fuseTimer = 3f;

        public Font _fuseTextFont;
        public GameObject explosionEffect;

        private Text _fuseText;
        private int _currentFuse;
        private Camera gameCamera;
        private float _timeTillExplode;
        private bool _fuseTriggered;

        // Use this for initialization
        void Start()
        {
            gameCamera = GameObject.Find("GameCamera").GetComponent<Camera>();
            // Tints the scene object named OverlayBomb with this cell's Color at 0.8 alpha.
            GameObject.Find("OverlayBomb").GetComponent<SpriteRenderer>().color = new Color(Color.r, Color.g, Color.b, 0.8f);
            spawnFuseText();
        }

        // Update is called once per frame
        void Update()
        {
            // The three checks run in this order within a frame. Lighting sets the timer, the
            // countdown runs while it is non-negative, and the first frame it drops below zero
            // triggers explode. Example: fuseTimer 3 at 60 fps counts down for about 180 frames.
            if (fillCapacity == _currentFuse && !_fuseTriggered)
            {
                triggerFuse();
            }
            if (fillCapacity == _currentFuse && _fuseTriggered && _timeTillExplode >= 0)
            {
                _timeTillExplode -= Time.deltaTime;
            }
            if (fillCapacity == _currentFuse && _fuseTriggered && _timeTillExplode < 0)
            {
                explode();
            }


            updateFuseText();
            updateSprite();
        }

        void spawnFuseText()
        {
            GameObject newText = new GameObject("FuseText");
            RectTransform canvas = GameObject.Find("UICanvas").GetComponent<RectTransform>();
            _fuseText = newText.AddComponent<Text>();
            _fuseText.transform.SetParent(canvas);

            Vector2 screenPos = gameCamera.WorldToScreenPoint(transform.position);
            _fuseText.transform.position = screenPos;
            _fuseText.text = "" + _currentFuse;
            _fuseText.font = _fuseTextFont;

        }
        void updateFuseText()
        {
            Vector2 screenPos = gameCamera.WorldToScreenPoint(transform.position);

            // Recomputed every frame from the cell's current screen point and offset by +40 on x
            // and −42.5 on y, so the label follows the cell as it moves.
            _fuseText.transform.position = new Vector2(screenPos.x + 40f, screenPos.y - 42.5f);
            _fuseText.text = "" + _currentFuse;
        }

        /// <summary>
        /// Unlike the base version, this skips the overfill check, the fill animation, updateSprite
        /// and ScorePoints, and broadcasts AddCombo instead. Update refreshes the sprite every
        /// frame. Health still rises by at most heal and never past _maxHealth.
        /// </summary>
        public override void healDamage(int heal)
        {
            if (!_fuseTriggered)
            {
                _currentFuse++;
            }

            for (int i = 1; i <= heal; i++)
            {
                if (Health < _maxHealth)
                { 
                    Health += 1;
                }
            }

            if (Health == _maxHealth)
            {
                Full = true;
            }

            Messenger.Broadcast(GameEvents.AddCombo);
        }

        private void triggerFuse()
        {
            _fuseTriggered = true;
            _timeTillExplode = fuseTimer;
            GetComponent<Animator>().enabled = true;
            
        }

        private void explode()
        {
            // Goes through the base takeDamage, so a Protected bomb keeps its health and others
            // stop at minHealth; the fuse resets either way.
            takeDamage(3);
            _currentFuse = 0;
            _fuseTriggered = false;
            GetComponent<Animator>().enabled = false;
            Instantiate(explosionEffect, transform.position, Quaternion.identity);
            Messenger.Broadcast<Vector3>(GameEvents.ExplodeHex, transform.position);

        }
        void OnGUI()
        {

        }

        void OnDestroy()
        {

            // The label is parented to the canvas, not to this cell, so it has to be destroyed
            // here or it would stay on screen.
            if (_fuseText != null)
            {
                Destroy(_fuseText.gameObject);
                _fuseText = null;
            }
        }
    }
}
