// The scenes and prefabs that the Unity project would hold as assets, built in code: the title
// screen, a level and the battle mode. The example starts them and the tests build the same ones.
// Art is missing, so every sprite, texture, font and sound is a blank placeholder with a name.
using Tordara.Grids;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// These are the names Start and the level manager pass to Build; Build compares them exactly,
    /// so any other name, FirstLevel included, gets the level scene.
    /// </summary>
    public const string Title = "Title";
    public const string Battle = "Battle";
    public const string WorldSelect = "World Select";
    public const string FirstLevel = "Moon Training 1";

    /// <summary>
    /// Loads a level the way the game does, through the level manager: its scene is built at the
    /// end of the frame.
    /// </summary>
    public static void Start(string level)
    {
        // The builder must be set before the load, since the engine calls it with the level name
        // at the end of the following Step.
        Engine.SceneBuilder = Build;
        MadLevelManager.MadLevel.LoadLevelByName(level);
        Engine.Step();
    }

    private static void Build(string level)
    {
        System.Console.WriteLine("Loaded " + level);
        if (level == Title)
            BuildTitle();
        else if (level == Battle)
            BuildBattle();
        else if (level != WorldSelect) // the level manager's own screen: nothing of the game's
            BuildLevel();
    }

    private static void BuildTitle()
    {
        MakeCamera();
        // Unlike the other scenes, the title keeps its sound controller and hands it to
        // TitleScreen.
        var sounds = MakeSounds();
        var title = new GameObject("TitleScreen").AddComponent<TitleScreen>();
        title.soundEffectsController = sounds;
        var start = new GameObject("StartButton");
        start.AddComponent<RectTransform>();
        start.AddComponent<Button>().onClick.AddListener(title.startGame);
    }

    private static void BuildLevel()
    {
        MakeCamera();
        // The canvas is a root object with a RectTransform; the UI objects below are parented to
        // it through MakeUI.
        var canvas = MakeUI("UICanvas", null).transform;
        new GameObject("FrameLock").AddComponent<FrameLock>();
        new GameObject("Health").AddComponent<Health>();
        MakeSounds();
        new GameObject("GameController").AddComponent<GameController>();
        // The skill templates come from the shared Prefabs instance, so every level scene gets the
        // same Skill objects.
        new GameObject("SkillController").AddComponent<SkillController>().skills = Prefabs.Get.skills;

        var skillName = MakeUI("SkillName", canvas);
        MakeUI("NameText", skillName.transform).AddComponent<Text>();
        // SkillName serves as the bar's prefab for skill name text, so it is kept inactive in the
        // scene itself.
        skillName.SetActive(false);
        var bar = MakeUI("Skillbar", canvas).AddComponent<SkillBarManager>();
        bar.skillButtonPrefab = Prefabs.Get.skillButton;
        bar.skillNameTextPrefab = skillName;
        bar.skillButtonWidth = 50;
        bar.skillButtonOffset = 60;
        new GameObject("AutoBuySkill").AddComponent<AutoBuySkill>().skillID = 2; // Time Stop
        MakeUI("UpgradeManager", canvas).AddComponent<UpgradeManager>().upgradeButtonPrefab = Prefabs.Get.upgradeButton;

        new GameObject("HexGridController").AddComponent<HexGridController>();
        // Density 5 with a heart cell, using the level cells, which can be damaged down to 0.
        var builder = MakeBuilder("HexGridBuilder", Vector3.zero, 5, true, Prefabs.Get.levelCell);
        builder.AddComponent<HexGridBehaviour>();

        // With orthographic size 20 on a 1280 by 720 screen, about 71 by 40 world units are
        // visible, so the spawners at y = 22 and y = -22 stand just beyond the top and bottom
        // edges and those at x = ±30 just inside the sides; all aim at the builder.
        MakeSpawner("StarSpawner", new Vector3(0, 22, 0), Prefabs.Get.star, Spawner.SpawnType.AlternatingColor, builder);
        MakeSpawner("ArcSpawner", new Vector3(-30, 10, 0), Prefabs.Get.arcStar, Spawner.SpawnType.ReverseAlternatingColor, builder);
        MakeSpawner("DerpSpawner", new Vector3(30, -10, 0), Prefabs.Get.derpStar, Spawner.SpawnType.AlternatingColor, builder);
        MakeSpawner("GravitySpawner", new Vector3(0, -22, 0), Prefabs.Get.gravityStar, Spawner.SpawnType.Random, builder);

        var tile = MakeObject("DirectionTile", new Vector3(20, -7, 0), 1f);
        tile.AddComponent<DirectionChange>().defaultDirection = DirectionChange.Direction.West;

        MakeUI("TutorialHand", canvas).AddComponent<TutorialInstructions>();
        MakeObject("TutorialCursor", new Vector3(-28, -16, 0), 1f).AddComponent<TutorialCursor>();
        new GameObject("TutorialNote").AddComponent<HideIfLevelCompleted>();
    }

    /// <summary>
    /// A battle has two grids of density 3 without hearts, built from the battle cells, side by
    /// side at x = -16 and x = 16.
    /// </summary>
    private static void BuildBattle()
    {
        MakeCamera();
        MakeUI("UICanvas", null);
        new GameObject("FrameLock").AddComponent<FrameLock>();
        MakeSounds();
        new GameObject("HexGrid").AddComponent<HexGrid>(); // the simpler click-to-swap controller

        var player = MakeBuilder("PlayerGrid", new Vector3(-16, 0, 0), 3, false, Prefabs.Get.battleCell)
            .AddComponent<BattleModeGridBehaviour>();
        var opponent = MakeBuilder("OpponentGrid", new Vector3(16, 0, 0), 3, false, Prefabs.Get.battleCell);
        var opponentBattle = opponent.AddComponent<BattleModeGridBehaviour>();
        // The opponent's hexes are not clickable, and AIGridBehaviour is added to the opponent
        // alone.
        opponentBattle.hexClickable = false;
        opponent.AddComponent<AIGridBehaviour>();
        // Each grid refers to the other as its enemy, which can only be set once both exist.
        player.enemyGrid = opponentBattle;
        opponentBattle.enemyGrid = player;

        // Each spawner sits 22 units above its own grid and targets it; the player's spawner needs
        // the GameObject behind the player's component.
        MakeSpawner("PlayerSpawner", new Vector3(-16, 22, 0), Prefabs.Get.star, Spawner.SpawnType.AlternatingColor, player.gameObject);
        MakeSpawner("OpponentSpawner", new Vector3(16, 22, 0), Prefabs.Get.star, Spawner.SpawnType.AlternatingColor, opponent);
    }

    private static void MakeCamera()
    {
        var camera = new GameObject("GameCamera");
        // The MainCamera tag is how Camera.main finds this camera, and both Program.Move and the
        // engine's mouse pass go through Camera.main.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>().orthographicSize = 20;
    }

    private static GameObject MakeUI(string name, Transform parent)
    {
        var ui = new GameObject(name);
        ui.AddComponent<RectTransform>();
        if (parent != null)
            ui.transform.SetParent(parent);
        return ui;
    }

    private static SoundEffectsController MakeSounds()
    {
        var sounds = new GameObject("SoundEffectsController").AddComponent<SoundEffectsController>();
        // Each scene gets its own controller with two placeholder clips, 2 and 0.3 seconds long.
        sounds.victoryTheme = MakeSound("VictoryTheme", 2f);
        sounds.uiButtonPressEffect = MakeSound("ButtonPress", 0.3f);
        return sounds;
    }

    private static AudioSource MakeSound(string name, float length)
    {
        var source = new GameObject(name).AddComponent<AudioSource>();
        source.clip = new AudioClip { name = name, length = length };
        return source;
    }

    private static GameObject MakeObject(string name, Vector3 position, float radius)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        go.AddComponent<CircleCollider2D>().radius = radius;
        return go;
    }

    private static GameObject MakeBuilder(string name, Vector3 position, int density, bool heart, Prefabs.CellSet cells)
    {
        var builder = new GameObject(name);
        builder.transform.position = position;
        builder.transform.localScale = new Vector3(0.01f, 0.01f, 1); // cells are measured in pixels
        var generator = builder.AddComponent<HexGridGenerator>();
        generator.cellPrefab = cells.cell;
        generator.heartPrefab = cells.heart;
        generator.turretPrefab = cells.turret;
        generator.shieldPrefab = cells.shield;
        generator.bombPrefab = cells.bomb;
        generator.mapDensity = density;
        // Three colours, matching the numColors of 3 that MakeSpawner gives every spawner.
        generator.numColors = 3;
        generator.hasHealthHex = heart;
        return builder;
    }

    private static void MakeSpawner(string name, Vector3 position, GameObject enemy, Spawner.SpawnType type, GameObject target)
    {
        var spawner = new GameObject(name).AddComponent<Spawner>();
        spawner.transform.position = position;
        spawner.enemies = new[] { enemy };
        spawner.spawnType = type;
        spawner.target = target;
        spawner.numColors = 3;
        // Every spawner shares these settings; only position, enemy prefab, spawn type and target
        // vary between them.
        spawner.spawnDelay = 1.5f;
        spawner.numberOfEnemiesInWave = 3;
        spawner.numberOfWaves = 4;
    }
}
