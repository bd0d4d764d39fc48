/*
 * Holds the material, layer and type chosen for the strip polygon design command. The setters push
 * each new value to the command's static fields and then raise a change notification.
 */
using System.Windows;

internal sealed class StripPolyDesign : ItemBase
{

    internal Dimension materialValue;
    internal BoundaryOwner stripLayerValue;
    internal SketchOrientation stripTypeValue;

    /// <summary>
    /// Initial values go straight into the fields, bypassing the setters' command sync and
    /// notification.
    /// </summary>
    internal StripPolyDesign(Dimension material, BoundaryOwner layer, SketchOrientation type) : base(true, true)
    {
        materialValue = material;

        stripLayerValue = layer;

        stripTypeValue = type;
    }

    public Dimension MaterialSteel
    {
        get => materialValue; set
        {
            if (!ReferenceEquals(materialValue, value))
            {
                materialValue = value;
                BuildingDB.Commands.Scenarios.ComEleDesignStripPoly.StripPolyTitleText = value.GetName();
                RaisePropertyChangedEvent();
            }
        }
    }
    /// <summary>
    /// MaterialSteel compares references and passes on the name. StripLayer and StripType instead
    /// compare with != and hand the value itself to the command.
    /// </summary>
    public BoundaryOwner StripLayer
    {
        get => stripLayerValue; set
        {
            if (stripLayerValue != value)
            {
                stripLayerValue = value;
                BuildingDB.Commands.Scenarios.ComEleDesignStripPoly.StripPolyAnchor = value;
                RaisePropertyChangedEvent();
            }
        }
    }

    public SketchOrientation StripType
    {
        get => stripTypeValue; set
        {
            if (stripTypeValue != value)
            {
                stripTypeValue = value;
                BuildingDB.Commands.Scenarios.ComEleDesignStripPoly.StripPolyOutline = value;
                RaisePropertyChangedEvent();
            }
        }
    }

}
