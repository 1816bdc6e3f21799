/*
 * Base hex cell for the grids. It holds health and state flags, maps health to a sprite frame,
 * keeps shield, selection and attack effect objects, and turns mouse input into Messenger events.
 * Every property setter calls __UpdatePresentation, which also creates or removes the selection
 * effect as the highlight changes. takeDamage and healDamage move Health one point at a time
 * between minHealth and _maxHealth, broadcast HexOverfill, ScorePoints, HexDeath or Defeat, and
 * end with updateSprite; subclasses override them. Update keeps the shield and selection effects
 * at the cell's position.
 */
using Gamelogic;
using Gamelogic.Grids;
using UnityEngine;

namespace Tordara.Grids
{
    public class GameCell : SpriteCell
    {

        /// <summary>
        /// Size the Dimensions override reports for this cell.
        /// </summary>
        public Vector2 cellDimensions = new Vector2(252, 218);
        public static int WARN_HEALTH = 5;
        /// <summary>
        /// Floor for takeDamage: health only drops while above this value. The Health &lt;= 0
        /// branch there is reached only when minHealth is 0 or below, or Health was already 0 or
        /// below.
        /// </summary>
        public int minHealth = 5;
        public bool swappable = true;
        public bool interactable = true;
        /// <summary>
        /// Start raises Health to this value when it is higher, and never lowers Health.
        /// </summary>
        public int initialHealth = 5 + 1;

        public GameObject shieldEffect;
        public GameObject selectionEffect;
        public GameObject attackEffect;
        public GameObject lockEffect;

        /// <summary>
        /// Written directly as the field default, so no presentation refresh happens until a setter
        /// runs.
        /// </summary>
        private int _health = 5 + 1;
        protected bool _dead = false;
        private bool _full = false;
        private bool _empty = false;
        private bool _touched = false;
        private bool _protected = false;

        /// <summary>
        /// Ceiling for healing; 9 maps to the last sprite frame, Full3 + 1 in updateSprite.
        /// </summary>
        protected int _maxHealth = 9;
        private Sprite originalSprite;

        private GameObject _shieldEffectInstance;
        private GameObject _selectionEffectInstance;
        private GameObject _attackEffectInstance;

        private string _hexType;

        private Animator anim;
        private int healAnimHash = Animator.StringToHash("Healed");
        private int dmgAnimHash = Animator.StringToHash("Damaged");
        private int swapAnimHash = Animator.StringToHash("Swapped");

        // Use this for initialization
        void Start()
        {
            anim = GetComponent<Animator>();

            if (initialHealth > Health) {
                Health = initialHealth;
            }

            updateSprite();
        }

        public override Vector2 Dimensions
        {
            get
            {
                return cellDimensions;
            }
        }
        public string HexType
        {
            get
            {
                return _hexType;
            }
            set
            {
                _hexType = value;
            }
        }
        public int Health {
            get { return _health; }
            set {
                _health = value;
				__UpdatePresentation(true);
            }
        }
        public int MaxHealth {
            get { return _maxHealth; }
            set
            {
                _maxHealth = value;
				__UpdatePresentation(true);
            }
        }
        public bool Full 
        {
            get { return _full; }
            set {
                _full = value;
				__UpdatePresentation(true);
            }
        }
        public bool Empty {
            get { return _empty; }
            set {
                _empty = value;
				__UpdatePresentation(true);
            }
        }
        public bool Touched
        {
            get { return _touched; }
            set
            {
                _touched = value;
				__UpdatePresentation(true);
            }
        }
        public bool Protected
        {
            get { return _protected; }
            set
            {
                _protected = value;
				__UpdatePresentation(true);
            }
        }
        public bool Dead
        {
            get { return _dead; }
            set
            {
                _dead = value;
				__UpdatePresentation(true);
            }
        }

        public void showDamageAnimation()
        {
            if (anim != null)
                anim.SetTrigger(dmgAnimHash);
        }

        public void showFillAnimation()
        {
            if (anim != null)
                anim.SetTrigger(healAnimHash);
        }

        public void showSwapAnimation()
        {
            if (anim != null)
                anim.SetTrigger(swapAnimHash);
        }

        /// <summary>
        /// While Protected, only updateSprite runs. Otherwise Full is cleared and Health drops one
        /// per point of damage without going below minHealth, and the damage animation plays even
        /// if no point was lost. Example: Health 8, minHealth 5 and damage 5 leave Health at 5.
        /// </summary>
        public virtual void takeDamage(int damage){
            if (!_protected)
            {
                Full = false;
                for (int i = 1; i <= damage; i++)
                {
                    if (Health > minHealth)
                    { 
                        Health -= 1;
                    }

                }
                showDamageAnimation();

                if (Health <= 0) {
                    // A cell tagged HexHeart ends the game with Defeat instead of dying. Other
                    // cells write _dead directly, bypassing the Dead setter and its refresh, then
                    // broadcast HexDeath.
                    if (tag == "HexHeart") {
                        Messenger.Broadcast(GameEvents.Defeat);
                    } else
                    {
                        _dead = true;
                        Messenger.Broadcast<GameCell>(GameEvents.HexDeath, this);
                    }
                }
            }
            updateSprite();

        }

        /// <summary>
        /// checkOverfill runs before healing, so HexOverfill fires only if the cell was already at
        /// _maxHealth. Each point below the cap raises Health and retriggers the fill animation.
        /// Full becomes true on reaching the cap, and ScorePoints 10 is broadcast even when nothing
        /// was healed.
        /// </summary>
        public virtual void healDamage(int heal)
        {
            checkOverfill();

            for (int i = 1; i <= heal; i++)
            {
                if (Health < _maxHealth)
                {
                    Health += 1;
                    showFillAnimation();
                }
            }

            if (Health == _maxHealth)
            {
                Full = true;
            }
            updateSprite();
            Messenger.Broadcast<int>(GameEvents.ScorePoints, 10);
        }

        /// <summary>
        /// Same overfill check first, then jumps straight to _maxHealth and scores 100 rather than
        /// 10.
        /// </summary>
        public virtual void healFull() {
            checkOverfill();
            showFillAnimation();
            Health = _maxHealth;
            Full = true;
            updateSprite();
            Messenger.Broadcast<int>(GameEvents.ScorePoints, 100);
        }

        public void checkOverfill() {
            if (Health == _maxHealth) {
                Messenger.Broadcast<GameCell>(GameEvents.HexOverfill, this);
            }
        }


        public virtual void OnDoubleClick()
        {

        }


        protected enum Hexes {
            Empty = 0,
            Damage1 = 1,
            Damage2 = 2,
            Damage3 = 3,
            Damage4 = 4,
            Damage5 = 5,
            Full1 = 6,
            Full2 = 7,
            Full3 = 8
        }

        public override void __UpdatePresentation(bool forceUpdate)
        {
            // Only the first refresh records the sprite; later calls keep that first value.
            if (!originalSprite)
            {
                originalSprite = this.SpriteRenderer.sprite;
            }

            base.__UpdatePresentation(forceUpdate);
            // Creates the selection effect only when none exists and destroys it when the
            // highlight goes off, so at most one instance is kept.
            if (HighlightOn && _selectionEffectInstance == null)
            {
                _selectionEffectInstance = Instantiate(selectionEffect, transform.position, Quaternion.identity);
            } else if (!HighlightOn && _selectionEffectInstance != null)
            {
                Destroy(_selectionEffectInstance.gameObject);
                _selectionEffectInstance = null;
            }

            if (!swappable) {
                Transform overlayChild = transform.FindChild("Overlay");
                if (overlayChild) {
                }
            }
        }

        /// <summary>
        /// Damage health values map to frames in reverse: Health 1 → frame 5 through Health 5 →
        /// frame 1. Health 6 → 0, 7 → 6, 8 → 7 and 9 → 8. Empty (0), negative values and anything
        /// above 9 fall to frame 0.
        /// </summary>
        public virtual void updateSprite(){
            switch (_health)
            {
                case (int)Hexes.Damage1:
                    FrameIndex = 5;
                    break;
                case (int)Hexes.Damage2:
                    FrameIndex = 4;
                    break;
                case (int)Hexes.Damage3:
                    FrameIndex = 3;
                    break;
                case (int)Hexes.Damage4:
                    FrameIndex = 2;
                    break;
                case (int)Hexes.Damage5:
                    FrameIndex = 1;
                    break;
                case (int)Hexes.Full1:
                    FrameIndex = 0;
                    break;
                case (int)Hexes.Full2:
                    FrameIndex = 6;
                    break;
                case (int)Hexes.Full3:
                    FrameIndex = 7;
                    break;
                case (int)Hexes.Full3 + 1:
                    FrameIndex = 8;
                    break;
                default:
                    FrameIndex = 0;
                    break;
            }
        }

        /// <summary>
        /// Runs every frame from Update. It keeps one shield instance while Protected, destroys it
        /// once protection ends, and moves both effects to the cell's position so they follow a
        /// moving cell.
        /// </summary>
        public virtual void updateShieldEffect() {
            if (_protected && _shieldEffectInstance == null)
            {
                _shieldEffectInstance = GLMonoBehaviour.Instantiate(shieldEffect, transform.position, Quaternion.identity);
            }
            if (!_protected && _shieldEffectInstance != null) {
                Destroy(_shieldEffectInstance.gameObject);
                _shieldEffectInstance = null;
            }

            if (_protected && _shieldEffectInstance != null)
            {
                _shieldEffectInstance.transform.position = transform.position;
            }
            if (_selectionEffectInstance != null) {
                _selectionEffectInstance.transform.position = transform.position;
            }
        }

        public void sendAttack()
        {
            _attackEffectInstance = GLMonoBehaviour.Instantiate(attackEffect, transform.position, Quaternion.identity);
            // attackEffect must carry a CollisionAction component, or this assignment throws.
            _attackEffectInstance.GetComponent<CollisionAction>().actionType = HexType;
        }

        public void resetHex() {
            // Health 6 is Full1, frame 0; the frame changes on the next updateSprite call.
            Health = 6;
        }
        public void clear()
        {
            // Writes the fields directly, skipping the Protected and Touched setters. The shield
            // effect is then removed here rather than waiting for updateShieldEffect.
            _protected = false;
            _touched = false;
            HighlightOn = false;
            if (_shieldEffectInstance != null) {
                Destroy(_shieldEffectInstance.gameObject);
                _shieldEffectInstance = null;
            }
            if (_selectionEffectInstance != null) {
                Destroy(_selectionEffectInstance.gameObject);
                _selectionEffectInstance = null;
            }
        }
        // Update is called once per frame
        void Update()
        {
            updateShieldEffect();
        }
        void OnGUI()
        {

        }


        void OnDestroy()
        {
            clear();
        }

        void OnMouseDown()
        {
            if (swappable && interactable) {
                // Clicks count only when the cell is both swappable and interactable.
                Messenger.Broadcast<GameCell>(GameEvents.HexClick, this);
            }
        }

        void OnMouseOver()
        {
            // Check if we are not in touch screen and swappable
            if (!UnityEngine.Application.isMobilePlatform && swappable && interactable)
            {
                HighlightOn = true;
            }
        }

        void OnMouseExit()
        {
			// A touched cell keeps its highlight after the pointer leaves.
			if (!Touched)
            {
                HighlightOn = false;
            }
        }
    }
}
