/*
 * Holds a strip design's steel material, layer and type. Each property setter copies the new value
 * into static members of ComEleDesignStripPolyMagic and raises a property-changed notification.
 * Writing the backing fields directly does neither.
 */
using BuildingDB.Commands.Scenarios;

internal sealed class StripDesign(
    Dimension steelMaterial,
    BoundaryOwner stripLayer,
    SketchOrientation stripType) : ItemBase(true, true)
{
    internal Dimension SteelMaterialValue = steelMaterial;

    internal BoundaryOwner StripLayerValue = stripLayer;

    internal SketchOrientation StripTypeValue = stripType;

    public Dimension MaterialSteel
    {
        get => SteelMaterialValue;
        set
        {
            // The comparison is by reference, so an equal but distinct object still updates the
            // value and raises the notification.
            if (ReferenceEquals(SteelMaterialValue, value))
            {
                return;
            }

            SteelMaterialValue = value;
            // Only the material's name is copied to the static title, not the material itself.
            ComEleDesignStripPolyMagic.StripPolyMagicTitleText = value.GetName();

            OnPropertyChanged(StringDecoder.GetString(994776210));
        }
    }

    public BoundaryOwner StripLayer
    {
        get => StripLayerValue;
        set
        {
            if (StripLayerValue != value)
            {
                // The chained assignment sets the static anchor first, then the backing field, to
                // the same value.
                StripLayerValue = ComEleDesignStripPolyMagic.StripPolyMagicAnchor = value;

                OnPropertyChanged(StringDecoder.GetString(994776254));
            }
        }
    }

    public SketchOrientation StripType
    {
        get => StripTypeValue;
        set
        {
            if (StripTypeValue != value)
            {
                StripTypeValue = ComEleDesignStripPolyMagic.StripPolyMagicOutline = value;

                OnPropertyChanged(StringDecoder.GetString(994776905));
            }
        }
    }
}
