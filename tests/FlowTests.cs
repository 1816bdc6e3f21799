/*
 * Plays scenes frame by frame through the SceneTest helpers (Load, Step, Find, All, Program) and
 * checks game rules by driving cells, spawners and Messenger events directly. Console output is
 * captured per test, so sounds and logged exceptions can be counted as text. Scene tests subscribe
 * to Messenger events after loading, then step frames and assert on collected event arguments,
 * object activity and profile state. A few tests call pure helpers (Spring, FlatHexMap,
 * FirstOrderIntercept, ResetTransformation) with hand-worked numbers and load no scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Gamelogic.Grids;
using MadLevelManager;
using Tordara.Grids;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlowTests : SceneTest, IDisposable
{
    /// <summary>
    /// Holds the writer that was current before the constructor redirected output, so Dispose can
    /// put it back.
    /// </summary>
    private readonly TextWriter _console = Console.Out;
    private readonly StringWriter _log = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts with an empty log and a
    /// cleared skill list.
    /// </summary>
    public FlowTests()
    {
        Console.SetOut(_log); // sounds and logged exceptions are printed
        MadLevelProfile.SetProfileString("ownedSkills", ""); // no passive skills on the board
    }

    public void Dispose()
    {
        Console.SetOut(_console);
    }

    /// <summary>
    /// Regex.Escape makes the text match literally, so punctuation such as the colon in "Sound: X"
    /// is not read as a pattern; the count covers the whole log since construction.
    /// </summary>
    private int Logged(string text)
    {
        return Regex.Matches(_log.ToString(), Regex.Escape(text)).Count;
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        // The tolerance is on the length of the difference vector, but the failure message prints
        // only x and y.
        Assert.True((expected - actual).magnitude < 1e-3f, string.Format("expected ({0}, {1}), got ({2}, {3})", expected.x, expected.y, actual.x, actual.y));
    }

    private static IGrid<TileCell, FlatHexPoint> LevelGrid()
    {
        return Find<HexGridBehaviour>("HexGridBuilder").Grid;
    }

    private static int Enemies()
    {
        return Engine.SceneObjects.Count(o => o.tag == "Enemy");
    }

    [Fact]
    public void FullBoardWinsOnce()
    {
        // Clearing completion first means the final assertion proves this run marked the level
        // completed.
        MadLevelProfile.SetCompleted(Scenes.FirstLevel, false);
        Load(Scenes.FirstLevel);
        Step(35);
        var rewards = new List<int[]>();
        Messenger.AddListener<int, int>(GameEvents.SetReward, (total, full) => rewards.Add(new[] { total, full }));
        Transform star = GameObject.Find("Star(Clone)").transform;
        var cells = All<GameCell>().Where(c => c.tag == "Hex").ToList();
        // Every Hex cell except the first is filled, so the board is exactly one cell short.
        cells.Skip(1).ToList().ForEach(c => c.healFull());
        Step(1);
        Assert.Empty(rewards); // one cell short of full
        cells[0].healFull();
        Step(1);
        Vector3 stoppedAt = star.position;
        int enemies = Enemies();
        // Sixty more frames after the win must leave the star where it stopped, spawn no enemies,
        // play the victory theme once and report a single reward of {60, 60}.
        Step(60);
        Assert.Equal(stoppedAt, star.position);
        Assert.Equal(enemies, Enemies());
        Assert.Equal(1, Logged("Sound: VictoryTheme"));
        Assert.Equal(new[] { 60, 60 }, Assert.Single(rewards));
        Assert.True(MadLevelProfile.IsCompleted(Scenes.FirstLevel));
    }

    [Fact]
    public void EmptyBoardLosesAndPauseStopsTime()
    {
        Load(Scenes.FirstLevel);
        Step(1);
        int defeats = 0;
        Messenger.AddListener(GameEvents.Defeat, () => defeats++);
        foreach (GameCell cell in All<GameCell>().Where(c => c.tag == "Hex"))
            cell.takeDamage(cell.Health);
        Step(1);
        Assert.Equal(1, defeats);
        // Only the heart survives when every Hex cell is damaged down to zero.
        Assert.Equal("HexHeart", Assert.Single(All<GameCell>()).tag);

        Messenger.Broadcast(GameEvents.Pause);
        Assert.Equal(0, Time.timeScale);
        Messenger.Broadcast(GameEvents.Unpause);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void FullBattleCellIsDisabledAndBringsBackAnOpponentCell()
    {
        Load(Scenes.Battle);
        Step(1);
        var player = Find<BattleModeGridBehaviour>("PlayerGrid");
        var opponent = Find<BattleModeGridBehaviour>("OpponentGrid");
        var theirs = (GameCell)opponent.Grid[new FlatHexPoint(1, 0)];
        // One point of healing fills this opponent cell, which is then expected to be switched
        // off.
        theirs.healDamage(1);
        Step(1);
        Assert.False(theirs.gameObject.activeSelf);

        var mine = (GameCell)player.Grid[FlatHexPoint.Zero];
        mine.healDamage(1);
        // Filling the player's cell switches it off and brings back the opponent cell switched off
        // above, at its minimum health and not full.
        Step(1);
        Assert.False(mine.gameObject.activeSelf);
        Assert.True(theirs.gameObject.activeSelf);
        Assert.Equal(theirs.minHealth, theirs.Health);
        Assert.False(theirs.Full);
    }

    [Fact]
    public void AISwapsTwoOpponentCells()
    {
        Load(Scenes.Battle);
        var grid = Find<AIGridBehaviour>("OpponentGrid").Grid;
        var playerGrid = Find<BattleModeGridBehaviour>("PlayerGrid").Grid;
        // Contents, positions and the player grid are snapshotted before any frame runs, so every
        // change seen after Step(25) comes from play.
        var before = grid.ToDictionary(p => p, p => grid[p]);
        var places = grid.ToDictionary(p => p, p => grid[p].transform.position);
        var playerBefore = playerGrid.ToDictionary(p => p, p => playerGrid[p]);
        Step(25);
        var swapped = grid.Where(p => grid[p] != before[p]).ToList();
        Assert.Equal(2, swapped.Count);
        // Exactly two points differ, and each holds the cell the other held before, so it is a
        // swap and not two separate moves.
        Assert.Same(before[swapped[0]], grid[swapped[1]]);
        Assert.Same(before[swapped[1]], grid[swapped[0]]);
        // The swapped cell must also have moved to the world position its new point had at the
        // start.
        Near(places[swapped[0]], grid[swapped[0]].transform.position);
        Assert.All(playerGrid, p => Assert.Same(playerBefore[p], playerGrid[p]));
    }

    [Fact]
    public void TurretShootsAtTheNearestEnemysIntercept()
    {
        Load(Scenes.FirstLevel);
        Find<HexGridGenerator>("HexGridBuilder").spawnTurretHex();
        var spawner = Find<Spawner>("StarSpawner");
        Step(35);
        TurretCell turret = All<TurretCell>().Single();
        // Scaling the turret's own position by 1.8 places the star further out on the same ray.
        spawner.spawnEnemy(turret.transform.position * 1.8f); // heads straight at the turret
        Movement near = All<Movement>().Last();
        spawner.spawnEnemy(new Vector3(-7.56f, -11, 0));
        Vector3 seenAt, seenVelocity;
        GameObject shot;
        // Position and velocity are read before each step because the stars move after the turret
        // within a frame; the time bound ends the loop if no shot ever appears.
        do
        {
            seenAt = near.transform.position; // the stars move after the turret in a frame
            seenVelocity = near.Velocity;
            Step(1);
            shot = GameObject.Find("TurretShot(Clone)");
        } while (shot == null && Time.time < 3);
        Assert.NotNull(shot);
        Assert.Equal(turret.Color, shot.GetComponent<SpriteRenderer>().color); // the shot, not the prefab, takes the colour
        // The prefab keeps a different colour, which shows the colour was set on the spawned shot.
        Assert.NotEqual(turret.Color, turret.turretProjectile.GetComponent<SpriteRenderer>().color);
        Vector3 aim = shot.GetComponent<Movement>().TargetPosition;
        Assert.True(Vector3.Distance(aim, seenAt) > 1);
        // the shot and the star reach the aim point at the same time, speeds in units per second
        float shotSpeed = (shot.GetComponent<Movement>().Speed + GameSpeed.speed) / Time.deltaTime;
        // Time for the star to reach the aim point equals time for the shot to reach it from the
        // turret, to three decimal places.
        Assert.Equal(Vector3.Distance(aim, seenAt) / seenVelocity.magnitude, Vector3.Distance(aim, turret.transform.position) / shotSpeed, 3);
        Near(turret.transform.position, shot.transform.position);
        Step(1);
        // a jump of at most 0.2 comes within 0.1 of any aim point, where the shot is removed
        Assert.InRange(Vector3.Distance(turret.transform.position, shot.transform.position), 0.1f, 0.2f);
        // Up to 100 frames are allowed for the shot to arrive and be destroyed.
        for (int i = 0; i < 100 && shot != null; i++)
            Step(1);
        Assert.True(shot == null);

        // a star that leaves the range is shot at no more
        spawner.spawnEnemy(turret.transform.position * 1.8f);
        GameObject star = Engine.SceneObjects.Last(o => o.tag == "Enemy");
        // Every other enemy, shot and spawner is destroyed, so the only possible target is this
        // star.
        foreach (var o in Engine.SceneObjects.Where(o => o != star && (o.tag == "Enemy" || o.name == "TurretShot(Clone)" || o.GetComponent<Spawner>() != null)).ToList())
            UnityEngine.Object.Destroy(o);
        Step(2); // the turret finds the star, the others are gone
        star.GetComponent<Movement>().stopMovement();
        // The star is stopped and then moved to four times the turret's position, well out of
        // range, and 100 frames must pass with no new shot.
        star.transform.position = turret.transform.position * 4;
        Step(100);
        Assert.Null(GameObject.Find("TurretShot(Clone)"));
    }

    [Fact]
    public void BombFuseFillsThenExplodesAfterItsTimer()
    {
        Load(Scenes.FirstLevel);
        Find<HexGridGenerator>("HexGridBuilder").spawnBombHex();
        Step(1);
        BombCell bomb = All<BombCell>().Single();
        var explosions = new List<Vector3>();
        Messenger.AddListener<Vector3>(GameEvents.ExplodeHex, p => explosions.Add(p));
        Text fuse = Find<Text>("FuseText");
        // Two points of healing show "2" on the fuse after one frame.
        bomb.healDamage(1);
        bomb.healDamage(1);
        Step(1);
        Assert.Equal("2", fuse.text);
        for (int i = 0; i < 3; i++)
            bomb.healDamage(1);
        // Five points show "5"; 85 frames later the bomb still has not exploded, and 10 more
        // frames must bring exactly one explosion.
        Step(85);
        Assert.Equal("5", fuse.text);
        Assert.Empty(explosions);
        int health = bomb.Health;
        Step(10);
        Assert.Equal(bomb.transform.position, Assert.Single(explosions));
        // The explosion also costs the bomb itself 3 health and empties the fuse to "0".
        Assert.Equal(health - 3, bomb.Health);
        Assert.Equal("0", fuse.text);
        Near(bomb.transform.position, GameObject.Find("Explosion(Clone)").transform.position);
    }

    [Fact]
    public void ShieldCellTakesNoDamage()
    {
        Load(Scenes.FirstLevel);
        Find<HexGridGenerator>("HexGridBuilder").spawnShieldHex();
        Step(1);
        ShieldCell shield = All<ShieldCell>().Single();
        shield.healFull();
        // Damage to a full shield leaves it at maximum health and still full.
        shield.takeDamage(5);
        Assert.Equal(shield.MaxHealth, shield.Health);
        Assert.True(shield.Full);
    }

    [Fact]
    public void HealthAtZeroRaisesDefeat()
    {
        MadLevelProfile.SetCompleted(Scenes.FirstLevel, false);
        Load(Scenes.FirstLevel);
        int defeats = 0;
        Messenger.AddListener(GameEvents.Defeat, () => defeats++);
        var health = Find<Health>("Health");
        // Damage reaches the Health component only through the "takeDamage" message, which is
        // broadcast with an amount.
        Messenger.Broadcast("takeDamage", 60);
        Step(1);
        Assert.Equal(40, health.health);
        Assert.Equal(0, defeats);
        // The remaining 40 takes health to zero and raises exactly one defeat.
        Messenger.Broadcast("takeDamage", 40);
        Step(1);
        Assert.Equal(1, defeats);
        // Filling every cell after a defeat must neither play the victory theme nor mark the level
        // completed.
        All<GameCell>().ForEach(c => c.healFull());
        Step(1);
        Assert.Equal(0, Logged("Sound: VictoryTheme")); // the lost level stays lost
        Assert.False(MadLevelProfile.IsCompleted(Scenes.FirstLevel));
    }

    [Fact]
    public void TitleStartsTheTutorialFirstThenWorldSelect()
    {
        // With first play set, the start button should lead to the tutorial level, FirstLevel.
        MadLevelProfile.SetProfileBoolean("firstplay", true);
        Load(Scenes.Title);
        Program.Press("StartButton", 1);
        Assert.Equal(1, Logged("Sound: ButtonPress"));
        // The scene changes only after the button sound ends, so after ten frames the title is
        // still current.
        Step(10); // the button sound is 0.3 s long
        Assert.Equal(Scenes.Title, MadLevel.currentLevelName);
        Step(10);
        Assert.Equal(Scenes.FirstLevel, MadLevel.currentLevelName);
        Assert.NotNull(GameObject.Find("HexGridBuilder"));

        // A second press in the same test reaches world select, so the first run is expected to
        // have cleared the first-play route; the scene objects list must also be empty there.
        Load(Scenes.Title);
        Program.Press("StartButton", 1);
        Step(20);
        Assert.Equal(Scenes.WorldSelect, MadLevel.currentLevelName);
        Assert.Empty(Engine.SceneObjects);
    }

    [Fact]
    public void TutorialCursorMovesThenRemovesTheHand()
    {
        // With the level already completed the note is missing, but the hand still appears.
        MadLevelProfile.SetCompleted(Scenes.FirstLevel, true);
        Load(Scenes.FirstLevel);
        Assert.Null(GameObject.Find("TutorialNote"));
        Transform hand = GameObject.Find("TutorialHand").transform;
        // The first click moves the hand to a new local position; the second removes it.
        Program.Click(-28, -16, 0);
        Assert.Equal(new Vector3(16, 8, 0), hand.localPosition);
        Program.Click(-28, -16, 0);
        Assert.Null(GameObject.Find("TutorialHand"));
    }

    [Fact]
    public void SoundsPlayAndReportTheirLength()
    {
        Load(Scenes.FirstLevel);
        var sounds = Find<SoundEffectsController>("SoundEffectsController");
        sounds.playVictoryTheme();
        Assert.Equal(1, Logged("Sound: VictoryTheme at volume 1"));
        Assert.Equal(2f, sounds.getCurrentSoundEffectLength());
        sounds.playButtonPressEffect();
        Assert.Equal(1, Logged("Sound: ButtonPress at volume 1"));
        Assert.Equal(0.3f, sounds.getCurrentSoundEffectLength());
    }

    [Fact]
    public void FrameLockSetsThirtyFramesWithoutVSync()
    {
        // Setting vSync to 1 beforehand means the assertion of 0 proves the load turned it off.
        QualitySettings.vSyncCount = 1;
        Load(Scenes.FirstLevel);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.vSyncCount);
    }

    [Fact]
    public void RainbowStarCyclesThroughFourColours()
    {
        Load(Scenes.FirstLevel);
        Find<Spawner>("StarSpawner").spawnEnemy(new Vector3(0, 22, 0));
        GameObject star = GameObject.Find("Star(Clone)");
        star.GetComponent<SpecialAbility>().Rainbow = true;
        var renderer = star.GetComponent<SpriteRenderer>();
        var seen = new List<Color>();
        // Consecutive equal colours are collapsed, so seen records each change; after 14 frames it
        // must run through the first four colours and return to the first.
        for (int i = 0; i < 14; i++)
        {
            Step(1);
            if (seen.Count == 0 || seen.Last() != renderer.color)
                seen.Add(renderer.color);
        }
        var colors = GameUtils.Colors;
        Assert.Equal(new[] { colors[0], colors[1], colors[2], colors[3], colors[0] }, seen);
    }

    [Fact]
    public void SpringPullsWhenStretchedOnly()
    {
        var end1 = new PointMass(Vector3.zero, 1);
        var end2 = new PointMass(new Vector3(10, 0, 0), 0.5f);
        // Ends of mass 1 and 0.5, ten units apart; the first Update sets velocities of 1 and -0.5
        // along x.
        var spring = new Spring(end1, end2, 2, 0);
        spring.Update();
        Near(new Vector3(1, 0, 0), end1.Velocity);
        Near(new Vector3(-0.5f, 0, 0), end2.Velocity);

        end2.Position = new Vector3(5, 0, 0);
        // After moving end2 to five units away, a second Update leaves both velocities as they
        // were.
        spring.Update();
        Near(new Vector3(1, 0, 0), end1.Velocity);
        Near(new Vector3(-0.5f, 0, 0), end2.Velocity);
    }

    [Fact]
    public void GridChecksOnTheLevelBoard()
    {
        Load(Scenes.FirstLevel);
        Step(1);
        var grid = LevelGrid();
        var cells = All<GameCell>().Where(c => c.tag == "Hex").ToList();
        // The fresh board counts 60 cells, and none are full, so CheckFullGrid returns a count of
        // 0 and false.
        Assert.Equal(60, HexGridController.getNumHex(grid));
        Assert.Equal(60, HexGridController.getNumHex(grid, new List<Color>(), new List<Color>()));
        Assert.Equal(new KeyValuePair<int, bool>(0, false), HexGridController.CheckFullGrid(grid));
        var energy = new List<int>();
        Messenger.AddListener<int, int>(GameEvents.SetEnergy, (total, max) => energy.AddRange(new[] { total, max }));
        // CheckGridEnergy answers through a SetEnergy broadcast, not a return value; the listener
        // records (total, max).
        HexGridController.CheckGridEnergy(grid);
        Assert.Equal(new[] { 61 * 6, 61 * 9 }, energy);

        cells.ForEach(c => c.healFull());
        // One cell is switched off after filling all of them; the board still counts as full, with
        // 60 full cells.
        cells[0].gameObject.SetActive(false);
        Assert.Equal(new KeyValuePair<int, bool>(60, true), HexGridController.CheckFullGrid(grid));
        Assert.Equal(new KeyValuePair<int, bool>(60, true), HexGridController.CheckFullGrid(grid, GameUtils.Colors.ToList(), new List<Color>()));
        // The full, inactive and active-point lists keep board order: cells after the first, the
        // first alone, and the points of cells after the first.
        Assert.Equal(cells.Skip(1), HexGridController.GetFullHex(grid));
        Assert.Equal(cells.Take(1), HexGridController.GetInactiveHex(grid));
        Assert.Equal(cells.Skip(1).Select(c => grid.First(p => grid[p] == c)), HexGridController.GetActiveHexPoints(grid));

        Assert.False(HexGridController.CheckEmptyGrid(grid));
        // Removing every Hex cell leaves the grid empty by CheckEmptyGrid's test.
        cells.ForEach(c => HexGridController.removeFromGrid(grid, c));
        Assert.True(HexGridController.CheckEmptyGrid(grid));
    }

    [Fact]
    public void FlatHexMapWorldToGridInvertsGridToWorld()
    {
        // Flat hexes of 252 by 218 units; every offset below lies inside the hex around a cell's
        // centre.
        var map = new FlatHexMap(new Vector2(252, 218));
        var inside = new[] { new Vector2(0, 0), new Vector2(80, 0), new Vector2(-80, 0), new Vector2(0, 90),
            new Vector2(0, -90), new Vector2(40, 60), new Vector2(-40, -60), new Vector2(40, -60), new Vector2(-40, 60) };
        // Each point in a 9 by 9 block, plus each offset from its centre, must map back to the
        // same point.
        for (int x = -4; x <= 4; x++)
            for (int y = -4; y <= 4; y++)
            {
                var point = new FlatHexPoint(x, y);
                foreach (Vector3 offset in inside)
                    Assert.Equal(point, map.RawWorldToGrid(map.GridToWorld(point) + offset));
            }
    }

    [Fact]
    public void ResetTransformationZeroesWorldPositionAndLocalRotationAndScale()
    {
        var parent = new GameObject("Parent").transform;
        parent.position = new Vector3(5, 5, 0);
        parent.localScale = new Vector3(2, 2, 1);
        var child = new GameObject("Child").transform;
        child.SetParent(parent);
        child.localPosition = new Vector3(1, 2, 0);
        child.Rotate(0, 0, 30);
        child.localScale = new Vector3(3, 3, 3);
        // The parent is at (5, 5) with scale 2, so a world position of zero needs a local position
        // of (0 - 5) / 2 = -2.5 on each axis; rotation and scale are reset locally.
        child.ResetTransformation();
        Near(Vector3.zero, child.position);
        Near(new Vector3(-2.5f, -2.5f, 0), child.localPosition);
        Assert.Equal(0, child.localEulerAngles.z);
        Assert.Equal(Vector3.one, child.localScale);
    }

    [Fact]
    public void GridChecksSkipAnActiveHeartOnlyAndHandleNoGrid()
    {
        Load(Scenes.FirstLevel);
        Step(1);
        var grid = LevelGrid();
        // Cell "(0, 0)" is taken here as the heart.
        GameCell heart = Cell("(0, 0)");
        All<GameCell>().Where(c => c.tag == "Hex").ToList().ForEach(c => c.healFull());
        // With the heart active and every Hex full the board is full; switching the heart off
        // makes getNumHex count 61 and the board no longer full.
        Assert.Equal(new KeyValuePair<int, bool>(60, true), HexGridController.CheckFullGrid(grid));
        heart.gameObject.SetActive(false);
        Assert.Equal(61, HexGridController.getNumHex(grid));
        Assert.Equal(new KeyValuePair<int, bool>(60, false), HexGridController.CheckFullGrid(grid));
        Assert.Equal(new[] { heart }, HexGridController.GetInactiveHex(grid));

        // With a null grid every check gives a neutral answer: zero counts, empty lists, false,
        // and an energy broadcast of (0, 0).
        var none = new KeyValuePair<int, bool>(0, false);
        Assert.Equal(none, HexGridController.CheckFullGrid(null));
        Assert.Equal(none, HexGridController.CheckFullGrid(null, new List<Color>(), new List<Color>()));
        Assert.Empty(HexGridController.GetFullHex(null));
        Assert.Empty(HexGridController.GetInactiveHex(null));
        Assert.Empty(HexGridController.GetActiveHexPoints(null));
        Assert.Equal(0, HexGridController.getNumHex(null));
        Assert.Equal(0, HexGridController.getNumHex(null, new List<Color>(), new List<Color>()));
        Assert.False(HexGridController.CheckEmptyGrid(null));
        var energy = new List<int>();
        Messenger.AddListener<int, int>(GameEvents.SetEnergy, (total, max) => energy.AddRange(new[] { total, max }));
        HexGridController.CheckGridEnergy(null);
        Assert.Equal(new[] { 0, 0 }, energy);
    }

    [Fact]
    public void GridChecksCountFillColoursAndExcludeDestroyColours()
    {
        Load(Scenes.FirstLevel);
        Step(1);
        var grid = LevelGrid();
        var cells = All<GameCell>().Where(c => c.tag == "Hex").ToList();
        cells.ForEach(c => c.healFull());
        Color red = GameUtils.Colors[0], green = GameUtils.Colors[1];
        int reds = cells.Count(c => c.Color == red), greens = cells.Count(c => c.Color == green);
        // With red as the fill colour and green as the destroy colour, only red cells count as
        // full and the board is not full.
        Assert.Equal(new KeyValuePair<int, bool>(reds, false),
            HexGridController.CheckFullGrid(grid, new List<Color> { red }, new List<Color> { green }));
        // getNumHex leaves out the green cells.
        Assert.Equal(60 - greens, HexGridController.getNumHex(grid, new List<Color> { red }, new List<Color> { green }));
    }

    [Fact]
    public void InterceptHandlesEachKindOfTarget()
    {
        var p = new Vector3(10, 0, 0);
        // A still target is hit where it stands.
        Near(p, TurretCell.FirstOrderIntercept(Vector3.zero, Vector3.zero, 5, p, Vector3.zero));
        // The target closes at 5 per second from 10 away, and the shot at 5, so they meet after 1
        // s at (5, 0).
        Near(new Vector3(5, 0, 0), TurretCell.FirstOrderIntercept(Vector3.zero, Vector3.zero, 5, p, new Vector3(-5, 0, 0)));
        // Solving 100 + 9t² = 25t² gives t = 2.5, so the aim point is (10, 7.5).
        Near(new Vector3(10, 7.5f, 0), TurretCell.FirstOrderIntercept(Vector3.zero, Vector3.zero, 5, p, new Vector3(0, 3, 0)));
        // 10 - 10t = 5t gives t = 2/3, so the aim point is x = 10/3.
        Near(new Vector3(10 / 3f, 0, 0), TurretCell.FirstOrderIntercept(Vector3.zero, Vector3.zero, 5, p, new Vector3(-10, 0, 0)));
        // A shot of speed 1 cannot catch a target moving at 10, and the target's current position
        // is returned.
        Near(p, TurretCell.FirstOrderIntercept(Vector3.zero, Vector3.zero, 1, p, new Vector3(0, 10, 0)));
    }

    [Fact]
    public void FullBattleCellIsDisabledWhenTheEnemyGridHasNoInactiveCell()
    {
        Load(Scenes.Battle);
        Step(1);
        // No opponent cell has been switched off in this test, so there is none to bring back.
        var mine = (GameCell)Find<BattleModeGridBehaviour>("PlayerGrid").Grid[FlatHexPoint.Zero];
        mine.healDamage(1);
        Step(1);
        // Filling the cell must not log an out-of-range exception, must still reset it to minimum
        // health and switch it off, and must leave all 19 opponent points active.
        Assert.Equal(0, Logged("ArgumentOutOfRangeException"));
        Assert.False(mine.gameObject.activeSelf);
        Assert.Equal(mine.minHealth, mine.Health);
        Assert.Equal(19, HexGridController.GetActiveHexPoints(Find<BattleModeGridBehaviour>("OpponentGrid").Grid).Count);
    }
}
