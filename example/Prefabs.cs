// The prefabs that the Unity project would hold as assets, made once and kept across scene loads
// (the skill template keeps the first scene's skills, as the game does). Each carries the
// components the scripts look up on it.
using Tordara.Grids;
using UnityEngine;
using UnityEngine.UI;

public class Prefabs
{
    /// <summary>
    /// Filled only by MakeCells; the turret, shield and bomb fields hold TurretCell, ShieldCell and
    /// BombCell components under the GameCell type, so code that needs their own fields casts them
    /// back, as MakeCells does.
    /// </summary>
    public class CellSet
    {
        public GameCell cell, heart, turret, shield, bomb;
    }

    private static Prefabs _get;
    /// <summary>
    /// The first read of Get runs the constructor, which builds every prefab below at once; later
    /// reads return that same instance, so both cell sets, the stars and the skills are shared, not
    /// rebuilt per scene.
    /// </summary>
    public static Prefabs Get { get { return _get ?? (_get = new Prefabs()); } }

    public readonly CellSet levelCell, battleCell;
    public readonly GameObject star, arcStar, derpStar, gravityStar, skillButton, upgradeButton;
    public readonly Skill[] skills;

    /// <summary>
    /// Field initialisers run before the constructor body, so this single effect already exists
    /// when the four star prefabs are handed it as their collisionEffect.
    /// </summary>
    private readonly GameObject _collisionEffect = Effect("CollisionEffect");

    private Prefabs()
    {
        // Level cells can be damaged down to 0 and die; battle cells keep GameCell's floor of 5 and
        // start one point short of full, so a battle moves quickly.
        levelCell = MakeCells(0, 6);
        battleCell = MakeCells(5, 8);

        star = MakeStar("Star");
        star.AddComponent<EnemyMovement>().speed = 0.1f;
        star.AddComponent<EnemyBehaviour>().collisionEffect = _collisionEffect;
        star.AddComponent<SpecialAbility>();
        arcStar = MakeStar("ArcStar");
        arcStar.AddComponent<ArcMovement>().speed = 0.1f;
        arcStar.AddComponent<EnemyBehaviour>().collisionEffect = _collisionEffect;
        derpStar = MakeStar("DerpStar");
        derpStar.AddComponent<EnemyMovement>().speed = 0.1f;
        derpStar.AddComponent<EnemyDerpBehaviour>().collisionEffect = _collisionEffect;
        gravityStar = MakeStar("GravityStar");
        gravityStar.AddComponent<EnemyMovement>().speed = 0.1f;
        var gravity = gravityStar.AddComponent<EnemyGravityBehaviour>();
        gravity.collisionEffect = _collisionEffect;
        // The gravity well is a prefab of its own with a SphereCollider, matching the
        // SphereCollider that MakeStar gives every star, so wells and stars meet in the engine's
        // 3D trigger pass.
        gravity.gravityWell = Engine.Prefab("GravityWell");
        gravity.gravityWell.AddComponent<SphereCollider>();
        var well = gravity.gravityWell.AddComponent<GravityWell>();
        well.effect = Effect("GravityEffect");
        well.pullRadius = 6;

        skillButton = Engine.Prefab("SkillButton");
        skillButton.AddComponent<Button>();
        Child(skillButton, "DurationText").AddComponent<Text>();
        upgradeButton = Engine.Prefab("UpgradeButton");
        upgradeButton.AddComponent<Button>();
        Child(upgradeButton, "Label").AddComponent<Text>();

        // One template per skill class; the ID is the index, as Skill's level formulas expect.
        var barrier = Effect("StarBarrier");
        barrier.AddComponent<CircleCollider2D>().radius = 12; // reaches stars before they reach the board
        // The barrier is built ahead of the table so its collider radius can be set; its skill
        // component is then fetched back with GetComponent for the entry below.
        barrier.AddComponent<StarBarrierSkill>();
        var splash = Effect("HexSplash").AddComponent<HexSplashPassiveSkill>();
        splash.splashRadius = 2; // reaches the neighbours' colliders, 2.18 units away
        var hugo = Effect("Hugo");
        hugo.tag = "Hugo";
        hugo.AddComponent<CircleCollider2D>().radius = 1;
        hugo.AddComponent<EnemyMovement>();
        hugo.AddComponent<HugoPassiveSkill>();
        // Passive skills get a cooldown and duration of 0; index 2, for example, is Time Stop with
        // cooldown 5 and duration 3.
        skills = new[] {
            MakeSkill(0, "Star Sweeper", 4, 1, false, Effect("StarSweeper").AddComponent<StarSweeperSkill>()),
            MakeSkill(1, "Star Barrier", 6, 3, false, barrier.GetComponent<StarBarrierSkill>()),
            MakeSkill(2, "Time Stop", 5, 3, false, Effect("TimeStop").AddComponent<TimeStopSkill>()),
            MakeSkill(3, "Hex Splash", 0, 0, true, splash),
            MakeSkill(4, "Shield Swap", 0, 0, true, Effect("ShieldSwap").AddComponent<ShieldSwapPassiveSkill>()),
            MakeSkill(5, "Hugo", 0, 0, true, hugo.GetComponent<HugoPassiveSkill>()),
            MakeSkill(6, "Star Eater", 3, 1, false, Effect("StarEater").AddComponent<StarEaterSkill>())
        };
    }

    /// <summary>
    /// Every effect, star and skill effect starts here: an object outside the scene from
    /// Engine.Prefab, with a SpriteRenderer whose placeholder sprite takes the object's name.
    /// </summary>
    private static GameObject Effect(string name)
    {
        var effect = Engine.Prefab(name);
        effect.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        return effect;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    private CellSet MakeCells(int minHealth, int initialHealth)
    {
        // Each call makes fresh prefabs, so the level and battle sets share no objects even though
        // their names and tags are the same.
        var cells = new CellSet();
        // The heart alone is tagged HexHeart; the other four kinds all carry the Hex tag.
        cells.cell = MakeCell<GameCell>("Hex", "Hex", minHealth, initialHealth);
        cells.heart = MakeCell<GameCell>("HexHeart", "HexHeart", minHealth, initialHealth);
        cells.turret = MakeCell<TurretCell>("TurretHex", "Hex", minHealth, initialHealth);
        // cells.turret holds the TurretCell made just above, so this cast, and the BombCell one
        // below, always succeed.
        var turret = (TurretCell)cells.turret;
        turret.range = 10;
        turret.turretProjectile = Effect("TurretShot");
        turret.turretProjectile.AddComponent<EnemyMovement>().speed = 0.1f;
        turret.turretProjectile.AddComponent<EnemyBehaviour>(); // no collider: removed at its target
        cells.shield = MakeCell<ShieldCell>("ShieldHex", "Hex", minHealth, initialHealth);
        cells.bomb = MakeCell<BombCell>("BombHex", "Hex", minHealth, initialHealth);
        Child(cells.bomb.gameObject, "OverlayBomb").AddComponent<SpriteRenderer>();
        var bomb = (BombCell)cells.bomb;
        bomb.explosionEffect = Effect("Explosion");
        bomb._fuseTextFont = new Font { name = "FuseFont" };
        return cells;
    }

    private T MakeCell<T>(string name, string tag, int minHealth, int initialHealth) where T : GameCell
    {
        var go = Engine.Prefab(name);
        go.tag = tag;
        go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        // Radius 100 times the builder's scale of 0.01 from Scenes.MakeBuilder gives 1 world unit
        // once the cell sits under the builder, since Engine.WorldRadius multiplies by the larger
        // scale axis.
        go.AddComponent<CircleCollider2D>().radius = 100; // in the builder's pixel units
        go.AddComponent<Animator>();
        var cell = go.AddComponent<T>();
        cell.minHealth = minHealth;
        cell.initialHealth = initialHealth;
        // Each cell prefab gets its own four effect prefabs, so two sets of five cells make ten of
        // each.
        cell.shieldEffect = Effect("ShieldEffect");
        cell.selectionEffect = Effect("SelectionEffect");
        cell.attackEffect = Effect("AttackEffect");
        cell.attackEffect.AddComponent<CollisionAction>();
        cell.lockEffect = Effect("LockEffect");
        return cell;
    }

    private GameObject MakeStar(string name)
    {
        var go = Effect(name);
        go.tag = "Enemy";
        // The star sits on the SpawnerEnemy layer, which a layer-masked query such as
        // Physics2D.OverlapAreaAll must include to find it.
        go.layer = LayerMask.NameToLayer("SpawnerEnemy");
        go.AddComponent<CircleCollider2D>().radius = 0.5f;
        // A 2D and a 3D collider of the same 0.5 radius, so the star takes part in both trigger
        // passes and can be picked by the mouse through either.
        go.AddComponent<SphereCollider>().radius = 0.5f;
        go.AddComponent<CollisionAction>();
        return go;
    }

    private static Skill MakeSkill(int id, string name, float cooldown, float duration, bool passive, Component effect)
    {
        var skill = new Skill();
        skill.ID = id;
        skill.name = name;
        skill.cooldown = cooldown;
        skill.duration = duration;
        skill.passive = passive;
        // The icon is a separate prefab named after the skill plus " Icon", e.g. "Time Stop Icon";
        // effectInstance keeps the object holding the skill component, not the component itself.
        skill.icon = Engine.Prefab(name + " Icon");
        skill.icon.AddComponent<Image>();
        skill.effectInstance = effect.gameObject;
        return skill;
    }
}
