using System.Collections.Generic;

/// <summary>
/// The set's values under the names the summary report reads them by (BuildingSummarySection's
/// calculation part): its mode, its two numbers and its factor lines.
/// </summary>
internal sealed partial class SecondaryModel
{
    /// <summary>The set's mode: the one DynamicResult29 of the set, which the importer writes under ModeKey.</summary>
    internal static CalcerKey ResultKey => ModeKey;

    /// <summary>The first number of the set: the scale the importer reads from the set's title row.</summary>
    internal static CalcerKey FirstValueKey => ScaleKey;

    /// <summary>
    /// The second number of the set. No first-commit code writes it (the model text gives the set one number, the
    /// scale), so the report shows it as stored; a set reads 0 until something sets it.
    /// </summary>
    internal static readonly CalcerKey SecondValueKey = CalcerKey.Framework(typeof(SecondaryModel), "SecondValue", typeof(double));

    /// <summary>The factor lines of the set (one per load case), written by the report as "factor case".</summary>
    internal IEnumerable<FactorEntry> Entries => Children;

    /// <summary>The report reads the mode and both numbers of every set; a set made without them holds the defaults.</summary>
    partial void OnCreated()
    {
        // Tertiary is the importer's default mode (any unknown title falls back to it); the scale starts neutral.
        SetCalcerLiteral(ModeKey, false, new DynamicResult29(TitleMode.Tertiary));
        SetCalcerLiteral(ScaleKey, false, 1d);
        SetCalcerLiteral(SecondValueKey, false, 0d);
    }
}
