using System;

/// <summary>
/// An item of the building's panel list (AnnotationToolCommand.AuxiliaryItems; the openings of the defaults, OpeningBase):
/// a record like the area and wall sections beside it (RequestHandlerBase, PersistentBase), listed with them among the
/// drawing's entity records (ItemRegistry.GetEntityRecords).
/// </summary>
[Serializable]
internal abstract class PanelItem : EntityRecord
{
    /// <summary>Load mode 1 and written on run, as the area sections (RequestHandlerBase).</summary>
    internal PanelItem(CalcerNode owner, AnnotationToolCommand command, string name) : base(owner, command, name, (LoadMode2)1, true)
    {
    }
}
