/*
 * Annotation is a scene object whose position is held by one AnnotationAnchor in anchorHolder. The
 * constructor builds that anchor between two building elements and sets the initial literal
 * values. SetAnchor and SetSplitAnchor look for an anchor on another scene object with the same
 * offsets, head and level, and link the new anchor to it. The Calculate methods move the anchor's
 * point, get or create an annotation at the result on a target element, and push this annotation's
 * properties into it through MergeFrom. CollectState supplies the property items for the editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using devDept.Geometry;
using Microsoft.CSharp.RuntimeBinder;

[Serializable]
internal sealed partial class Annotation : SceneObject
{
    /// <summary>
    /// Holds the single anchor; SetAnchor and SetSplitAnchor remove the old item before storing a
    /// new one, and GetAnchor, GetChildObjects and every Calculate method read it.
    /// </summary>
    private CalcerHolder<AnnotationAnchor> anchorHolder;

    internal Annotation(
        BuildingElement startElement,
        BuildingElement endElement,
        double firstElevation,
        double secondElevation,
        BuildingLevel head,
        int index,
        CalcerScope scope,
        bool hidden = false)
        : base(
            startElement.GetOwnedElements(),
            false,
            startElement,
            scope,
            false,
            true,
            hidden,
            new Dialogs.ICalcerHost[] { startElement.GetToolCommand().GetHost() })
    {
        // Must run before SetSplitAnchor, which reads and replaces the holder's item.
        anchorHolder = new CalcerHolder<AnnotationAnchor>(this, GetScope(), true, false);
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994640129));
        SetSplitAnchor(startElement, endElement, firstElevation, secondElevation, head, index);
        // Children start as an empty array, so MergeFrom always has a list to enumerate.
        SetCalcerLiteral(PropertyChildren, false, new ProfileFeature2[0]);
        // Runs last, after the anchor and literals exist, with this annotation as the only object
        // passed.
        GetToolCommand().ApplyBindings(PrilaFens.WinMain.MBuilding, new SceneObject[] { this });
    }

    /// <summary>
    /// Each column is registered against the Annotation type. This one holds a DynamicResult11
    /// value, and both trailing flags are false, as on every column here except PropertyChildren.
    /// </summary>
    internal static readonly CalcerColumn PropertyStyle = new CalcerColumn(
        typeof(Annotation),
        new CalcerDescriptor(
            new ResourceKey((byte)11, StringDecoder.GetString(994640170)),
            StringDecoder.GetString(994640351),
            StringDecoder.GetString(994640366),
            StringDecoder.GetString(994640269),
            default((bool, byte, byte, byte, byte)?)),
        typeof(DynamicResult11),
        null,
        false,
        false);

    internal static readonly CalcerColumn PropertyTopOffset = new CalcerColumn(
        typeof(Annotation),
        new CalcerDescriptor(
            new ResourceKey((byte)11, StringDecoder.GetString(994640276)),
            StringDecoder.GetString(994639945),
            StringDecoder.GetString(994639967),
            StringDecoder.GetString(994640269),
            default((bool, byte, byte, byte, byte)?)),
        typeof(DynamicResult13),
        null,
        false,
        false);

    internal static readonly CalcerColumn PropertyFormat = new CalcerColumn(
        typeof(Annotation),
        new CalcerDescriptor(
            new ResourceKey((byte)11, StringDecoder.GetString(994639982)),
            StringDecoder.GetString(994639875),
            StringDecoder.GetString(994639918),
            StringDecoder.GetString(994640269),
            default((bool, byte, byte, byte, byte)?)),
        typeof(DynamicResult12),
        null,
        false,
        false);

    /// <summary>
    /// Boolean column; unlike the others it passes an empty string as its third descriptor text.
    /// </summary>
    internal static readonly CalcerColumn PropertyLabelVisible = new CalcerColumn(
        typeof(Annotation),
        new CalcerDescriptor(
            new ResourceKey((byte)11, StringDecoder.GetString(994640075)),
            StringDecoder.GetString(994640124),
            string.Empty,
            StringDecoder.GetString(994640269),
            default((bool, byte, byte, byte, byte)?)),
        typeof(bool),
        null,
        false,
        false);

    /// <summary>
    /// The children column holds an IList, and both trailing flags are true.
    /// </summary>
    internal static readonly CalcerColumn PropertyChildren = new CalcerColumn(
        typeof(Annotation),
        new CalcerDescriptor(
            new ResourceKey((byte)11, StringDecoder.GetString(994640003)),
            StringDecoder.GetString(994745018),
            StringDecoder.GetString(994656631),
            StringDecoder.GetString(994640269),
            default((bool, byte, byte, byte, byte)?)),
        typeof(IList),
        null,
        true,
        true);

    internal AnnotationAnchor GetAnchor()
    {
        return anchorHolder.GetItem();
    }

    /// <summary>
    /// Returns a one-element array with the anchor, which is what the Matches scans in SetAnchor
    /// and SetSplitAnchor find on other objects.
    /// </summary>
    internal override IEnumerable<object> GetChildObjects()
    {
        return new AnnotationAnchor[] { anchorHolder.GetItem() };
    }

    public override string ToString()
    {
        // Subtracting int.MinValue shifts the serial number, so int.MinValue + 5 is shown as 5.
        return StringDecoder.GetString(994640052) + (SerialNumber - int.MinValue).ToString() + StringDecoder.GetString(994836406);
    }

    internal void SetAnchor(BuildingElement startStory, double startElevation, double endElevation, BuildingLevel head, int index, BuildingElement reference)
    {
        // FirstOrDefault, so level is null when no story's children cache contains the element;
        // the null is still passed on to the offset computations.
        StoryInfo level = ((IEnumerable<StoryInfo>)startStory.GetToolCommand().ElementRules)
            .FirstOrDefault(x => ((IEnumerable<object>)x.GetChildrenCache()).Contains(startStory));

        bool Matches(object candidate)
        {
            // Offsets are compared with exact double equality, so a value that differs only by
            // rounding does not match.
            AnnotationAnchor anchor = candidate as AnnotationAnchor;
            return anchor != null
                && anchor.ComputeOffsetX(level, false) == startElevation
                && anchor.ComputeOffsetY(level, false) == endElevation
                && ReferenceEquals(anchor.GetEffectiveHead(), head)
                && anchor.GetCachedLevel() == index;
        }

        AnnotationAnchor matchedAnchor = null;
        // ToArray snapshots the non-annotation items, but the trailing Where stays lazy and is
        // evaluated again by each FirstOrDefault below.
        IEnumerable<SceneObject> candidates = startStory.GetToolCommand().SelectAllItems()
            .Where(x => !(x is Annotation))
            .ToArray()
            .Where(x => x.GetChildObjects().Any(Matches));

        // Picks an owner by type priority: a NodeMerger with chainedParts, then an ArcEntity, any
        // NodeMerger, an IFlaggedElement, and finally an ITagged. For example, with an ArcEntity
        // and an unchained NodeMerger present, the ArcEntity wins. A candidate of none of these
        // types is never chosen.
        SceneObject owner = candidates.FirstOrDefault(x => x is NodeMerger merger && merger.chainedParts)
            ?? candidates.FirstOrDefault(x => x is ArcEntity)
            ?? candidates.FirstOrDefault(x => x is NodeMerger)
            ?? candidates.FirstOrDefault(x => x is IFlaggedElement)
            ?? candidates.FirstOrDefault(x => x is ITagged);

        if (owner != null)
        {
            // Stays null when no owner is found, and the new anchor is then built without a linked
            // anchor.
            matchedAnchor = owner.GetChildObjects().Where(Matches).Cast<AnnotationAnchor>().FirstOrDefault();
        }
        // The previous anchor is removed before it is replaced, so the holder never keeps two
        // anchors.
        if (anchorHolder.GetItem() != null)
        {
            anchorHolder.GetItem().Remove();
        }
        // Only matchedAnchor links this anchor to the owner's anchor. The true/false flag pair
        // after it is the reverse of the one SetSplitAnchor passes.
        anchorHolder.SetItem(new AnnotationAnchor(this, GetToolCommand(), null, startElevation, endElevation, head, index, false, true, false, matchedAnchor, true, false, 0d));
    }

    internal void SetSplitAnchor(BuildingElement firstElement, BuildingElement secondElement, double firstElevation, double secondElevation, BuildingLevel head, int index)
    {
        StoryInfo firstStory = ((IEnumerable<StoryInfo>)firstElement.GetToolCommand().ElementRules)
            .FirstOrDefault(x => ((IEnumerable<object>)x.GetChildrenCache()).Contains(firstElement));
        StoryInfo secondStory = ((IEnumerable<StoryInfo>)secondElement.GetToolCommand().ElementRules)
            .FirstOrDefault(x => ((IEnumerable<object>)x.GetChildrenCache()).Contains(secondElement));
        // Both stories must be found, because a null story throws here. If the first story's order
        // is 3 and the second's is 1, spanLength is 2, so index 0 only matches anchors whose
        // cached level is 2.
        int spanLength = firstStory.GetOrder() - secondStory.GetOrder();

        bool Matches(object candidate)
        {
            AnnotationAnchor anchor = candidate as AnnotationAnchor;
            // Offsets are measured against secondStory, not the first element's story.
            return anchor != null
                && anchor.ComputeOffsetX(secondStory, false) == firstElevation
                && anchor.ComputeOffsetY(secondStory, false) == secondElevation
                && ReferenceEquals(anchor.GetEffectiveHead(), head)
                && anchor.GetCachedLevel() == index + spanLength;
        }

        AnnotationAnchor matchedAnchor = null;
        // Only the second element's children are searched, whereas SetAnchor scans every item of
        // the tool command.
        IEnumerable<SceneObject> candidates = secondElement.GetChildren()
            .Where(x => !(x is Annotation))
            .ToArray()
            .Where(x => x.GetChildObjects().Any(Matches));

        SceneObject owner = candidates.FirstOrDefault(x => x is NodeMerger merger && merger.chainedParts)
            ?? candidates.FirstOrDefault(x => x is ArcEntity)
            ?? candidates.FirstOrDefault(x => x is NodeMerger)
            ?? candidates.FirstOrDefault(x => x is IFlaggedElement)
            ?? candidates.FirstOrDefault(x => x is ITagged);

        if (owner != null)
        {
            matchedAnchor = owner.GetChildObjects().Where(Matches).Cast<AnnotationAnchor>().FirstOrDefault();
        }
        if (anchorHolder.GetItem() != null)
        {
            anchorHolder.GetItem().Remove();
        }
        // The raw index is stored, without the spanLength shift used in matching.
        anchorHolder.SetItem(new AnnotationAnchor(this, GetToolCommand(), null, firstElevation, secondElevation, head, index, false, true, false, matchedAnchor, false, true, 0d));
    }

    internal override SceneObject Calculate(double dx, double dy, BuildingElement target)
    {
        // Shifts the anchor point by dx and dy: an anchor at (2, 3) with dx 1 and dy -1 asks the
        // target for a node at (3, 2) with the same head and level.
        Annotation moved = target.FindOrCreateNode(GetAnchor().GetX() + dx, GetAnchor().GetY() + dy, GetAnchor().GetCachedHead(), GetAnchor().GetCachedLevel());
        // Properties are pushed only into a different annotation; the result may be null, or this
        // object itself.
        if (moved != null && !ReferenceEquals(this, moved))
        {
            MergeFrom(moved);
        }
        return moved;
    }

    internal override SceneObject CalculateAt(Point2D origin, double angle, BuildingElement target)
    {
        // The anchor point is placed relative to origin and angle by OffsetPoint before the target
        // lookup.
        Point2D point = AnnotationToolCommand.OffsetPoint(GetAnchor().GetX(), GetAnchor().GetY(), origin, angle);
        Annotation moved = target.FindOrCreateNode(point.X, point.Y, GetAnchor().GetCachedHead(), GetAnchor().GetCachedLevel());
        if (moved != null && !ReferenceEquals(this, moved))
        {
            MergeFrom(moved);
        }
        return moved;
    }

    internal override SceneObject CalculateOnSegment(Segment2D segment, BuildingElement target)
    {
        // The anchor point is projected onto the segment, and the target node is found or created
        // there.
        Point2D point = AnnotationToolCommand.ProjectOntoSegment(GetAnchor().GetX(), GetAnchor().GetY(), segment);
        Annotation moved = target.FindOrCreateNode(point.X, point.Y, GetAnchor().GetCachedHead(), GetAnchor().GetCachedLevel());
        if (moved != null && !ReferenceEquals(this, moved))
        {
            MergeFrom(moved);
        }
        return moved;
    }

    /// <summary>
    /// Copies from this annotation into other, not the other way round. The base merge runs for any
    /// non-null object, while the annotation-specific columns are copied only when other is an
    /// Annotation.
    /// </summary>
    internal override void MergeFrom(SceneObject other)
    {
        if (other == null)
        {
            return;
        }
        base.MergeFrom(other);
        if (!(other is Annotation))
        {
            return;
        }
        // Each scalar column is copied with the name of the member used to set it on the target.
        CopyPropertyTo(other, PropertyStyle, StringDecoder.GetString(994640707));
        CopyPropertyTo(other, PropertyTopOffset, StringDecoder.GetString(994640724));
        CopyPropertyTo(other, PropertyFormat, StringDecoder.GetString(994640745));
        CopyPropertyTo(other, PropertyLabelVisible, StringDecoder.GetString(994640738));

        // A fresh array is built, so other does not share this annotation's list object. An entry
        // that is not a ChildItem2 makes the foreach cast throw.
        IList children = GetCalcerLiteral(PropertyChildren);
        List<ChildItem2> items = new List<ChildItem2>();
        foreach (ChildItem2 item in children)
        {
            items.Add(item);
        }
        other.SetCalcerLiteral(PropertyChildren, false, items.ToArray());
    }

    /// <summary>
    /// An active FilterContext for the column takes precedence and writes itself to the target.
    /// Otherwise the literal value is set by a dynamic call, and a null literal is skipped.
    /// </summary>
    private void CopyPropertyTo(SceneObject target, CalcerColumn column, string setterName)
    {
        FilterContext context = FindValue(column);
        if (context != null)
        {
            context.WriteTo(target, column);
            return;
        }
        dynamic value = GetCalcerLiteral(column);
        if (value != null)
        {
            // The call site is created on every call and binds setterName at run time against
            // target's actual type, with the arguments (column, false, value) and the result
            // discarded.
            CallSite<Action<CallSite, SceneObject, CalcerColumn, bool, object>> setter =
                CallSite<Action<CallSite, SceneObject, CalcerColumn, bool, object>>.Create(
                    Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(
                        CSharpBinderFlags.ResultDiscarded,
                        setterName,
                        null,
                        typeof(Annotation),
                        new[]
                        {
                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                        }));
            setter.Target(setter, target, column, false, (object)value);
        }
    }

    protected override void CollectState(Dictionary<object, Dialogs.IPropertyItem> state)
    {
        // The base items come first, then the anchor's own properties and value column, then the
        // style, top offset, format, label visibility, parent and children items, in that order.
        base.CollectState(state);
        foreach (Dialogs.IPropertyItem item in GetAnchor().GetProperties())
        {
            AddItem(item);
        }
        AddItem(GetAnchor().CreateValueColumn());
        AddItem(CreateStyleItem());
        AddItem(CreateTopOffsetItem());
        AddItem(CreateFormatItem());
        AddItem(CreateLabelVisibleItem());
        AddItem(CreateParentItem());
        AddItem(CreateChildrenItem());
    }

    internal CalcItem<DynamicResult11> CreateStyleItem()
    {
        // GetOrCreate takes its options from the tool command; style and children pass false where
        // top offset, format and parent pass true, each followed by its own text.
        return CalcItem<DynamicResult11>.GetOrCreate(false, PropertyStyle, PropertyStyle, this, false, true, GetToolCommand().GetStyleOptions(), ColumnMode.Standard, false, true, true, false, true, GetScope(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Standard, null, false, null);
    }

    internal CalcItem<DynamicResult13> CreateTopOffsetItem()
    {
        return CalcItem<DynamicResult13>.GetOrCreate(false, PropertyTopOffset, PropertyTopOffset, this, false, true, GetToolCommand().GetTopOffsetOptions(), ColumnMode.Standard, false, true, true, false, true, GetScope(), CaseTexts, true, StringDecoder.GetString(994670879), ButtonStyle.Standard, null, false, null);
    }

    internal CalcItem<DynamicResult12> CreateFormatItem()
    {
        return CalcItem<DynamicResult12>.GetOrCreate(false, PropertyFormat, PropertyFormat, this, false, true, GetToolCommand().GetFormatOptions(), ColumnMode.Standard, false, true, true, false, true, GetScope(), CaseTexts, true, StringDecoder.GetString(994670879), ButtonStyle.Standard, null, false, null);
    }

    internal AlignmentProperty CreateLabelVisibleItem()
    {
        return AlignmentProperty.GetOrCreate(PropertyLabelVisible, PropertyLabelVisible, this, false, true, ColumnMode.Standard, false, true, true, false, true, GetScope(), CaseTexts, ButtonStyle.Standard, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal CalcItem<ItemCalcer> CreateParentItem()
    {
        return CalcItem<ItemCalcer>.GetOrCreate(false, SceneObject.ParentProperty, SceneObject.ParentProperty, this, false, true, GetToolCommand().GetParentOptions(), ColumnMode.Standard, false, true, true, false, true, GetScope(), CaseTexts, true, StringDecoder.GetString(994670879), ButtonStyle.Standard, null, false, null);
    }

    internal CalcItem<ChildItem2> CreateChildrenItem()
    {
        // Only this item passes true as its first argument, and it also turns off two of the flags
        // that the other items set to true; its options come from the child templates.
        return CalcItem<ChildItem2>.GetOrCreate(true, PropertyChildren, PropertyChildren, this, false, true, GetToolCommand().GetChildTemplates().AsOptions(), ColumnMode.Standard, false, false, false, false, true, GetScope(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Standard, null, false, null);
    }

    internal void RemoveAnnotation(Annotation annotation)
    {
        // Removes the given annotation from the source info; it need not be this one.
        GetSourceInfo().RemoveElement(annotation);
    }

    internal override bool MatchesOther(SceneObject other)
    {
        Annotation annotation = other as Annotation;
        // Two annotations match only when their anchors report the same geometry; any other type
        // never matches.
        return annotation != null && GetAnchor().IsSameGeometry(annotation.GetAnchor());
    }

    /// <summary>
    /// Intentionally empty: build options have no effect on an annotation.
    /// </summary>
    internal override void ApplyContext(BuildOptions options)
    {
    }
}
