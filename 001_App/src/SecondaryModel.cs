using System;
using Dialogs;

/// <summary>
/// A load-factor set of the model (its SecondaryItems): a named set with a title mode and a scale, and one
/// factor line per load case (Children). The model makes one with the default factors (dead 1.2 ...);
/// the model-text importer sets its mode and scale and adds the lines it reads.
/// </summary>
[Serializable]
internal sealed partial class SecondaryModel : CalcerBase
{
    internal static readonly CalcerKey ModeKey = CalcerKey.Framework(typeof(SecondaryModel), "Mode", typeof(DynamicResult29));

    internal static readonly CalcerKey ScaleKey = CalcerKey.Framework(typeof(SecondaryModel), "Scale", typeof(double));

    internal readonly CalcerCollection<FactorEntry> Children;

    internal SecondaryModel(CalcerNode owner, AnnotationToolCommand command, string name, params ICalcerHost[] hosts)
        : base(owner, command, name, hosts)
    {
        Children = new CalcerCollection<FactorEntry>(this, true, GetContext());
        OnCreated();
    }

    partial void OnCreated();

    /// <summary>Adds a factor line for the load case, as the mass source's SetWeight adds its line.</summary>
    internal void SetFactor(LoadCaseElement loadCase, double factor)
    {
        new FactorEntry(Children, GetCommand(), this, loadCase, factor);
    }
}
