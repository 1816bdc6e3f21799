/*
 * Scene tests for the hex board and its enemies: each test loads a scene, drives it frame by frame
 * with Step, simulated input through Program.Click and Program.Move, and Messenger broadcasts,
 * then checks cells, stars, spawners and tiles in the scene. Load, Find, All, Cell and Step come
 * from the SceneTest base class, and the private helpers at the end build on them. LoadWith lets a
 * test change one component between building the scene and running its first frame. Spawn and Hit
 * create a star through a spawner that is already in the scene and aim it, so a test can place
 * enemies exactly where it needs them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gamelogic.Grids;
using Tordara.Grids;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BoardTests : SceneTest
{
    [Fact]
    public void LevelBoardIsAHexagonAroundTheHeartAtTheOrigin()
    {
        Load(Scenes.FirstLevel);
        var generator = Find<HexGridGenerator>("HexGridBuilder");
        // 61 is the cell count of a hexagon with four rings around its centre cell (1 + 6 + 12 +
        // 18 + 24), and the count of GameCells in the scene must match the generator's own
        // GridSize.
        Assert.Equal(61, generator.GridSize);
        Assert.Equal(61, All<GameCell>().Count);
        // Cells are named after their grid coordinate, so "(0, 0)" is the centre cell.
        GameCell heart = Cell("(0, 0)");
        Assert.Equal("HexHeart", heart.tag);
        Assert.Equal(Vector3.zero, heart.transform.position);
        Assert.Equal(GameUtils.CoreColor, heart.Color);
    }

    [Fact]
    public void BoardShapeAndColoursFollowGridTypeAndColorType()
    {
        // Each grid type is paired with the number of cells it must build. LoadWith rebuilds the
        // scene every time, so each setting is tested alone against the scene's other defaults.
        foreach (var (type, size) in new[] { ("Rectangle", 25), ("Triangle", 15), ("power_i", 15), ("leg-o", 7) })
        {
            LoadWith<HexGridGenerator>("HexGridBuilder", g => g.gridType = type);
            Assert.Equal(size, Find<HexGridGenerator>("HexGridBuilder").GridSize);
            var xs = All<GameCell>().Select(c => c.transform.position.x).ToList();
            var ys = All<GameCell>().Select(c => c.transform.position.y).ToList();
            Assert.Equal(size, xs.Count);
            // The midpoint of the extreme positions is checked rather than the mean, so a shape
            // with more cells on one side still passes as long as its outline is centred on the
            // origin to 3 decimals.
            Assert.Equal(0, (xs.Min() + xs.Max()) / 2, 3);
            Assert.Equal(0, (ys.Min() + ys.Max()) / 2, 3);
        }
        LoadWith<HexGridGenerator>("HexGridBuilder", g => g.colorType = "Even");
        // Only the 60 cells tagged Hex are compared, because the heart is tagged HexHeart. In the
        // order All returns them they must have colour indices 1 % 3 to 60 % 3, which is 1, 2, 0,
        // 1, 2, 0 and so on.
        Assert.Equal(Enumerable.Range(1, 60).Select(i => i % 3), HexColours());
        LoadWith<HexGridGenerator>("HexGridBuilder", g => g.colorType = "Plain");
        Assert.All(HexColours(), c => Assert.Equal(0, c));
        LoadWith<HexGridGenerator>("HexGridBuilder", g => g.numColors = 5);
        // A colour that is not in GameUtils.Colors gives index -1 in HexColours, and that counts
        // as one more distinct value here.
        Assert.Equal(5, HexColours().Distinct().Count());
    }

    [Fact]
    public void GeneratorMakesSpecialCellsThatKeepColourNameAndHealth()
    {
        Load(Scenes.FirstLevel);
        var generator = Find<HexGridGenerator>("HexGridBuilder");
        All<GameCell>().ForEach(c => c.takeDamage(3)); // 3: below the health a new cell starts with
        // Colour and position are recorded by cell name, because the spawn calls replace the
        // GameCell objects themselves.
        var before = All<GameCell>().ToDictionary(c => c.name, c => (c.Color, c.transform.position));
        generator.spawnTurretHex();
        generator.spawnShieldHex();
        generator.spawnBombHex();
        generator.spawnShieldHex(new FlatHexPoint(2, 0));
        generator.spawnShieldHex(FlatHexPoint.Zero);
        generator.spawnNormalHex(new FlatHexPoint(1, 0));
        Step(1);
        // The three calls without a point must replace (-4, 1), (-4, 2) and (-4, 3) in that order.
        // A shield asked for at (0, 0) must leave the heart a plain GameCell.
        string[] names = { "(-4, 1)", "(-4, 2)", "(-4, 3)", "(2, 0)", "(0, 0)", "(1, 0)" };
        Type[] types = { typeof(TurretCell), typeof(ShieldCell), typeof(BombCell), typeof(ShieldCell), typeof(GameCell), typeof(GameCell) };
        Assert.Equal(types, names.Select(n => Cell(n).GetType()));
        Assert.All(names, n => Assert.Equal(before[n], (Cell(n).Color, Cell(n).transform.position)));
        Assert.All(names, n => Assert.Equal(3, Cell(n).Health));
        // The count is still 61, so every replaced cell is gone after the frame and none of the
        // new cells is a duplicate.
        Assert.Equal(61, All<GameCell>().Count);
        // Calling spawnNormalHex on the turret cell must turn it back into a plain GameCell that
        // keeps the old colour and health.
        generator.spawnNormalHex(new FlatHexPoint(-4, 1));
        Step(1);
        Assert.Equal(typeof(GameCell), Cell("(-4, 1)").GetType());
        Assert.Equal((before["(-4, 1)"].Color, 3), (Cell("(-4, 1)").Color, Cell("(-4, 1)").Health));
    }

    [Fact]
    public void ClickingTwoCellsSwapsThemAndTheSelectionClears()
    {
        Load(Scenes.FirstLevel);
        var swaps = new List<GameCell>();
        // Each swap adds its two cells to swaps, so the list also shows that exactly one swap
        // happened and in which order its cells came.
        Messenger.AddListener<GameCell, GameCell>(GameEvents.HexSwap, (x, y) => swaps.AddRange(new[] { x, y }));
        GameCell a = Cell("(1, 0)"), b = Cell("(-1, 0)");
        Vector3 pa = a.transform.position, pb = b.transform.position;
        Select(a);
        Assert.True(a.HighlightOn);
        Assert.Single(Engine.SceneObjects, o => o.name == "SelectionEffect(Clone)");
        // The swap line runs from the selected cell to the mouse, which Select left at (30, 19).
        Assert.Equal(new[] { pa, new Vector3(30, 19, 0) }, SwapLine().points3);
        Select(b);
        // Twenty frames give the swap time to move both cells before their positions are compared.
        Step(20);
        Assert.Equal((pb, pa), (a.transform.position, b.transform.position));
        Assert.Equal(new[] { a, b }, swaps);
        Assert.False(a.HighlightOn || b.HighlightOn || SwapLine().active);
        // Four different ways must each end a selection: a click with 1 as the third argument,
        // HexDisable for the selected cell, ClearSelection, and the death of the selected cell.
        // The death comes last because it destroys a, which the next round would select again.
        Action[] clears = {
            () => Program.Click(30, 19, 1),
            () => Messenger.Broadcast(GameEvents.HexDisable, a),
            () => Messenger.Broadcast(GameEvents.ClearSelection),
            () => a.takeDamage(9) // HexDeath
        };
        foreach (var clear in clears)
        {
            Select(a);
            clear();
            Step(1);
            Assert.False(SwapLine().active);
            // In the death case a compares equal to null because the cell has been destroyed.
            Assert.True(a == null || !a.HighlightOn);
            Select(b); // selects again instead of swapping
            Assert.True(b.Touched);
            // Clears b's selection so that the next round starts with nothing selected.
            Messenger.Broadcast(GameEvents.ClearSelection);
        }
        // While clicks are disabled a click must not touch the cell, and EnableClicks must bring
        // clicking back.
        Messenger.Broadcast(GameEvents.DisableClicks);
        Select(b);
        Assert.False(b.Touched);
        Messenger.Broadcast(GameEvents.EnableClicks);
        Select(b);
        Assert.True(b.Touched);
    }

    [Fact]
    public void BattleHexGridSwapsTwoClickedCellsOfThePlayersGrid()
    {
        Load(Scenes.Battle);
        // Both grids have a cell named "(0, 0)", so the player's grid is picked out as the cells
        // left of the origin.
        var player = All<GameCell>().Where(c => c.transform.position.x < 0).ToList();
        GameCell a = player.First(c => c.name == "(0, 0)"), b = player.First(c => c.name == "(1, 0)");
        Vector3 pa = a.transform.position, pb = b.transform.position;
        Select(a);
        Assert.True(a.HighlightOn && a.Touched);
        Select(b);
        Step(20);
        Assert.Equal((pb, pa), (a.transform.position, b.transform.position));
        Assert.False(a.HighlightOn || a.Touched || b.Touched);
    }

    [Fact]
    public void StarsFillCellsOfTheirColourAndDamageTheOthers()
    {
        Load(Scenes.FirstLevel);
        int overfills = 0, points = 0;
        bool defeat = false;
        Messenger.AddListener<GameCell>(GameEvents.HexOverfill, c => overfills++);
        Messenger.AddListener<int>(GameEvents.ScorePoints, p => points += p);
        Messenger.AddListener(GameEvents.Defeat, () => defeat = true);
        GameCell cell = Cell("(1, 0)");
        // Takes the first colour in GameUtils.Colors that differs from the cell's colour, so the
        // star damages the cell instead of filling it.
        Color other = GameUtils.Colors.First(c => c != cell.Color);
        Hit(cell, cell.Color, 1);
        // The frame indices match the table checked in CellHealthFullOverfillAndFrameRules: health
        // 7 shows frame 6, 9 shows frame 8 and 5 shows frame 1.
        Assert.Equal((7, false, 6, 10), (cell.Health, cell.Full, cell.FrameIndex, points));
        Hit(cell, cell.Color, 2);
        Assert.Equal((9, true, 8, 0), (cell.Health, cell.Full, cell.FrameIndex, overfills));
        Hit(cell, cell.Color, 1);
        // A same-coloured hit on a full cell keeps health at 9 and counts one overfill. Over the
        // second and third hits the points rise from 10 to 30.
        Assert.Equal((9, 1, 30), (cell.Health, overfills, points));
        Hit(cell, other, 4);
        Assert.Equal((5, false, 1), (cell.Health, cell.Full, cell.FrameIndex));
        // Five damage on the remaining 5 health destroys the cell, which is why the board then
        // holds 60 cells and cell equals null.
        Hit(cell, other, 5);
        Assert.True(cell == null);
        Assert.Equal(60, All<GameCell>().Count);
        Assert.False(defeat);
        Hit(Cell("(0, 0)"), Color.white, 6); // a star no spawner colours
        Assert.True(defeat);
    }

    [Fact]
    public void SpawnerSpawnsItsWavesInTurnColoursThenRemovesItself()
    {
        Load(Scenes.FirstLevel);
        // The other two spawners are removed so that only plain stars and arc stars appear.
        // Destroy takes effect at the end of the frame, which is before the loop looks at the
        // scene.
        Object.Destroy(GameObject.Find("DerpSpawner"));
        Object.Destroy(GameObject.Find("GravitySpawner"));
        var seen = new HashSet<GameObject>();
        var times = new List<float>();
        var colours = new Dictionary<string, List<int>> { ["Star(Clone)"] = new List<int>(), ["ArcStar(Clone)"] = new List<int>() };
        // The loop stops when StarSpawner has removed itself, or after 1500 frames (50 s at 1/30 s
        // a frame).
        for (int i = 0; i < 1500 && GameObject.Find("StarSpawner") != null; i++)
        {
            Step(1);
            // HashSet.Add returns false for a star that is already recorded, so each star is
            // counted only in the first frame it exists.
            foreach (var star in Engine.SceneObjects.Where(o => colours.ContainsKey(o.name) && seen.Add(o)))
            {
                // Array.IndexOf compares colours exactly with Color.Equals, so a colour that is
                // not in the list gives -1.
                colours[star.name].Add(Array.IndexOf(GameUtils.Colors, star.GetComponent<SpriteRenderer>().color));
                Assert.Equal(Vector3.zero, star.GetComponent<Movement>().TargetPosition);
                if (star.name == "Star(Clone)")
                    times.Add(Time.time);
            }
        }
        // Twelve stars come in waves of three, and the colour changes each wave: plain stars cycle
        // 0, 1, 2, 0 and arc stars 2, 1, 0, 2.
        Assert.Equal(new[] { 0, 0, 0, 1, 1, 1, 2, 2, 2, 0, 0, 0 }, colours["Star(Clone)"]);
        Assert.Equal(new[] { 2, 2, 2, 1, 1, 1, 0, 0, 0, 2, 2, 2 }, colours["ArcStar(Clone)"]);
        Assert.Null(GameObject.Find("ArcSpawner"));
        Assert.Null(GameObject.Find("StarSpawner"));
        Assert.InRange(times[0], 1, 1.05); // frames of 1/30 s (FrameLock)
        Assert.InRange(times[1] - times[0], 1.5, 1.55);
        Assert.InRange(times[3] - times[2], 3, 3.1); // the wave's end takes one more delay
    }

    [Fact]
    public void SpawnThreeEnemiesToCenterSpawnsThreeFarOutside()
    {
        Load(Scenes.FirstLevel);
        Find<Spawner>("StarSpawner").spawnThreeEnemiesToCenter();
        var stars = Engine.SceneObjects.Where(o => o.name == "Star(Clone)").ToList();
        Assert.Equal(3, stars.Count);
        // The larger of |x| and |y| is 1000, so each star starts on the edge of a square 2000
        // units wide around the origin.
        Assert.All(stars, s => Assert.Equal(1000, Mathf.Max(Mathf.Abs(s.transform.position.x), Mathf.Abs(s.transform.position.y))));
        Assert.All(stars, s => Assert.Equal(Vector3.zero, s.GetComponent<Movement>().TargetPosition));
    }

    [Fact]
    public void ArcStarCurvesEightUnitsOffTheLineAndEndsAtItsTarget()
    {
        Load(Scenes.FirstLevel);
        var star = Spawn("ArcSpawner", new Vector3(-20, 40, 0), new Vector3(20, 40, 0));
        float peak = 0, lastX = -20;
        int frames = 0;
        // The star is null once it has been destroyed on reaching its target. lastX is read before
        // each Step, so it holds the last position the star had while it was alive.
        for (; star != null && frames < 1000; frames++)
        {
            lastX = star.transform.position.x;
            // The star flies along y = 40, so peak is the largest distance the arc takes it off
            // that line.
            peak = Mathf.Max(peak, Mathf.Abs(star.transform.position.y - 40));
            Step(1);
        }
        Assert.InRange(peak, 7.9f, 8f);
        Assert.InRange(lastX, 19.7f, 20f);
        Assert.InRange(frames, 186, 190); // t grows by 1/30 s × (speed + GameSpeed.speed) a frame
    }

    [Fact]
    public void DerpStarGoesWhereClickedAfterItIsClicked()
    {
        Load(Scenes.FirstLevel);
        // The target is the star's own position, so the star starts at rest.
        var star = Spawn("DerpSpawner", new Vector3(25, 15, 0), new Vector3(25, 15, 0));
        var movement = star.GetComponent<Movement>();
        Step(2);
        Assert.Equal(0, movement.Speed);
        // A click away from the star, before the star has been clicked, must not give it a target.
        Program.Click(25, 5, 0);
        Assert.Equal(new Vector3(25, 15, 0), movement.TargetPosition);
        // Clicking the star first and then a point sends it to that point at speed 0.1.
        Program.Click(25, 15, 0);
        Program.Click(25, 5, 0);
        Assert.Equal((new Vector3(25, 5, 0), 0.1f), (movement.TargetPosition, movement.Speed));
        Step(200);
        Assert.InRange(Vector3.Distance(star.transform.position, new Vector3(25, 5, 0)), 0, 0.1f);
        Assert.Equal(0, movement.Speed);
    }

    [Fact]
    public void GravityStarLeavesAWellThatPullsEnemiesUntilItsLifetimeEnds()
    {
        Load(Scenes.FirstLevel);
        var gravity = Spawn("GravitySpawner", new Vector3(0, 12, 0), Vector3.zero);
        // Waits up to 100 frames for the gravity star to leave a well.
        for (int i = 0; i < 100 && All<GravityWell>().Count == 0; i++)
            Step(1);
        var well = All<GravityWell>()[0];
        // The plain star starts 4 units right of the well and 2 units above it, heading elsewhere,
        // so the well has to redirect it.
        var star = Spawn("StarSpawner", well.transform.position + new Vector3(4, 2, 0), new Vector3(30, 12, 0));
        Step(2);
        // The effect is saved now so that its destruction can be checked after the well is gone.
        GameObject effect = well.effect;
        Assert.True(gravity == null);
        Assert.Same(well, Assert.Single(All<GravityWell>())); // the stopped star makes no more wells
        Assert.Equal(well.transform.position, star.GetComponent<Movement>().TargetPosition);
        Assert.Equal(0.15f, star.GetComponent<Movement>().Speed, 4); // × 1.5 by the well
        // 300 frames are 10 s of game time at 1/30 s a frame, which must be longer than the well's
        // lifetime.
        Step(300);
        Assert.True(well == null && effect == null);
    }

    [Fact]
    public void DirectionTileTurnsEnemiesItsWay()
    {
        Load(Scenes.FirstLevel);
        var star = Spawn("StarSpawner", new Vector3(20, -3, 0), new Vector3(20, -30, 0));
        var movement = star.GetComponent<Movement>();
        // Steps until the tile changes the star's target, or for at most 100 frames.
        for (int i = 0; i < 100 && movement.TargetPosition.y == -30; i++)
            Step(1);
        Assert.Equal(-5, movement.TargetPosition.x, 3); // 25 units west
        Assert.InRange(movement.TargetPosition.y, -8.5f, -5.5f);
        // The tile's z angle of 270 is the direction the test expects the star to be turned.
        Assert.Equal(270, GameObject.Find("DirectionTile").transform.localEulerAngles.z, 3);
    }

    [Fact]
    public void SpawnerCompletesItsWaveNumbersAndRejectsThreeThatDisagree()
    {
        // spawns, per wave, waves as set (-1 open), then after Start
        int[][] cases = { new[] { 12, 3, 4, 12, 3, 4 }, new[] { -1, 3, 4, 12, 3, 4 }, new[] { 10, -1, 3, 10, 4, 3 }, new[] { 10, 4, -1, 10, 4, 3 } };
        foreach (var c in cases)
        {
            Spawner s = null;
            LoadWith<Spawner>("StarSpawner", sp => { s = sp; (sp.numberOfEnemySpawns, sp.numberOfEnemiesInWave, sp.numberOfWaves) = (c[0], c[1], c[2]); });
            Assert.Equal(c.Skip(3), new[] { s.numberOfEnemySpawns, s.numberOfEnemiesInWave, s.numberOfWaves });
        }
        var log = new StringWriter();
        TextWriter stdout = Console.Out;
        // Console output is captured so that the logged exception can be checked. The finally
        // block puts the old writer back even if loading throws.
        Console.SetOut(log);
        try
        {
            // Setting only the spawn count to 10 must make the spawner reject counts that
            // disagree.
            LoadWith<Spawner>("StarSpawner", sp => sp.numberOfEnemySpawns = 10);
        }
        finally
        {
            Console.SetOut(stdout);
        }
        Assert.Contains("UnityException: Number of Enemy Spawns must be equal", log.ToString());
        Cell("(0, 0)").takeDamage(9); // Defeat: the others stop, this one never listened
        Step(200);
        // Enemy-tagged objects must exist, and all of them must be plain stars, so no other
        // spawner may add enemies after Defeat.
        Assert.Equal(new[] { "Star(Clone)" }, Engine.SceneObjects.Where(o => o.tag == "Enemy").Select(o => o.name).Distinct());
    }

    [Fact]
    public void CellHealthFullOverfillAndFrameRules()
    {
        Load(Scenes.FirstLevel);
        int overfills = 0;
        var points = new List<int>();
        Messenger.AddListener<GameCell>(GameEvents.HexOverfill, c => overfills++);
        Messenger.AddListener<int>(GameEvents.ScorePoints, points.Add);
        GameCell cell = Cell("(1, 0)");
        // With minHealth 4, damage stops at 4 health, so neither takeDamage(5) here nor
        // takeDamage(9) later kills the cell.
        cell.minHealth = 4;
        cell.takeDamage(5);
        Assert.Equal((4, false), (cell.Health, cell.Dead));
        cell.healDamage(3);
        Assert.Equal((7, false), (cell.Health, cell.Full));
        cell.healDamage(5);
        Assert.Equal((9, true, 0), (cell.Health, cell.Full, overfills));
        // A protected cell ignores damage, but a heal on it while it is full still counts as an
        // overfill.
        cell.Protected = true;
        cell.takeDamage(3);
        Assert.Equal((9, true), (cell.Health, cell.Full));
        cell.healDamage(1);
        Assert.Equal((9, 1), (cell.Health, overfills));
        cell.Protected = false;
        cell.takeDamage(9);
        Assert.Equal((4, false), (cell.Health, cell.Full));
        cell.healFull();
        Assert.Equal((9, true, 1), (cell.Health, cell.Full, overfills));
        cell.healFull();
        Assert.Equal(2, overfills);
        // Each healDamage scored 10 points, the heal on the full cell included, and each healFull
        // scored 100, including the one on a full cell.
        Assert.Equal(new[] { 10, 10, 10, 100, 100 }, points);
        // The table is indexed by health. Health 0, 6 and 10 all show frame 0, 1 to 5 count down
        // from frame 5 to frame 1, and 7 to 9 show frames 6 to 8.
        int[] frames = { 0, 5, 4, 3, 2, 1, 0, 6, 7, 8, 0 };
        for (int health = 0; health <= 10; health++)
        {
            cell.Health = health;
            cell.updateSprite();
            Assert.Equal(frames[health], cell.FrameIndex);
        }
    }

    // Builds the level scene, sets a component of it before its Start, then runs the first frame.
    private static void LoadWith<T>(string name, Action<T> set) where T : Component
    {
        Scenes.Start(Scenes.FirstLevel);
        set(Find<T>(name));
        Engine.Step();
    }

    private static List<int> HexColours()
    {
        // The heart is left out by its tag. A colour that is not in GameUtils.Colors gives index
        // -1.
        return All<GameCell>().Where(c => c.tag == "Hex").Select(c => Array.IndexOf(GameUtils.Colors, c.Color)).ToList();
    }

    // Clicks a cell, then moves the mouse off the board.
    private static void Select(GameCell cell)
    {
        Program.Click(cell.transform.position.x, cell.transform.position.y, 0);
        // Moving the mouse to (30, 19) fixes the far end of the swap line that the tests check.
        // The step lets the scene handle the click.
        Program.Move(30, 19);
        Step(1);
    }

    private static Vectrosity.VectorLine SwapLine()
    {
        // Single throws unless exactly one line named swapLine exists.
        return Vectrosity.VectorLine.lines.Single(l => l.name == "swapLine");
    }

    // Spawns a star through a spawner of the scene, then sends it to a target.
    private static GameObject Spawn(string spawner, Vector3 at, Vector3 target)
    {
        Find<Spawner>(spawner).spawnEnemy(at);
        // Takes the star that was just spawned to be the last Movement that All returns.
        Movement star = All<Movement>().Last();
        star.TargetPosition = target;
        var rainbow = star.GetComponent<SpecialAbility>();
        if (rainbow != null)
            rainbow.enabled = false; // a rare rainbow star would change its colour
        return star.gameObject;
    }

    private static void Hit(GameCell cell, Color color, int power)
    {
        // The star is spawned on the cell and aimed at it, so it hits within the one frame after
        // its colour and power are set.
        var star = Spawn("StarSpawner", cell.transform.position, cell.transform.position);
        star.GetComponent<SpriteRenderer>().color = color;
        star.GetComponent<CollisionAction>().actionPower = power;
        Step(1);
    }
}
