using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

/// <summary>
/// The base of the member designs of the model's design list (beam designs ...): a named design
/// with its strength factor, its material and two options; the width and depth it designs for
/// are its keys. The designs made with the model are the default ones (DefaultFlag) and cannot be
/// edited.
/// </summary>
[Serializable]
internal class ColumnDesignLegacyJob : CalcerBase
{
    internal static readonly CalcerKey WidthKey = Key("Width", typeof(double));
    internal static readonly CalcerKey DepthProperty = Key("Depth", typeof(double));
    internal static readonly CalcerKey FactorKey = Key("Factor", typeof(double));
    internal static readonly CalcerKey MaterialKey = Key("Material", typeof(ConcreteMaterial));
    internal static readonly CalcerKey PrimaryOptionKey = Key("PrimaryOption", typeof(bool));
    internal static readonly CalcerKey SecondaryOptionKey = Key("SecondaryOption", typeof(bool));

    /// <summary>The name the drawing reads the width key by.</summary>
    internal static CalcerKey apdm => WidthKey;

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(ColumnDesignLegacyJob), name, valueType);
    }

    /// <summary>A design made with the model (not editable).</summary>
    internal bool DefaultFlag;

    internal ColumnDesignLegacyJob(CalcerNode parent, AnnotationToolCommand command, string name, double factor, ConvertedValue material, bool primaryOption, bool secondaryOption) : base(parent, command)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
        SetCalcerLiteral(FactorKey, false, factor);
        SetCalcerLiteral(MaterialKey, false, material);
        SetCalcerLiteral(PrimaryOptionKey, false, primaryOption);
        SetCalcerLiteral(SecondaryOptionKey, false, secondaryOption);
    }

    /// <summary>A copy of the source design under a new name.</summary>
    internal ColumnDesignLegacyJob(CalcerNode parent, AnnotationToolCommand command, string name, IEnumerable<ICalcerHost> hosts, CalcerBase source) : base(parent, command, name, source, (hosts ?? Enumerable.Empty<ICalcerHost>()).ToArray())
    {
    }

    internal new virtual bool CanEdit => !DefaultFlag;

    /// <summary>Makes a copy of the design in the design list.</summary>
    internal virtual void Duplicate()
    {
    }

    /// <summary>The materials the design may take.</summary>
    internal virtual CalcItem<ConvertedValue> TypedItems => null;

    /// <summary>The design's results as report rows; a design without checks has none.</summary>
    internal virtual IEnumerable<PropertyBag> CalculateResults(ICalcerHost host)
    {
        return Enumerable.Empty<PropertyBag>();
    }
}
