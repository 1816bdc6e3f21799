/// <summary>
/// Names of the events sent through the Messenger.
/// </summary>
public static class GameEvents
{
    // Level flow
    public const string Victory = "victoryEvent";
    /// <summary>
    /// Each constant is the string that names one event; all the values are distinct, so no two
    /// events share a name.
    /// </summary>
    public const string Defeat = "defeatEvent";
    public const string Pause = "pauseEvent";
    public const string Unpause = "unpauseEvent";

    // Board
    public const string HexClick = "hexClickEvent";
    public const string HexSwap = "hexSwapEvent";
    public const string HexFull = "hexFullEvent";
    public const string HexOverfill = "hexOverfillEvent";
    public const string HexDeath = "hexDeathEvent";
    public const string HexDisable = "hexDisableEvent";
    public const string HexGridFull = "hexGridFullEvent";
    public const string HexGridEmpty = "hexGridEmptyEvent";
    public const string ExplodeHex = "explodeHexEvent";
    public const string ClearSelection = "clearSelectionEvent";
    public const string DisableClicks = "disableClicksEvent";
    public const string EnableClicks = "enableClicksEvent";

    // Score and UI
    public const string ScorePoints = "scorePointsEvent";
    /// <summary>
    /// Each value is the constant's name in camel case with "Event" appended, as AddCombo is
    /// "addComboEvent", so a value can be told from its constant at a glance.
    /// </summary>
    public const string AddCombo = "addComboEvent";
    public const string SetEnergy = "setEnergyEvent";
    public const string SetReward = "setRewardEvent";
    public const string LoadSkills = "loadSkillsEvent";
    public const string UIButtonPress = "uiButtonPressEvent";
    public const string TutorialCursorMove = "tutorialCursorMoveEvent";
}
