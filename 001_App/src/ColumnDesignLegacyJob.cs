using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

/// <summary>
/// The base of the member designs of the model's design list (beam designs ...): a named design
/// with its width (the dimension its makers pass: 30, 80, the imported section's primary dimension), its material and
/// two options; the width and depth it designs for are its keys. The designs made with the model are the default ones (DefaultFlag) and cannot be
/// edited.
/// </summary>
[Serializable]
internal class ColumnDesignLegacyJob : NamedItem3
{
    internal static readonly CalcerKey WidthKey = Key("Width", typeof(double));
    internal static readonly CalcerKey DepthProperty = Key("Depth", typeof(double));
    internal static readonly CalcerKey MaterialKey = Key("Material", typeof(ConcreteMaterial));
    internal static readonly CalcerKey PrimaryOptionKey = Key("PrimaryOption", typeof(bool));
    internal static readonly CalcerKey SecondaryOptionKey = Key("SecondaryOption", typeof(bool));

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(ColumnDesignLegacyJob), name, valueType);
    }

    // DefaultFlag (a design made with the model, not editable) is NamedItem3's, set by its constructor.

    // A section of the model's list (NamedItem3): the main window keys the section table by the design (FrameSections[design])
    // and tests a frame's section for it (prop is BeamDesign), and the beam design fills NamedItem3's rows; its calc value is
    // the material, as a section's is.
    internal ColumnDesignLegacyJob(CalcerNode parent, AnnotationToolCommand command, string name, double factor, ConvertedValue material, bool primaryOption, bool secondaryOption) : base(parent, command, material, name, false)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
        SetCalcerLiteral(WidthKey, false, factor);
        SetCalcerLiteral(MaterialKey, false, material);
        SetCalcerLiteral(PrimaryOptionKey, false, primaryOption);
        SetCalcerLiteral(SecondaryOptionKey, false, secondaryOption);
    }

    /// <summary>A copy of the source design under a new name.</summary>
    internal ColumnDesignLegacyJob(CalcerNode parent, AnnotationToolCommand command, string name, IEnumerable<ICalcerHost> hosts, CalcerBase source) : base(parent, command, name, source, (hosts ?? Enumerable.Empty<ICalcerHost>()).ToArray())
    {
    }

    /// <summary>The hosts the design was made with (a copy takes the same ones).</summary>
    internal override IEnumerable<ICalcerHost> EnumerateChildren()
    {
        return GetParentHosts().ToArray();
    }

    /// <summary>A design keeps no derived rows of its own to rebuild: its values are its literals.</summary>
    internal override void RefreshValues()
    {
    }

    internal new virtual bool CanEdit => !DefaultFlag;

    /// <summary>
    /// Makes a copy of the design in the design list, as the beam and column designs make theirs (the copy constructor
    /// with the design's children and the design as source). It overrides the base's Duplicate, which the duplicate
    /// command calls on a CalcerBase.
    /// </summary>
    internal override void Duplicate()
    {
        new ColumnDesignLegacyJob(GetParent(), GetCommand(), GetName() + StringDecoder.GetString(994829646), EnumerateChildren(), this);
    }

    /// <summary>The materials the design may take.</summary>
    internal virtual CalcItem<ConvertedValue> TypedItems => null;

    /// <summary>The design's results as report rows; a design without checks has none.</summary>
    internal virtual IEnumerable<PropertyBag> CalculateResults(ICalcerHost host)
    {
        return Enumerable.Empty<PropertyBag>();
    }
}
