/*
 * Models a closed polygon hatch whose corners come from weighted entries, with each entry's amount
 * as X and weight as Y. The constructor normalizes the winding, builds one corner per entry and
 * then one edge per neighbouring pair plus a closing edge, so edges and corners are equal in
 * number. Sheet, offset, tolerance, label and comment live as literals and become property rows in
 * CollectState. MergeFrom carries the sheet reference to another hatch, and MatchesOther compares
 * corner placements regardless of starting corner or direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using devDept.Geometry;
using Dialogs;

/// <summary>
/// A closed hatched region defined by an ordered set of corner points.
/// </summary>
[Serializable]
internal sealed class HatchEntity : SceneObject
{
    internal List<CornerPoint> Nodes;
    /// <summary>
    /// For n corners there are n edges: edge i joins corner i to corner i+1, and edge n-1 joins the
    /// last corner back to the first.
    /// </summary>
    internal CalcerList<SectionEdge> Edges;

    internal HatchEntity(BuildingElement owner, EditContext context, DesignSheet sheet, params WeightedEntry[] entries)
        : base(owner.GetOwnedElements(), false, owner, context, true, true, false, Array.Empty<ICalcerHost>())
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994629722));
        SetCalcerLiteral(ReferenceLiteral, false, sheet);
        SetCalcerLiteral(ToleranceLiteral, false, (object)500d);
        SetCalcerLiteral(OffsetLiteral, false, (object)0d);
        SetCalcerLiteral(CalcerKeys2.CommentKey, false, null);
        // A closed region needs at least three corners; two or fewer entries raise a plain
        // Exception.
        if (entries.Length < 3)
        {
            throw new Exception(StringDecoder.GetString(994629641));
        }
        Nodes = new List<CornerPoint>();
        // Corner points are always stored in clockwise order.
        if (!AnnotationToolCommand.IsClockwise(entries.Select(entry => new Point3D(entry.GetAmount(), entry.GetWeight(), 0d)).ToArray(), 500d))
        {
            entries = entries.Reverse().ToArray();
        }
        for (int index = 0; index < entries.Length; index++)
        {
            Nodes.Add(new CornerPoint(this, GetCommand(), null, entries[index].GetAmount(), entries[index].GetWeight(), entries[index].GetCategory(), entries[index].GetIndex(), false, true, false, null, false, false, 0d));
        }
        Edges = new CalcerList<SectionEdge>(this, false, GetContext());
        for (int index = 0; index < entries.Length - 1; index++)
        {
            // Each edge index equals the position of its first corner; with four corners this loop
            // builds edges 0 to 2 and the closing edge gets index 3.
            new SectionEdge(Edges, GetCommand(), this, Nodes[index], Nodes[index + 1], index, 0d, Array.Empty<ICalcerHost>());
        }
        // Closing edge from the last corner back to the first one.
        new SectionEdge(Edges, GetCommand(), this, Nodes.Last(), Nodes.First(), entries.Length - 1, 0d, Array.Empty<ICalcerHost>());
    }

    internal static readonly LiteralKey ReferenceLiteral = new LiteralKey(typeof(HatchEntity), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994629677)), StringDecoder.GetString(994768236), StringDecoder.GetString(994672177), StringDecoder.GetString(994629722), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(DesignSheet), null, false, false);

    internal static readonly TypedValueNode OffsetLiteral = new TypedValueNode(typeof(HatchEntity), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994629830)), StringDecoder.GetString(994629883), StringDecoder.GetString(994629791), StringDecoder.GetString(994629722), default(ValueTuple<bool, byte, byte, byte, byte>?)), AnnotationToolCommand.Standard3, null, null);

    internal static readonly TypedValueNode ToleranceLiteral = new TypedValueNode(typeof(HatchEntity), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994630464)), StringDecoder.GetString(994630517), StringDecoder.GetString(994630403), StringDecoder.GetString(994630606), default(ValueTuple<bool, byte, byte, byte, byte>?)), AnnotationToolCommand.Standard3, null, null);

    internal override IEnumerable<object> GetChildren4()
    {
        return Nodes;
    }

    internal IEnumerable<SectionEdge> GetSegments()
    {
        return Edges;
    }

    public override string ToString()
    {
        // The serial number is shifted by int.MinValue before printing, so a SerialNumber equal to
        // int.MinValue prints as 0.
        return StringDecoder.GetString(994630615) + (SerialNumber - int.MinValue).ToString() + StringDecoder.GetString(994836406);
    }

    /// <summary>
    /// A hatch yields no object from a coordinate pair, from a point and distance, or from a
    /// segment; all three of these overrides return null.
    /// </summary>
    internal override SceneObject Calculate(double x, double y, BuildingElement element)
    {
        return null;
    }

    internal override SceneObject CalculateAt(Point2D point, double distance, BuildingElement element)
    {
        return null;
    }

    internal override SceneObject CalculateOnSegment(Segment2D segment, BuildingElement element)
    {
        return null;
    }

    internal override void MergeFrom(SceneObject other)
    {
        if (other == null)
        {
            return;
        }
        base.MergeFrom(other);
        // The base merge applies to any scene object, but the sheet reference is carried over only
        // when the other object is also a hatch.
        if (!(other is HatchEntity))
        {
            return;
        }
        FilterContext filter = FindValue(ReferenceLiteral);
        // When a filter value is found for the reference, it writes that value to the other hatch
        // and the stored literal is not copied.
        if (filter != null)
        {
            filter.WriteTo(other, ReferenceLiteral);
            return;
        }
        dynamic value = GetCalcerLiteral(ReferenceLiteral);
        // A null reference is not copied, so the other hatch keeps its own sheet.
        if (value != null)
        {
            other.SetCalcerLiteral(ReferenceLiteral, false, value);
        }
    }

    protected override void CollectState(Dictionary<object, PropertyEntry> items)
    {
        string label = GetCalcerLiteral(CalcerKeys2.Label2) as string;
        // The caption row appears only when the label is neither null nor empty; the other five
        // rows are always added.
        if (label != null && label != string.Empty)
        {
            AddItem(CaptionRow());
        }
        AddItem(CreateNameParameter());
        AddItem(CreateOffsetParameter());
        AddItem(CreateSegmentsParameter());
        AddItem(CreateToleranceParameter());
        AddItem(CreateLabelParameter());
    }

    internal CalcItem<DesignSheet> CreateNameParameter()
    {
        // Unlike the other rows, this one is keyed by the pair of the reference literal and the
        // HatchEntity type, and its choices are the command's design sheets.
        return CalcItem<DesignSheet>.GetOrCreate(false, new ValueTuple<LiteralKey, Type>(ReferenceLiteral, typeof(HatchEntity)), ReferenceLiteral, this, false, true, GetCommand().DesignSheets, ColumnMode.Split, false, true, true, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateToleranceParameter()
    {
        return DoublePropertyItem.GetOrCreate(ToleranceLiteral, ToleranceLiteral, this, false, true, ColumnMode.Split, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateOffsetParameter()
    {
        return DoublePropertyItem.GetOrCreate(OffsetLiteral, OffsetLiteral, this, false, true, ColumnMode.Split, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    public SortedObservableList<SectionEdge> CreateSegmentsParameter()
    {
        return SortedObservableList<SectionEdge>.GetOrCreate(new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994630644)), StringDecoder.GetString(994630569), StringDecoder.GetString(994630589), StringDecoder.GetString(994629722), default(ValueTuple<bool, byte, byte, byte, byte>?)), Edges, true, CaseTextSource, false, false, ViewMode.Grid, null, null, null, null, false);
    }

    internal AlignmentProperty CreateLabelParameter()
    {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.CommentKey, CalcerKeys2.CommentKey, this, false, true, ColumnMode.Wide, true, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    /// <summary>
    /// Two hatches match when they have the same corners, starting anywhere and running either way round.
    /// </summary>
    internal override bool MatchesOther(SceneObject other)
    {
        int count;
        bool matches;
        int forward, backward;
        HatchEntity hatch = other as HatchEntity;
        if (hatch != null)
        {
            // Hatches with different corner counts never match, and equal counts keep the wrapped
            // indices below inside both lists.
            if (Nodes.Count != hatch.Nodes.Count)
            {
                return false;
            }
            matches = true;
            count = Nodes.Count;
            // Tries each rotation of the other hatch: with corners A, B, C here and B, C, A there,
            // start 2 maps corner 0 to index 2, which holds A, and all three match.
            for (int start = 0; start < count; start++)
            {
                matches = true;
                for (forward = 0; forward < count; forward++)
                {
                    if (!Nodes[forward].IsSamePlacement(hatch.Nodes[WrapIndex(forward + start, count)]))
                    {
                        matches = false;
                        break;
                    }
                }
                if (matches)
                {
                    return true;
                }
            }
            // Walks this hatch's corners from last to first against each rotation of the other, so
            // A, B, C matches C, B, A at start 0.
            for (int start = 0; start < count; start++)
            {
                matches = true;
                for (backward = 0; backward < count; backward++)
                {
                    if (!Nodes[count - 1 - backward].IsSamePlacement(hatch.Nodes[WrapIndex(backward + start, count)]))
                    {
                        matches = false;
                        break;
                    }
                }
                if (matches)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private int WrapIndex(int index, int count)
    {
        // Callers pass at most 2 × count − 2, since index and start are each below count, so one
        // subtraction is enough; with count 4, index 5 becomes 1.
        if (index < count)
        {
            return index;
        }
        return index - count;
    }

    /// <summary>
    /// Build options have no effect on a hatch.
    /// </summary>
    internal override void ApplyContext(BuildOptions options)
    {
    }
}
