internal sealed partial class SlabCommand
{
    /// <summary>True once a validation found the slab's dimensions inconsistent (Validate records the error and marks the slab).</summary>
    internal bool IsMarkedInvalid { get; private set; }

    /// <summary>Marks the slab invalid after Validate has recorded its error.</summary>
    internal void MarkInvalid()
    {
        IsMarkedInvalid = true;
    }

    /// <summary>
    /// The text the slab's report row shows beside the text label: the section's own text (the
    /// value its text binder computes under CalcerBase.DisplayTextKey, as NamedItem3 shows it in its text row).
    /// </summary>
    internal string GetDescription()
    {
        return dje_zAJR4CMYNNAM2DF2_ejd as string ?? string.Empty;
    }
}
