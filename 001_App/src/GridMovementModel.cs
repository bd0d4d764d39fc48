/*
 * Holds a selected grid system and six boolean flags, left, on and right for each of X and Y, and
 * raises a property-change notification through the base class when one changes. The constructor
 * sets the left flags false and the on and right flags true. Assigning a different grid system
 * object also writes that system's grid into the static ComUpdateGridToColumn.CurrentGridSystem
 * before notifying. Each setter compares first, so assigning the current value raises nothing.
 */
using System.Text;
using ETABSv1;

internal sealed class GridMovementModel : ItemBase
{
    /// <summary>
    /// Stores b as given, with no null check, and passes true for both base-class arguments.
    /// </summary>
    internal GridMovementModel(GridSystemOption b) : base(true, true)
    {
        dataSource = b;
        moveLeftXFlag = false;
        moveOnXFlag = true;
        moveRightXFlag = true;
        moveLeftYFlag = false;
        moveOnYFlag = true;
        moveRightYFlag = true;
    }

    public GridSystemOption System
    {
        get => dataSource;
        set
        {
            // Compares by reference, so a distinct object with equal contents still counts as a
            // change and updates the shared grid.
            if (!ReferenceEquals(dataSource, value))
            {
                dataSource = value;
                // A null value throws here on GetGridSystem, after dataSource has already been
                // replaced and before any notification.
                BuildingDB.Commands.Scenarios.ComUpdateGridToColumn.CurrentGridSystem = value.GetGridSystem();
                RaisePropertyChanged(StringDecoder.GetString(994776291));
            }
        }
    }

    public bool MoveleftX
    {
        get => moveLeftXFlag;
        set
        {
            if (moveLeftXFlag != value)
            {
                moveLeftXFlag = value;
                RaisePropertyChanged(StringDecoder.GetString(994776728));
            }
        }
    }

    public bool MoveOnX
    {
        get => moveOnXFlag;
        set
        {
            if (moveOnXFlag != value)
            {
                moveOnXFlag = value;
                RaisePropertyChanged(StringDecoder.GetString(994776744));
            }
        }
    }

    public bool MoveRightX
    {
        get => moveRightXFlag;
        set
        {
            if (moveRightXFlag != value)
            {
                moveRightXFlag = value;
                RaisePropertyChanged(StringDecoder.GetString(994776766));
            }
        }
    }

    public bool MoveleftY
    {
        get => moveLeftYFlag;
        set
        {
            if (moveLeftYFlag != value)
            {
                moveLeftYFlag = value;
                RaisePropertyChanged(StringDecoder.GetString(994777417));
            }
        }
    }

    public bool MoveOnY
    {
        get => moveOnYFlag;
        set
        {
            if (moveOnYFlag != value)
            {
                moveOnYFlag = value;
                RaisePropertyChanged(StringDecoder.GetString(994777433));
            }
        }
    }

    public bool MoveRightY
    {
        get => moveRightYFlag;
        set
        {
            if (moveRightYFlag != value)
            {
                moveRightYFlag = value;
                RaisePropertyChanged(StringDecoder.GetString(994777455));
            }
        }
    }
    /// <summary>
    /// The backing fields are internal, so other code in the assembly can change them directly
    /// without raising notifications.
    /// </summary>
    internal GridSystemOption dataSource;

    internal bool moveLeftXFlag;

    internal bool moveOnXFlag;

    internal bool moveRightXFlag;

    internal bool moveLeftYFlag;

    internal bool moveOnYFlag;
    internal bool moveRightYFlag;
}
