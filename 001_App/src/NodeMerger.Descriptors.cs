/*
 * Builds the property rows that describe a NodeMerger and feeds them into the collected state.
 * CollectState calls BuildItems with comparison on, and BuildItems picks rows from three inputs:
 * the chainedParts flag, whether both operands report the same X and Y, and the compact-view
 * setting of App.Views.UIChanger. Each Create method returns one row bound to a single dependency
 * property of this object, and most take their choice list from GetCommand(). MatchesOther,
 * HasSameKey and the two IsListedByOwner checks compare this merger's operands or source against
 * other objects instead of building rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

internal sealed partial class NodeMerger : SceneObject, CalcerContracts.ISDD
{

    protected override void CollectState(Dictionary<object, Dialogs.IPropertyItem> state)
    {
        // Base state is collected before this type's rows are added.
        base.CollectState(state);
        // Comparison is always requested here, so the X/Y operand test in BuildItems runs on every
        // state collection and decides which row variants appear.
        foreach (var item in BuildItems(true))
        {
            AddPropertyItem(item);
        }
    }

    /// <summary>
    /// Returns a new list on each call, owned by the caller. With compare false, same stays false,
    /// so the Format row and the six-row trailing group are chosen. In compact view only Label
    /// (when chainedParts is set), Source, Weight (when matched) and Enabled can appear; for
    /// example, with chainedParts false, a non-matching source and compact view, the list holds
    /// exactly two rows.
    /// </summary>
    internal List<Dialogs.IPropertyItem> BuildItems(bool compare)
    {
        List<Dialogs.IPropertyItem> items = new List<Dialogs.IPropertyItem>();
        // Both operand checks must agree for same to be true. Only GetX and GetY are compared, and
        // the result picks between CreateDataItem and CreateFormatItem and between the two trailing row groups.
        bool same = compare ? PrimaryOperand.GetX() == SecondaryOperand.GetX() && PrimaryOperand.GetY() == SecondaryOperand.GetY() : false;
        // The Label row exists only while this flag is set. The same flag, negated, is passed to
        // most row builders below.
        if (chainedParts)
        {
            items.Add(CreateLabelItem());
        }
        // Source is added unconditionally; its value, read just below, also decides whether the
        // Weight row follows.
        items.Add(CreateSourceDescriptor());
        // The Weight row appears only when the selected source is a NamedItem3 whose name matches
        // one fixed string. Any other type, or null, skips it.
        var source = GetValue(SourceProperty) as NamedItem3;
        if (source != null && source.ReadName() == StringDecoder.GetString(994825198))
        {
            items.Add(CreateWeightItem());
        }
        items.Add(CreateEnabledItem());
        // In full view this block adds 14 rows, Visible through Target, with exactly one of Data
        // or Format chosen by same.
        if (!App.Views.UIChanger.IsCompact())
        {
            items.Add(CreateVisibleItem());
            items.Add(CreateRatioDescriptor());
            items.Add(CreateMinimumDescriptor());
            items.Add(CreateRotationItem());
            items.Add(CreateExtentDescriptor());
            items.Add(CreateScaleDescriptor());
            items.Add(CreateStretchDescriptor());
            items.Add(CreateOffsetDescriptor());
            items.Add(CreateCaptionItem());
            if (same)
            {
                items.Add(CreateDataItem());
            }
            else
            {
                items.Add(CreateFormatItem());
            }
            items.Add(CreateChoiceDescriptor());
            items.Add(CreateCommandDescriptor());
            items.Add(CreateParameterDescriptor());
            items.Add(CreateTargetDescriptor());
        }
        if (!App.Views.UIChanger.IsCompact())
        {
            // When the operands match, this group adds three rows, otherwise six. In full view,
            // with chainedParts set and a matching Weight source, the list holds 1+1+1+1+14+3 = 21
            // rows for matching operands and 24 for differing ones.
            if (same)
            {
                items.Add(CreateTagDescriptor());
                items.Add(CreateContentItem());
                items.Add(CreateHeaderItem());
            }
            else
            {
                items.Add(CreateDisplayDescriptor());
                items.Add(CreateGlyphItem());
                items.Add(CreateDirectionItem());
                items.Add(CreatePatternItem());
                items.Add(CreateColorItem());
                items.Add(CreateDisplacementItem());
            }
        }
        return items;
    }

    internal CalcItem<DynamicResult19> CreateTagDescriptor()
    {
        // Offers every DynamicResult19 value from GetAll() as choices, and passes false in the two
        // positions where the GetCommand()-based rows pass true and !chainedParts.
        return CalcItem<DynamicResult19>.GetOrCreate(false, TagProperty, TagProperty, this, false, true, DynamicResult19.GetAll(), ColumnMode.Fill, false, false, false, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.None, null, false, null);
    }

    internal DoublePropertyItem CreateContentItem()
    {
        // Both property arguments of the Content row are SpacingProperty.
        return DoublePropertyItem.GetOrCreate(SpacingProperty, SpacingProperty, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.None, null, false, null);
    }

    internal DoublePropertyItem CreateHeaderItem()
    {
        return DoublePropertyItem.GetOrCreate(HeaderProperty, HeaderProperty, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.None, null, false, null);
    }

    internal CalcItem<CurveDefinition> CreateDisplayDescriptor()
    {
        // Choices come from CurveDefinition.GetAll() rather than from GetCommand(), so this row's
        // list does not depend on the current command.
        return CalcItem<CurveDefinition>.GetOrCreate(false, DisplayProperty, DisplayProperty, this, false, true, CurveDefinition.GetAll(), ColumnMode.Fill, false, false, false, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.None, null, false, null);
    }

    internal DoublePropertyItem CreateGlyphItem()
    {
        return DoublePropertyItem.GetOrCreate(GlyphProperty, GlyphProperty, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.None, null, false, null);
    }

    internal CalcItem<NamedItem3> CreateSourceDescriptor()
    {
        // The row query builder is bound to the same GetCommand() context that supplies the source
        // column list.
        return CalcItem<NamedItem3>.GetOrCreate(false, SourceProperty, SourceProperty, this, false, true, GetCommand().ResultColumnsByCode(), ColumnMode.Fill, false, true, !chainedParts, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.None, null, false, new AnnotationToolCommand.RowQueryBuilder(GetCommand()));
    }

    internal DoublePropertyItem CreateEnabledItem()
    {
        // Like the command-based descriptors, this row passes !chainedParts, so that argument
        // flips whenever chainedParts does.
        return DoublePropertyItem.GetOrCreate(IsEnabledProperty, IsEnabledProperty, this, false, true, ColumnMode.Fill, false, true, !chainedParts, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.None, null, false, null);
    }

    internal DoublePropertyItem CreateVisibleItem()
    {
        return DoublePropertyItem.GetOrCreate(IsVisibleProperty, IsVisibleProperty, this, false, true, ColumnMode.Fill, false, true, !chainedParts, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.None, null, false, null);
    }

    internal CalcItem<CalcerKeys> CreateRatioDescriptor()
    {
        return CalcItem<CalcerKeys>.GetOrCreate(false, RatioProperty, RatioProperty, this, false, true, GetCommand().GetNumericParameters(), ColumnMode.Fill, false, true, !chainedParts, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.None, null, false, null);
    }

    internal CalcItem<CalcerKeys> CreateMinimumDescriptor()
    {
        // Differs from the Ratio row only in the true flag and the StringDecoder string passed
        // before ButtonStyle.None; both draw their choices from GetNumericParameters().
        return CalcItem<CalcerKeys>.GetOrCreate(false, MinimumProperty, MinimumProperty, this, false, true, GetCommand().GetNumericParameters(), ColumnMode.Fill, false, true, !chainedParts, false, true, GetPropertyContext(), CaseTextSource, true, StringDecoder.GetString(994648909), ButtonStyle.None, null, false, null);
    }

    internal CalcItem<ArcRecord> CreateExtentDescriptor()
    {
        return CalcItem<ArcRecord>.GetOrCreate(false, ExtentProperty, ExtentProperty, this, false, true, GetCommand().GetFlagParameters(), ColumnMode.Fill, false, true, !chainedParts, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.None, null, false, null);
    }

    internal CalcItem<DynamicResult16> CreateScaleDescriptor()
    {
        return CalcItem<DynamicResult16>.GetOrCreate(false, ScaleProperty, ScaleProperty, this, false, true, GetCommand().GetGridParameters(), ColumnMode.Fill, false, true, !chainedParts, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.None, null, false, null);
    }

    internal CalcItem<ChoiceParameter> CreateStretchDescriptor()
    {
        // As with Minimum, this row passes true and its own StringDecoder string before
        // ButtonStyle.None; Offset below follows the same pattern.
        return CalcItem<ChoiceParameter>.GetOrCreate(false, StretchProperty, StretchProperty, this, false, true, GetCommand().GetChoiceParameters(), ColumnMode.Fill, false, true, !chainedParts, false, true, GetPropertyContext(), CaseTextSource, true, StringDecoder.GetString(994797439), ButtonStyle.None, null, false, null);
    }

    internal CalcItem<DynamicResult21> CreateOffsetDescriptor()
    {
        return CalcItem<DynamicResult21>.GetOrCreate(false, OffsetProperty, OffsetProperty, this, false, true, GetCommand().GetTextParameters(), ColumnMode.Fill, false, true, !chainedParts, false, true, GetPropertyContext(), CaseTextSource, true, StringDecoder.GetString(994648928), ButtonStyle.None, null, false, null);
    }

    internal AlignmentProperty CreateLabelItem()
    {
        // Label differs from Caption only in the fourth argument, true here and false there; both
        // align left.
        return AlignmentProperty.GetOrCreate(LabelProperty, LabelProperty, this, true, true, ColumnMode.Fill, false, true, true, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateCaptionItem()
    {
        return AlignmentProperty.GetOrCreate(CaptionProperty, CaptionProperty, this, false, true, ColumnMode.Fill, false, true, true, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, HorizontalAlignment.Left);
    }

    internal CalcItem<ChildItem2> CreateChoiceDescriptor()
    {
        // The only descriptor passing true as its first argument; the child templates go through
        // Materialize() before being handed over as choices.
        return CalcItem<ChildItem2>.GetOrCreate(true, ChoiceProperty, ChoiceProperty, this, false, true, GetCommand().GetChildTemplates().Materialize(), ColumnMode.Fill, false, false, false, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.None, null, false, null);
    }

    internal CalcItem<CommandDescriptor> CreateCommandDescriptor()
    {
        // Command, Parameter and Target share one argument pattern, with true at the two positions
        // the other descriptors leave false, and differ only in the bound property and the
        // GetCommand() code list they offer.
        return CalcItem<CommandDescriptor>.GetOrCreate(false, CommandProperty, CommandProperty, this, false, true, GetCommand().GetConcreteFrameCodeItems(), ColumnMode.Fill, true, false, false, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.None, null, true, null);
    }

    internal CalcItem<CommandDescriptor> CreateParameterDescriptor()
    {
        return CalcItem<CommandDescriptor>.GetOrCreate(false, ParameterProperty, ParameterProperty, this, false, true, GetCommand().GetSteelFrameCodeItems(), ColumnMode.Fill, true, false, false, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.None, null, true, null);
    }

    internal CalcItem<CommandDescriptor> CreateTargetDescriptor()
    {
        return CalcItem<CommandDescriptor>.GetOrCreate(false, TargetProperty, TargetProperty, this, false, true, GetCommand().GetShearWallCodeItems(), ColumnMode.Fill, true, false, false, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.None, null, true, null);
    }

    internal override bool MatchesOther(SceneObject other)
    {
        var merger = other as NodeMerger;
        // Matching ignores operand order: if this merger holds A/B and the other holds B/A, the
        // second clause succeeds. A null or non-NodeMerger argument yields false.
        return merger != null && (PrimaryOperand.IsSameGeometry(merger.PrimaryOperand) && SecondaryOperand.IsSameGeometry(merger.SecondaryOperand) || SecondaryOperand.IsSameGeometry(merger.PrimaryOperand) && PrimaryOperand.IsSameGeometry(merger.SecondaryOperand));
    }

    internal override void ApplyContext(BuildOptions options)
    {
    }

    internal override IEnumerable<SceneObject> GetChildren()
    {
        // The merger reports itself as its single child.
        return new SceneObject[] { this };
    }

    internal bool HasSameKey()
    {
        // The GetCachedHead values must be the same instance, not just equal, and their GetCachedLevel values must
        // also be equal.
        return ReferenceEquals(PrimaryOperand.GetCachedHead(), SecondaryOperand.GetCachedHead()) && PrimaryOperand.GetCachedLevel() == SecondaryOperand.GetCachedLevel();
    }

    /// <summary>
    /// Checks whether GetSourceInfo() appears in the list the analysis spec returns. The list must be
    /// castable to IEnumerable&lt;object&gt;, otherwise the cast throws.
    /// </summary>
    private bool IsListedByOwner(FrameAnalysis analysis)
    {
        return analysis.Spec.GetChildrenCache().Contains(GetSourceInfo());
    }

    private bool IsListedByOwnerAlt(FrameAnalysis analysis)
    {
        // Performs the same containment test as IsListedByOwner.
        return analysis.Spec.GetChildrenCache().Contains(GetSourceInfo());
    }
}
