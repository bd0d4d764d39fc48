using System;

/// <summary>
/// A chart load item of the command (ChartItemSource): like CalcElementBase among the request handlers,
/// it holds a factor (CaptionCalcer) and the load whose values the area loads read: its material or
/// section (MaterialKey / DimensionsKey, a ConvertedValue), the same load as an OperatorKind
/// (OperatorKindKey), and its configuration (ConfigKey).
/// </summary>
[Serializable]
internal sealed class MarkerPlot : PersistentBase
{
    internal static readonly CalcerKey MaterialKey = CalcerKey.Framework(typeof(MarkerPlot), "Material", typeof(ConvertedValue));
    internal static readonly CalcerKey DimensionsKey = CalcerKey.Framework(typeof(MarkerPlot), "Dimensions", typeof(ConvertedValue));
    internal static readonly CalcerKey OperatorKindKey = CalcerKey.Framework(typeof(MarkerPlot), "OperatorKind", typeof(OperatorKind));
    internal static readonly CalcerKey ConfigKey = CalcerKey.Framework(typeof(MarkerPlot), "Config", typeof(object));

    internal MarkerPlot(CalcerNode owner, AnnotationToolCommand command, string name, double factor, ConvertedValue load) : base(owner, command, name)
    {
        SetCalcerLiteral(EntityRecord.CaptionCalcer, false, factor);
        SetCalcerLiteral(MaterialKey, false, load);
        SetCalcerLiteral(DimensionsKey, false, load);
        SetCalcerLiteral(OperatorKindKey, false, load);
    }

    /// <summary>
    /// A wall section (the command's WallSections: the default wall, and the importer's new walls; it relinks existing
    /// ones as MarkerPlot through MaterialKey): like the slab's CalcElementBase, its thickness, its concrete and its
    /// shell kind as a ConfigRecord (the ConfigKey DynamicValue reads the Kind of).
    /// </summary>
    internal MarkerPlot(CalcerNode owner, AnnotationToolCommand command, string name, double thickness, ConvertedValue concrete, ShellKind kind) : this(owner, command, name, thickness, concrete)
    {
        SetCalcerLiteral(ConfigKey, false, new ConfigRecord(kind));
    }
}
