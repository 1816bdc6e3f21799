/*
 * Exercises the skill system end to end. Each test seeds the player profile with owned skills and
 * skill levels, loads the first level, and drives it with presses, clicks and frame steps. It then
 * checks the controller, the UI and what the level saved back. Profile writes the same JSON shapes
 * that SavedSkills and SavedLevels read, so a test can compare what was given with what was
 * stored. Profile must run before Load, because the level reads the profile while loading. Time
 * Stop (ID 2) is bought automatically on load, so every expected list of owned keys and skill
 * buttons includes it.
 */
using System.Collections.Generic;
using System.Linq;
using MadLevelManager;
using Tordara.Grids;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using Xunit;

public class SkillTests : SceneTest
{
    /// <summary>
    /// Writes the profile the way SkillController.saveSkills does; levels are ID, level pairs.
    /// </summary>
    private static void Profile(int[] owned, params int[] levels)
    {
        SkillTemplate.skills = null; // the level's SkillController fills it, as on the first load
        MadLevelProfile.SetProfileString("ownedSkills", JsonUtility.ToJson(new OwnedSkillsList(owned.ToList())));
        var list = new List<SkillLevel>();
        // Reads the values two at a time, so an odd count throws on levels[i + 1]; Profile(new[] {
        // 0, 3 }, 0, 2) stores one entry, ID 0 at level 2.
        for (int i = 0; i < levels.Length; i += 2)
            list.Add(new SkillLevel { ID = levels[i], level = levels[i + 1] });
        // Both keys are overwritten outright, so nothing saved by an earlier test reaches the next
        // Load.
        MadLevelProfile.SetProfileString("skillLevels00", JsonUtility.ToJson(new SkillLevelsList(list)));
    }

    /// <summary>
    /// Looked up on every access rather than cached, so after a new Load it returns that scene's
    /// controller.
    /// </summary>
    private static SkillController Controller
    {
        get { return Find<SkillController>("SkillController"); }
    }

    private static List<Button> SkillButtons
    {
        // Matching the full instantiated name leaves out the upgrade buttons, which are named
        // after their skills.
        get { return All<Button>().Where(b => b.name == "SkillButton(Clone)").ToList(); }
    }

    private static List<int> SavedSkills()
    {
        // Parses what the level wrote back, so assertions on it show whether and how the
        // controller saved.
        return JsonUtility.FromJson<OwnedSkillsList>(MadLevelProfile.GetProfileString("ownedSkills")).skills;
    }

    private static List<SkillLevel> SavedLevels()
    {
        return JsonUtility.FromJson<SkillLevelsList>(MadLevelProfile.GetProfileString("skillLevels00")).skillLevels;
    }

    [Fact]
    public void ControllerLoadsOwnedSkillsAndLevelsAndAutoBuyAddsTimeStopAndSaves()
    {
        // Owns Star Sweeper (0) and ID 3, with Star Sweeper at level 2; Time Stop is absent, so
        // the load must add it.
        Profile(new[] { 0, 3 }, 0, 2);
        Load(Scenes.FirstLevel);
        SkillController skills = Controller;
        // Time Stop is appended after the loaded IDs, which gives the key order 0, 3, 2.
        Assert.Equal(new[] { 0, 3, 2 }, skills.ownedSkills.Keys);
        // Assert.Same checks reference identity: the owned entry is the template instance itself.
        Assert.Same(SkillTemplate.skills[2], skills.ownedSkills[2]);
        Assert.Equal(2, skills.skillLevels[0]);
        // Nothing is pressed in this test, so this save happened during the load and already
        // includes the auto-bought ID.
        Assert.Equal(new[] { 0, 3, 2 }, SavedSkills());
        SkillLevel saved = Assert.Single(SavedLevels());
        Assert.Equal(0, saved.ID);
        Assert.Equal(2, saved.level);
    }

    [Fact]
    public void SkillBarShowsActiveSkillsAndCountsDownDurationThenCooldown()
    {
        // ID 4 is passive and gets no skill-bar button, so the three actives (0, 1 and the
        // auto-bought 2) give three buttons.
        Profile(new[] { 0, 1, 4 });
        Load(Scenes.FirstLevel);
        List<Button> buttons = SkillButtons; // Star Sweeper, Star Barrier, Time Stop
        Assert.Equal(3, buttons.Count);
        ShieldSwapPassiveSkill passive = Assert.Single(All<ShieldSwapPassiveSkill>());
        // The passive is registered among the active skill objects even though it has no button.
        Assert.Contains(passive.gameObject, Controller.activeSkills.Values);

        Button barrier = buttons[1];
        Text duration = barrier.GetComponentInChildren<Text>();
        Image icon = barrier.GetComponentInChildren<Image>();
        GameObject skillName = Find<SkillBarManager>("Skillbar").skillNameTextPrefab;
        Program.Press("SkillButton(Clone)", 2); // Star Barrier: 3 s, then 6 s of cooldown
        Assert.False(barrier.enabled);
        Assert.Equal("3", duration.text);
        Assert.True(skillName.activeSelf);
        Assert.Equal("Star Barrier", skillName.GetComponentInChildren<Text>().text);
        Assert.False(icon.gameObject.activeSelf);

        // The steps are spaced so each check lands inside one phase: mid-duration, just after the
        // barrier object is gone, partway through the cooldown, and after it.
        Step(30);
        Assert.Equal("2", duration.text);
        Assert.False(skillName.activeSelf);
        Step(75);
        // When the duration ends the countdown text clears and the icon returns at fill 0, then
        // fills toward 1 over the cooldown.
        Assert.Equal("", duration.text);
        Assert.True(icon.gameObject.activeSelf);
        Assert.Empty(All<StarBarrierSkill>());
        Assert.Equal(0f, icon.fillAmount);
        Step(135);
        Assert.InRange(icon.fillAmount, 0.5f, 0.9f);
        // The button stays disabled for the whole cooldown, not only for the duration.
        Assert.False(barrier.enabled);
        Step(60);
        Assert.Equal(1f, icon.fillAmount);
        Assert.True(barrier.enabled);
    }

    [Fact]
    public void UpgradeButtonsBuyThenRaiseTheLevelUpToMaxAndSave()
    {
        Profile(new int[0]);
        Load(Scenes.FirstLevel);
        var upgrades = Find<UpgradeManager>("UpgradeManager").GetComponentsInChildren<Button>();
        // There is one upgrade button per template, in template order, each named after its skill
        // so that Find can reach it by name.
        Assert.Equal(SkillTemplate.skills.Select(s => s.name), upgrades.Select(b => b.name));
        Assert.Equal("Time Stop 6", Find<Button>("Time Stop").GetComponentInChildren<Text>().text);
        Text label = Find<Button>("Star Sweeper").GetComponentInChildren<Text>();
        Assert.Equal("Star Sweeper 0", label.text);

        // The first press on an unowned skill buys it without creating a level entry; only later
        // presses raise the level.
        Program.Press("Star Sweeper", 1);
        Assert.True(Controller.ownedSkills.ContainsKey(0));
        Assert.False(Controller.skillLevels.ContainsKey(0));
        Assert.Equal("Star Sweeper 6", label.text);
        Program.Press("Star Sweeper", 1);
        Program.Press("Star Sweeper", 1); // maxLevel is 1
        Assert.Equal(1, Controller.skillLevels[0]);
        Assert.Equal("Star Sweeper 12", label.text);
        // Time Stop was saved first during the load, so the bought Star Sweeper is appended after
        // it.
        Assert.Equal(new[] { 2, 0 }, SavedSkills());
        SkillLevel saved = Assert.Single(SavedLevels());
        Assert.Equal(0, saved.ID);
        Assert.Equal(1, saved.level);
    }

    [Fact]
    public void TimeStopPausesUntilItsDurationEnds()
    {
        Profile(new int[0]);
        Load(Scenes.FirstLevel);
        // Sixty steps give the spawner time to place a star whose movement can be watched.
        Step(60);
        Transform star = Engine.SceneObjects.First(o => o.name == "Star(Clone)").transform;
        // With nothing else owned, the only skill-bar button is Time Stop.
        Program.Press("SkillButton(Clone)", 1);
        Step(1);
        Assert.Equal(0f, Time.timeScale);
        Assert.Single(All<TimeStopSkill>());
        Vector3 stopped = star.position;
        Step(30);
        // The same position after 30 more steps shows that the star does not move while the time
        // scale is 0.
        Assert.Equal(stopped, star.position);

        Step(70); // Time Stop lasts 3 real seconds
        Assert.Empty(All<TimeStopSkill>());
        Assert.Equal(1f, Time.timeScale);
        // Two steps at the normal time scale are enough for the star to move again.
        Step(2);
        Assert.NotEqual(stopped, star.position);
    }

    [Fact]
    public void StarSweeperStopsStarsOnScreenAndRemovesThem()
    {
        Profile(new[] { 0 });
        Load(Scenes.FirstLevel);
        Step(80);
        // the first star is on its way down; the second has just spawned above the screen
        var stars = All<EnemyBehaviour>().Where(b => b.name == "Star(Clone)").ToList();
        Assert.Equal(2, stars.Count);
        Assert.InRange(stars[0].transform.position.y, 0, 19);
        // The test treats y between 0 and 19 as on screen; the second star, above 21, is not.
        Assert.True(stars[1].transform.position.y > 21);

        Program.Press("SkillButton(Clone)", 1);
        Step(1);
        // Unity's overloaded == reports a destroyed object as null, so these check that the
        // on-screen star was removed while the other one survived.
        Assert.True(stars[0] == null);
        Assert.False(stars[1] == null);
        // The surviving star is sent to the origin, while each derp's target becomes its own
        // position, so it halts in place.
        Assert.Equal(Vector3.zero, stars[1].GetComponent<Movement>().TargetPosition);
        var derps = All<EnemyDerpBehaviour>();
        Assert.NotEmpty(derps);
        foreach (EnemyDerpBehaviour derp in derps)
            Assert.Equal(derp.transform.position, derp.GetComponent<Movement>().TargetPosition);
    }

    [Fact]
    public void StarBarrierGivesItsColourToAStarAndCreateSkillUnpauses()
    {
        Profile(new[] { 1 });
        Load(Scenes.FirstLevel);
        Program.Press("SkillButton(Clone)", 1);
        StarBarrierSkill barrier = All<StarBarrierSkill>().Single();
        // Colour index 2 makes the change visible, since a new star starts with
        // GameUtils.Colors[0].
        barrier.setColor(2);
        Find<Spawner>("StarSpawner").spawnEnemy(new Vector3(0, 3.2f, 0)); // inside the barrier
        SpriteRenderer star = Engine.SceneObjects.Last(o => o.name == "Star(Clone)").GetComponent<SpriteRenderer>();
        Assert.Equal(GameUtils.Colors[0], star.color);
        // The colour is taken one frame after spawning, not at spawn.
        Step(1);
        Assert.Equal(GameUtils.Colors[2], star.color);

        Program.Press("SkillButton(Clone)", 1); // Time Stop
        Step(1);
        Assert.Equal(0f, Time.timeScale);
        // createSkill restores the time scale even though Time Stop's duration has not ended.
        barrier.createSkill();
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void HexSplashHealsOneNeighbourOfAnOverfilledCellAndDrawsTheSplashLine()
    {
        Profile(new[] { 3 });
        Load(Scenes.FirstLevel);
        Step(1);
        GameCell cell = Cell("(0, 1)");
        // Three points of healing fill the cell; the next point overflows, and that overflow
        // triggers the splash.
        cell.healDamage(3);
        Assert.True(cell.Full);
        cell.healDamage(1);

        GameCell healed = Assert.Single(All<GameCell>(), c => c.Health == 7);
        // Exactly one cell ends with this health, so the splash reached a single cell; 2.1 to 2.2
        // matches the neighbour spacing, e.g. the clicks in the shield test are sqrt(1.89² +
        // 1.09²) ≈ 2.18 apart.
        Assert.InRange(Vector3.Distance(cell.transform.position, healed.transform.position), 2.1f, 2.2f);
        VectorLine line = VectorLine.lines.Single(l => l.name == "splashLine");
        Assert.True(line.active);
        // The line runs from the overflowing cell to the healed one and is hidden again within 40
        // steps.
        Assert.Equal(new[] { cell.transform.position, healed.transform.position }, line.points3);
        Step(40);
        Assert.False(line.active);
    }

    [Fact]
    public void ShieldSwapProtectsBothSwappedCellsForHalfASecond()
    {
        Profile(new[] { 4 });
        Load(Scenes.FirstLevel);
        Step(1);
        GameCell first = Cell("(0, 1)"), second = Cell("(1, 0)");
        // The two clicks land on cells (0, 1) and (1, 0) in turn and swap them.
        Program.Click(0, 2.18f, 0);
        Program.Click(1.89f, 1.09f, 0);
        Assert.True(first.Protected);
        Assert.True(second.Protected);
        Step(10);
        Assert.True(first.Protected && second.Protected);
        // Protection still holds after 10 steps and is gone after 20, bracketing its half-second
        // length.
        Step(10);
        Assert.False(first.Protected);
        Assert.False(second.Protected);
    }

    [Fact]
    public void HugoClickedThenAPointMovesThere()
    {
        Profile(new[] { 5 });
        Load(Scenes.FirstLevel);
        Step(1);
        Movement hugo = All<HugoPassiveSkill>().Single().GetComponent<Movement>();
        // The first click, on Hugo at the origin, selects it; the next click sets its movement
        // target.
        Program.Click(0, 0, 0);
        Program.Click(6, 3, 0);
        Assert.Equal(new Vector3(6, 3, 0), hugo.TargetPosition);
        Program.Click(-5, 5, 0); // the move used up the selection
        Assert.Equal(new Vector3(6, 3, 0), hugo.TargetPosition);
    }

    [Fact]
    public void LevelFormulasDependOnTheSkillId()
    {
        // level 3: the /2 steps drop one step (integer division), the per-level ones three
        float[] cooldowns = { 9.8f, 9.4f, 10, 9.8f, 10, 9.8f, 10 };
        float[] durations = { 2.75f, 2.75f, 2, 2.75f, 2, 2, 2 };
        for (int id = 0; id < 7; id++)
        {
            var skill = new Skill { ID = id, cooldown = 10, duration = 2, currencyCost = 50 };
            // For ID 0 the cooldown drops 3 / 2 = 1 step of 0.2, giving 9.8, while ID 1 drops 3
            // steps, 10 - 0.6 = 9.4; each 2.75 duration is 2 + 3 × 0.25.
            Assert.Equal(cooldowns[id], skill.getCooldown(3), 4);
            Assert.Equal(durations[id], skill.getDuration(3), 4);
        }
        // The cooldown is left unset because only the duration and the cost are read below.
        var any = new Skill { ID = 0, duration = 2, currencyCost = 50 };
        Assert.Equal(2f, any.getDuration(0));
        Assert.Equal(50, any.getCurrencyCost(0));
        // The cost falls with level, from 50 at level 0 to 18 at level 3.
        Assert.Equal(18, any.getCurrencyCost(3));
    }

    [Fact]
    public void MissingEmptyOrUnparsableProfileDataOwnsNothing()
    {
        // A missing key and an empty JSON object must both load as nothing owned.
        foreach (string data in new[] { null, "{}" })
        {
            MadLevelProfile.SetProfileString("ownedSkills", data);
            MadLevelProfile.SetProfileString("skillLevels00", data);
            // Each pass loads the scene anew, so the second case does not see objects from the
            // first.
            Load(Scenes.FirstLevel);
            Assert.Equal(new[] { 2 }, Controller.ownedSkills.Keys); // only the auto-bought Time Stop
            Assert.Empty(Controller.skillLevels);
            Assert.Single(SkillButtons);
        }
    }

    [Fact]
    public void SavedLevelsReachTheSkillBarAndAnOwnedAutoBuySkillIsNotSavedAgain()
    {
        // Profile writes the level entry; the raw string then replaces its owned list so that the
        // exact text can be compared later.
        Profile(new int[0], 1, 4);
        const string owned = "{ \"skills\": [1, 2] }";
        MadLevelProfile.SetProfileString("ownedSkills", owned);
        Load(Scenes.FirstLevel);
        Assert.Equal(new[] { 1, 2 }, Controller.ownedSkills.Keys);
        // JsonUtility writes without the spaces used here, so an unchanged string shows the
        // controller did not save again when Time Stop was already owned.
        Assert.Equal(owned, MadLevelProfile.GetProfileString("ownedSkills"));
        Assert.Equal(4, Controller.skillLevels[1]);
        Program.Press("SkillButton(Clone)", 1); // Star Barrier at level 4 lasts 3 + 4 * 0.25 s
        // SkillButtons[0] is Star Barrier, because ID 1 comes before the auto-bought 2; its
        // countdown starts from the level-4 duration.
        Assert.Equal("4", SkillButtons[0].GetComponentInChildren<Text>().text);
    }
}
