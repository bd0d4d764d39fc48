/*
 * Holds the chosen design sheet and building level for the soil wall command. Each setter, given a
 * different reference, copies the item's name into the command's static text and raises a change
 * notification.
 */
using System.Windows;

internal sealed class SoilWallSelection : ItemBase
{

    internal DesignSheet sectionValue;
    internal BuildingLevel levelValue;

    /// <summary>
    /// The constructor assigns the fields directly, so initial values neither update the command
    /// text nor raise notifications.
    /// </summary>
    internal SoilWallSelection(DesignSheet section, BuildingLevel level) : base(true, true)
    {
        sectionValue = section;

        levelValue = level;

    }

    public DesignSheet Section
    {
        get => sectionValue; set
        {
            if (!ReferenceEquals(sectionValue, value))
            {
                sectionValue = value;
                BuildingDB.Commands.Scenarios.ComEleSoilWall.SoilWallNameText = value.GetName();
                RaisePropertyChangedEvent();
            }
        }
    }
    public BuildingLevel Level
    {
        get => levelValue;
        set
        {
            if (!ReferenceEquals(levelValue, value))
            {
                levelValue = value;
                BuildingDB.Commands.Scenarios.ComEleSoilWall.SoilWallLevelText = value.GetName();
                RaisePropertyChangedEvent();
            }
        }
    }


}
