using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

/// <summary>
/// A group of sections of a drawing built from a section definition: the section it starts from
/// (primary) and the one it is combined with (secondary) are values of the group.
/// The group is itself a section of the drawing (a NamedItem3): the sub-section tool offers the
/// drawing's sections beside it, and its grips are picked on it as on any section.
/// </summary>
[Serializable]
internal class CalcerKeys3 : NamedItem3
{
    internal static readonly CalcerKey CalcerKeyPrimary = CalcerKey.Framework(typeof(CalcerKeys3), "Primary", typeof(object));
    internal static readonly CalcerKey CalcerKeySecondary = CalcerKey.Framework(typeof(CalcerKeys3), "Secondary", typeof(object));
    internal static readonly CalcerKey DefinitionKey = CalcerKey.Framework(typeof(CalcerKeys3), "Definition", typeof(object));

    internal CalcerKeys3(CalcerNode owner, AnnotationToolCommand command, string name, object definition, params ICalcerHost[] hosts) : base(owner, command, name, null)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
        SetCalcerLiteral(DefinitionKey, false, definition);
        // As a section, the group is built from its definition (NamedItem3.GetCalcValue).
        if (definition is ConvertedValue value)
        {
            SetCalcerLiteral(CalcValueKey, false, value);
        }
        Placements = new CalcerList<PlacedItem>(this, false, GetContext(), false);
    }

    /// <summary>The places of the group's members, in the order they were placed.</summary>
    internal readonly CalcerList<PlacedItem> Placements;

    /// <summary>
    /// Places a member (a section, an area, a design group) in the group: along the group from
    /// start over length (reversed when mirrored), at (x, y) turned by angle degrees, drawn with
    /// the pens given (none: the group's own).
    /// </summary>
    internal PlacedItem Place(CalcerBase member, double start, double length, bool mirrored, double x, double y, double angle, CalcerRecord pens)
    {
        return new PlacedItem(Placements, GetCommand(), member, start, length, mirrored, x, y, angle, pens);
    }

    /// <summary>Places the section the group is built from (at the origin, unturned as the caller gives it).</summary>
    internal PlacedItem Attach(CalcerBase member, double start, double length, bool mirrored, double x, double y, double angle, CalcerRecord pens)
    {
        return Place(member, start, length, mirrored, x, y, angle, pens);
    }

    /// <summary>
    /// Adds a section whose two grip points (sub1, sub2) are brought onto two grip points of the
    /// group (multi1, multi2): the placement keeps the four points, so it follows them when they move.
    /// </summary>
    internal PlacedItem AddSubSection(CalcerBase member, ICalcerHost sub1, ICalcerHost sub2, ICalcerHost multi1, ICalcerHost multi2, double start, double length, bool mirrored, double angle, CalcerRecord pens)
    {
        PlacedItem placed = Place(member, start, length, mirrored, 0d, 0d, angle, pens);
        placed.SetGrips(sub1, sub2, multi1, multi2);
        return placed;
    }

    /// <summary>The members placed in the group.</summary>
    internal override IEnumerable<ICalcerHost> EnumerateChildren()
    {
        return Placements.Cast<ICalcerHost>().ToArray();
    }

    /// <summary>The group's values follow its placements; nothing to refresh beyond them.</summary>
    internal override void RefreshValues()
    {
    }

    /// <summary>A group takes part while it is in its drawing (not removed).</summary>
    internal bool IsActive => !Verified && !Checking;
}
