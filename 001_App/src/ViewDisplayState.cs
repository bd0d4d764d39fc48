/// <summary>
/// Holds one view's display settings: which model layers and load overlays are drawn, the level and
/// story being viewed, whether grid systems and levels can be picked, a font size, a scale and a
/// modified flag. State comes from one of three constructors: fixed defaults, a snapshot of the
/// main window's current settings, or explicit values passed by the caller. The Default mode, the
/// parameterless constructor and the explicit constructor all read the font size from the main
/// window, start unmodified with a scale of 300 and switch the default flag on. After construction
/// each value is read and written through its own Get/Set pair, and no setter marks the state as
/// modified.
/// </summary>
internal sealed class ViewDisplayState
{
    /// <summary>
    /// Taken from the main window's MasterSelectObject in the Default and parameterless
    /// constructors; only the explicit constructor and SetMasterSelectObject supply a different
    /// registry.
    /// </summary>
    private ItemRegistry masterSelectObject;
    private bool showLevel;
    private bool showStories;
    private bool showDimensionLine;
    private bool showGridLines;
    private bool showExtrusion;
    private bool showLoadNode;
    private bool showLoadFrame;
    private bool showLoadShell;
    private bool showLoadGravityOnly;
    /// <summary>
    /// Set to true by every constructor path that initializes fields, whatever the main window
    /// holds; only SetIsDefaultEnabled can turn it off.
    /// </summary>
    private bool isDefaultEnabled;
    private bool showLoadWindLoad;
    private bool applyReshapers;
    private bool showWidthA;
    private bool showWidthB;
    private bool showEndRelease;
    private bool showRealBeamsPlan;
    private bool showAtLevelOnly;
    private bool showDetailedSections;
    private bool showPunchResult;
    private bool showKs;
    /// <summary>
    /// Never a constructor parameter: it is read from the main window's DaFontSize at construction,
    /// and only SetFontSize can replace it.
    /// </summary>
    private float fontSize;
    /// <summary>
    /// Starts false and changes only through SetIsModified, so a caller that changes settings must
    /// raise this flag itself.
    /// </summary>
    private bool isModified;
    /// <summary>
    /// 300 after any constructor path that initializes fields.
    /// </summary>
    private double defaultScale;
    /// <summary>
    /// An empty string in Default mode and the main window's current wind direction in a snapshot;
    /// no path checks its contents.
    /// </summary>
    private string windDirection;
    private BuildingLevel currentLevel;
    private StoryInfo currentStory;
    private bool canSelectGridSystem;
    private bool canSelectLevel;

    /// <summary>
    /// Only InitMode.Default fills the fields. Any other mode leaves every field at its language
    /// default: null references, false flags, and 0 for fontSize and defaultScale.
    /// </summary>
    internal ViewDisplayState(InitMode mode)
    {
        if (mode == InitMode.Default)
        {
            // Default mode still reads the selection registry, the current story and the font size
            // from the main window, so the main window and its building must already exist.
            this.masterSelectObject = PrilaFens.WinMain.MasterSelectObject;
            this.showLevel = true;
            this.showStories = true;
            this.showDimensionLine = true;
            this.showGridLines = true;
            this.showExtrusion = true;
            // In the default set, geometry layers such as levels, grids and extrusions are on,
            // while every load overlay starts off.
            this.showLoadNode = false;
            this.showLoadFrame = false;
            this.showLoadShell = false;
            this.showLoadGravityOnly = false;
            this.showLoadWindLoad = false;
            this.isDefaultEnabled = true;
            this.applyReshapers = true;
            this.showWidthA = false;
            this.showWidthB = false;
            // showEndRelease, showAtLevelOnly and showKs are never assigned in this branch, so
            // they stay false.
            this.showRealBeamsPlan = false;
            this.showDetailedSections = true;
            this.showPunchResult = false;
            this.windDirection = string.Empty;
            // The level comes from Building.GetDefaultRoot(), not from the main window's current level, so a
            // default state can point at a different level than the one on screen.
            this.currentLevel = PrilaFens.WinMain.Building.GetDefaultRoot();
            this.currentStory = PrilaFens.WinMain.CurrentStoryMain;
            this.canSelectGridSystem = false;
            this.canSelectLevel = false;
            this.fontSize = PrilaFens.WinMain.DaFontSize;
            this.isModified = false;
            // Gives a newly created default state the same scale used by the other two
            // constructors.
            this.defaultScale = 300;
        }
    }

    /// <summary>
    /// Copies each main-window toggle as it is when this constructor runs. Later changes to those
    /// main-window flags do not reach this object, and changes made here do not reach the main
    /// window.
    /// </summary>
    internal ViewDisplayState()
    {
        this.masterSelectObject = PrilaFens.WinMain.MasterSelectObject;
        this.showLevel = PrilaFens.WinMain.ShowLevel;
        this.showStories = PrilaFens.WinMain.ShowStories;
        this.showDimensionLine = PrilaFens.WinMain.ShowDimensionLine;
        this.showGridLines = PrilaFens.WinMain.ShowGridLines;
        this.showExtrusion = PrilaFens.WinMain.ShowExtrusion;
        this.showLoadNode = PrilaFens.WinMain.ShowLoad_Node;
        this.showLoadFrame = PrilaFens.WinMain.ShowLoad_Frame;
        this.showLoadShell = PrilaFens.WinMain.ShowLoad_Shell;
        this.showLoadGravityOnly = PrilaFens.WinMain.ShowLoad_GravityOnly;
        // The main window has no counterpart for this flag, so a snapshot always starts with it
        // on.
        this.isDefaultEnabled = true;
        this.showLoadWindLoad = PrilaFens.WinMain.ShowLoad_WindLoad;
        this.applyReshapers = PrilaFens.WinMain.ApplyReshapers;
        this.showWidthA = PrilaFens.WinMain.ShowShowWidthA;
        this.showWidthB = PrilaFens.WinMain.ShowShowWidthB;
        this.showEndRelease = PrilaFens.WinMain.ShowEndRelease;
        this.showRealBeamsPlan = PrilaFens.WinMain.ShowRealBeamsPlan;
        this.showAtLevelOnly = PrilaFens.WinMain.ShowAtLevelOnly;
        this.showDetailedSections = PrilaFens.WinMain.ShowShowDetailedSections;
        this.showPunchResult = PrilaFens.WinMain.ShowPunchResult;
        this.showKs = PrilaFens.WinMain.ShowKs;
        this.windDirection = PrilaFens.WinMain.currentShowWindDirection;
        // Unlike Default mode, this uses the level currently shown in the main window.
        this.currentLevel = PrilaFens.WinMain.CurrentLevel;
        this.currentStory = PrilaFens.WinMain.CurrentStoryMain;
        // CanSelectGrideSystem is the main window's member name, spelled that way.
        this.canSelectGridSystem = PrilaFens.WinMain.CanSelectGrideSystem;
        this.canSelectLevel = PrilaFens.WinMain.CanSelectLevel;
        this.fontSize = PrilaFens.WinMain.DaFontSize;
        this.isModified = false;
        this.defaultScale = 300;
    }

    /// <summary>
    /// The parameter order differs from the field order. showKs and showAtLevelOnly come last,
    /// after canSelectLevel, so positional callers must follow this signature. Font size is not a
    /// parameter.
    /// </summary>
    internal ViewDisplayState(ItemRegistry masterSelectObject, bool showLevel, bool showStories, bool showDimensionLine, bool showGridLines, bool showExtrusion, bool showLoadNode, bool showLoadFrame, bool showLoadShell, bool showLoadGravityOnly,
        bool showLoadWindLoad, bool applyReshapers, bool showWidthA, bool showWidthB, bool showEndRelease, bool showRealBeamsPlan, bool showDetailedSections, bool showPunchResult,
        string windDirection, BuildingLevel currentLevel, StoryInfo currentStory, bool canSelectGridSystem, bool canSelectLevel, bool showKs, bool showAtLevelOnly)
    {
        this.masterSelectObject = masterSelectObject;
        this.showLevel = showLevel;
        this.showStories = showStories;
        this.showDimensionLine = showDimensionLine;
        this.showGridLines = showGridLines;
        this.showExtrusion = showExtrusion;
        this.showLoadNode = showLoadNode;
        this.showLoadFrame = showLoadFrame;
        this.showLoadShell = showLoadShell;
        this.showLoadGravityOnly = showLoadGravityOnly;
        this.isDefaultEnabled = true;
        this.showLoadWindLoad = showLoadWindLoad;
        this.applyReshapers = applyReshapers;
        this.showWidthA = showWidthA;
        this.showWidthB = showWidthB;
        this.showEndRelease = showEndRelease;
        this.showRealBeamsPlan = showRealBeamsPlan;
        this.showAtLevelOnly = showAtLevelOnly;
        this.showDetailedSections = showDetailedSections;
        this.showPunchResult = showPunchResult;
        this.showKs = showKs;
        this.windDirection = windDirection;
        this.currentLevel = currentLevel;
        this.currentStory = currentStory;
        this.canSelectGridSystem = canSelectGridSystem;
        this.canSelectLevel = canSelectLevel;
        // Even with explicit values, the font size still comes from the main window, so a caller
        // wanting another size must call SetFontSize afterwards.
        this.fontSize = PrilaFens.WinMain.DaFontSize;
        this.isModified = false;
        this.defaultScale = 300;
    }

    /// <summary>
    /// Each accessor pair below reads or writes a single field, with no validation, events or side
    /// effects.
    /// </summary>
    public bool GetCanSelectGridSystem()
    {
        return this.canSelectGridSystem;
    }

    public void SetCanSelectGridSystem(bool value)
    {
        this.canSelectGridSystem = value;
    }

    public bool GetCanSelectLevel()
    {
        return this.canSelectLevel;
    }

    public void SetCanSelectLevel(bool value)
    {
        this.canSelectLevel = value;
    }

    internal string GetWindDirection()
    {
        return this.windDirection;
    }

    /// <summary>
    /// Null and empty strings are stored as given, without checks.
    /// </summary>
    internal void SetWindDirection(string value)
    {
        this.windDirection = value;
    }

    internal BuildingLevel GetCurrentLevel()
    {
        return this.currentLevel;
    }

    /// <summary>
    /// Only the level changes here. currentStory is left as it was, so a caller that moves to
    /// another level must update the story separately if the two should match.
    /// </summary>
    internal void SetCurrentLevel(BuildingLevel value)
    {
        this.currentLevel = value;
    }

    internal bool GetShowLevel()
    {
        return this.showLevel;
    }

    /// <summary>
    /// Flipping a visibility toggle leaves isModified untouched.
    /// </summary>
    internal void SetShowLevel(bool value)
    {
        this.showLevel = value;
    }

    internal bool GetShowStories()
    {
        return this.showStories;
    }

    internal void SetShowStories(bool value)
    {
        this.showStories = value;
    }

    internal bool GetShowDimensionLine()
    {
        return this.showDimensionLine;
    }

    internal void SetShowDimensionLine(bool value)
    {
        this.showDimensionLine = value;
    }

    internal bool GetShowGridLines()
    {
        return this.showGridLines;
    }

    internal void SetShowGridLines(bool value)
    {
        this.showGridLines = value;
    }

    internal bool GetShowExtrusion()
    {
        return this.showExtrusion;
    }

    internal void SetShowExtrusion(bool value)
    {
        this.showExtrusion = value;
    }

    internal bool GetShowLoadNode()
    {
        return this.showLoadNode;
    }

    internal void SetShowLoadNode(bool value)
    {
        this.showLoadNode = value;
    }

    internal bool GetShowLoadFrame()
    {
        return this.showLoadFrame;
    }

    internal void SetShowLoadFrame(bool value)
    {
        this.showLoadFrame = value;
    }

    internal bool GetShowLoadShell()
    {
        return this.showLoadShell;
    }

    internal void SetShowLoadShell(bool value)
    {
        this.showLoadShell = value;
    }

    internal bool GetShowLoadGravityOnly()
    {
        return this.showLoadGravityOnly;
    }

    internal void SetShowLoadGravityOnly(bool value)
    {
        this.showLoadGravityOnly = value;
    }

    /// <summary>
    /// This is the only getter for the flag that every constructor path sets to true.
    /// </summary>
    internal bool GetIsDefaultEnabled()
    {
        return this.isDefaultEnabled;
    }

    internal void SetIsDefaultEnabled(bool value)
    {
        this.isDefaultEnabled = value;
    }

    internal bool GetShowLoadWindLoad()
    {
        return this.showLoadWindLoad;
    }

    internal void SetShowLoadWindLoad(bool value)
    {
        this.showLoadWindLoad = value;
    }

    internal bool GetApplyReshapers()
    {
        return this.applyReshapers;
    }

    internal void SetApplyReshapers(bool value)
    {
        this.applyReshapers = value;
    }

    internal bool GetShowWidthA()
    {
        return this.showWidthA;
    }

    internal void SetShowWidthA(bool value)
    {
        this.showWidthA = value;
    }

    internal bool GetShowWidthB()
    {
        return this.showWidthB;
    }

    internal void SetShowWidthB(bool value)
    {
        this.showWidthB = value;
    }

    internal bool GetShowEndRelease()
    {
        return this.showEndRelease;
    }

    internal void SetShowEndRelease(bool value)
    {
        this.showEndRelease = value;
    }

    internal bool GetShowRealBeamsPlan()
    {
        return this.showRealBeamsPlan;
    }

    internal void SetShowRealBeamsPlan(bool value)
    {
        this.showRealBeamsPlan = value;
    }

    internal bool GetShowAtLevelOnly()
    {
        return this.showAtLevelOnly;
    }

    internal void SetShowAtLevelOnly(bool value)
    {
        this.showAtLevelOnly = value;
    }

    internal bool GetShowDetailedSections()
    {
        return this.showDetailedSections;
    }

    internal void SetShowDetailedSections(bool value)
    {
        this.showDetailedSections = value;
    }

    internal bool GetShowPunchResult()
    {
        return this.showPunchResult;
    }

    internal void SetShowPunchResult(bool value)
    {
        this.showPunchResult = value;
    }

    internal bool GetShowKs()
    {
        return this.showKs;
    }

    internal void SetShowKs(bool value)
    {
        this.showKs = value;
    }

    internal float GetFontSize()
    {
        return this.fontSize;
    }

    /// <summary>
    /// Overrides the font size read from the main window. Any value is accepted, including zero or
    /// a negative number.
    /// </summary>
    internal void SetFontSize(float f)
    {
        this.fontSize = f;
    }

    internal bool GetIsModified()
    {
        return this.isModified;
    }

    /// <summary>
    /// The only way the modified flag changes after construction.
    /// </summary>
    internal void SetIsModified(bool value)
    {
        this.isModified = value;
    }

    internal double GetDefaultScale()
    {
        return this.defaultScale;
    }

    /// <summary>
    /// Replaces the 300 set at construction. Zero or a negative value is stored without checks.
    /// </summary>
    internal void SetDefaultScale(double d)
    {
        this.defaultScale = d;
    }

    internal StoryInfo GetCurrentStory()
    {
        return this.currentStory;
    }

    /// <summary>
    /// Sets the story on its own, with no change to currentLevel.
    /// </summary>
    internal void SetCurrentStory(StoryInfo value)
    {
        this.currentStory = value;
    }

    internal ItemRegistry GetMasterSelectObject()
    {
        return this.masterSelectObject;
    }

    /// <summary>
    /// Replaces the registry chosen at construction. A null value is stored as given.
    /// </summary>
    internal void SetMasterSelectObject(ItemRegistry value)
    {
        this.masterSelectObject = value;
    }
}
