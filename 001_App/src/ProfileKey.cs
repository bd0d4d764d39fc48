/*
 * An abstract scene object that keeps seven keyed values: a member section, a grid sheet, a link
 * result, two numeric nodes, a list of child items and an argument set. Each value is shown
 * through a calc item. The constructor seeds six of the values with defaults; the link value is
 * left unset. ResetLiterals restores the summary value if it is missing. MergeFrom pushes every
 * value onto another object. CollectState builds one calc item per key, in a fixed order, through
 * Build methods; the section and grid-sheet builders are virtual so subclasses can replace them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dialogs;

/// <summary>
/// Abstract base; concrete subclasses supply the rest of the scene-object behaviour while
/// inheriting these seven keyed values.
/// </summary>
[Serializable]
internal abstract class ProfileKey : SceneObject
{
    /// <summary>
    /// The element must be non-null, since its command's host is fetched here and passed to the
    /// base as the single entry of the host array.
    /// </summary>
    internal ProfileKey(CalcNode node, bool isNew, BuildingElement element, CalcContext context, MemberSection section, bool external = false)
        : base(node, isNew, element, context, true, true, external, new ICalcerHost[] { element.GetCommand().GetHost() })
    {
        SetCalcerLiteral(IdentityLiteral, false, section);
        SetCalcerLiteral(PrimaryKeyLiteral, false, null);
        // Both numeric nodes start at double zero, matching the DoublePropertyItem builders that
        // display them.
        SetCalcerLiteral(CollectionLiteral, false, 0d);
        SetCalcerLiteral(ChildItemsLiteral, false, 0d);
        SetCalcerLiteral(SummaryLiteral, false, null);
        // The list starts as an empty array rather than null, so code that enumerates it sees no
        // items instead of a missing value.
        SetCalcerLiteral(ListLiteral, false, new ChildRef[0]);
    }

    #region Calcer Definitions
    /// <summary>
    /// Resource group 11 marks the CalcerKey entries here, and the TypedValueNode entries use group
    /// 12; the final two flags are false for every key except ListLiteral.
    /// </summary>
    internal static readonly CalcerKey IdentityLiteral = new CalcerKey
        (
             typeof(ProfileKey),
             new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994672547)), StringDecoder.GetString(994672212), StringDecoder.GetString(994672255), StringDecoder.GetString(994671885), default((bool, byte, byte, byte, byte)?)),
             typeof(MemberSection), null, false, false
        );
    internal static readonly CalcerKey PrimaryKeyLiteral = new CalcerKey
        (
             typeof(ProfileKey),
             new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994672156)), StringDecoder.GetString(994768236), StringDecoder.GetString(994672177), StringDecoder.GetString(994671885), default((bool, byte, byte, byte, byte)?)),
             typeof(GridSheet), null, false, false
        );
    /// <summary>
    /// Not seeded by the constructor, so it holds no value until something sets it or a merge
    /// copies one in.
    /// </summary>
    internal static readonly CalcerKey LinkLiteral = new CalcerKey
        (
             typeof(ProfileKey),
             new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994672324)), StringDecoder.GetString(994672377), string.Empty, StringDecoder.GetString(994671885), default((bool, byte, byte, byte, byte)?)),
             typeof(DynamicResult24), null, false, false
        );
    /// <summary>
    /// Paired here versus Literal for CollectionLiteral is the only setting that distinguishes the
    /// two numeric nodes' definitions besides their descriptors.
    /// </summary>
    internal static readonly TypedValueNode ChildItemsLiteral = new TypedValueNode
        (
             typeof(ProfileKey),
             new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994672256)), StringDecoder.GetString(994672309), string.Empty, StringDecoder.GetString(994671885), default((bool, byte, byte, byte, byte)?)),
             AnnotationToolCommand.Paired, null, null
        );
    /// <summary>
    /// The only key with both trailing flags true, and typed as IList because it holds a collection
    /// of child items.
    /// </summary>
    internal static readonly CalcerKey ListLiteral = new CalcerKey
        (
             typeof(ProfileKey),
             new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994656578)), StringDecoder.GetString(994745018), StringDecoder.GetString(994656631), StringDecoder.GetString(994671885), default((bool, byte, byte, byte, byte)?)),
             typeof(IList), null, true, true
        );
    internal static readonly TypedValueNode CollectionLiteral = new TypedValueNode
        (
             typeof(ProfileKey),
             new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994656518)), StringDecoder.GetString(994726398), string.Empty, StringDecoder.GetString(994671885), default((bool, byte, byte, byte, byte)?)),
             AnnotationToolCommand.Literal, null, null
        );
    internal static readonly CalcerKey SummaryLiteral = new CalcerKey
        (
             typeof(ProfileKey),
             new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994656571)), StringDecoder.GetString(994656748), StringDecoder.GetString(994656760), StringDecoder.GetString(994671885), default((bool, byte, byte, byte, byte)?)),
             typeof(ArgSet), null, false, false
        );
    #endregion
    /// <summary>
    /// The serial number is offset by int.MinValue, so a serial of int.MinValue + 5 prints as 5
    /// between the two decoded strings.
    /// </summary>
    public override string ToString()
    {
        return StringDecoder.GetString(994656667) + (SerialNumber - int.MinValue).ToString() + StringDecoder.GetString(994836406);
    }
    internal override void ResetLiterals()
    {
        base.ResetLiterals();
        // Runs after the base reset and only fills a missing summary, so an existing summary value
        // survives a reset.
        if (!HasItem(SummaryLiteral))
        {
            SetCalcerLiteral(SummaryLiteral, false, null);
        }
    }
    /// <summary>
    /// Writes this object's values into the argument. A null argument returns before the base
    /// merge, and an argument that is not a ProfileKey receives only the base merge.
    /// </summary>
    internal override void MergeFrom(SceneObject copy)
    {
        if (copy == null)
        {
            return;
        }
        base.MergeFrom(copy);
        if (!(copy is ProfileKey))
        {
            return;
        }
        // The summary is copied directly, without the filter-context lookup used for the next five
        // keys.
        CopyValueTo(SummaryLiteral, copy);

        // For each of the next five keys, a found filter context writes itself to the target;
        // otherwise the plain literal is copied, and only when non-null, so a null here leaves the
        // target's value unchanged.
        FilterContext cls = FindValue(IdentityLiteral);
        if (cls != null)
            cls.WriteTo(copy, IdentityLiteral);
        else
        {
            // Declared dynamic so the SetCalcerLiteral overload is picked at run time from the
            // stored value's actual type.
            dynamic localContent = GetLiteralValue(IdentityLiteral);
            if (localContent != null)
                copy.SetCalcerLiteral(IdentityLiteral, false, localContent);
        }
        cls = FindValue(PrimaryKeyLiteral);
        if (cls != null)
            cls.WriteTo(copy, PrimaryKeyLiteral);
        else
        {
            dynamic localContent = GetLiteralValue(PrimaryKeyLiteral);
            if (localContent != null)
                copy.SetCalcerLiteral(PrimaryKeyLiteral, false, localContent);
        }
        cls = FindValue(LinkLiteral);
        if (cls != null)
            cls.WriteTo(copy, LinkLiteral);
        else
        {
            dynamic localContent = GetLiteralValue(LinkLiteral);
            if (localContent != null)
                copy.SetCalcerLiteral(LinkLiteral, false, localContent);
        }
        cls = FindValue(ChildItemsLiteral);
        if (cls != null)
            cls.WriteTo(copy, ChildItemsLiteral);
        else
        {
            dynamic localContent = GetLiteralValue(ChildItemsLiteral);
            if (localContent != null)
                copy.SetCalcerLiteral(ChildItemsLiteral, false, localContent);
        }
        cls = FindValue(CollectionLiteral);
        if (cls != null)
            cls.WriteTo(copy, CollectionLiteral);
        else
        {
            dynamic localContent = GetLiteralValue(CollectionLiteral);
            if (localContent != null)
                copy.SetCalcerLiteral(CollectionLiteral, false, localContent);
        }

        // The list is always overwritten on the target: a null source list yields an empty array
        // rather than leaving the target's list as it was.
        IList Checks = (dynamic)GetLiteralValue(ListLiteral);
        List<ChildItem2> temp = new List<ChildItem2>();
        if (Checks != null)
        {
            // Each element is cast to ChildItem2 by the foreach, so an element of another type
            // throws InvalidCastException.
            foreach (ChildItem2 cd in Checks)
            {
                temp.Add(cd);
            }
        }
        // A new array is built so the target never holds this object's list instance.
        copy.SetCalcerLiteral(ListLiteral, false, temp.ToArray());
    }

    #region Serialization

    /// <summary>
    /// The base state is collected first, then one calc item per key in this order; the
    /// loaded-calcer dictionary is passed only to the base.
    /// </summary>
    protected override void CollectState(Dictionary<object, CalcerEntry> dicLoadedCalcers)
    {
        base.CollectState(dicLoadedCalcers);
        AddCalcer(BuildIdentityCalcer());
        AddCalcer(BuildPrimaryKeyCalcer());
        AddCalcer(BuildLinkCalcer());
        AddCalcer(BuildChildItemsCalcer());
        AddCalcer(BuildCollectionCalcer());
        AddCalcer(BuildListCalcer());
        AddCalcer(BuildSummaryCalcer());
    }
    #endregion

    /// <summary>
    /// Like the section builder, it keys the item by the literal paired with typeof(ProfileKey),
    /// where the other builders pass the bare literal; it edits through a grid command.
    /// </summary>
    internal virtual CalcItem<GridSheet> BuildPrimaryKeyCalcer()
    {
        return CalcItem<GridSheet>.GetOrCreate(
            false,
            (PrimaryKeyLiteral, typeof(ProfileKey)),
            PrimaryKeyLiteral,
            this,
            false,
            true,
            GetCommand().CreateGridCommand(),
            ColumnMode.Wide,
            false,
            true,
            true,
            false,
            true,
            GetContext(),
            CaseTextSource,
            true,
            StringDecoder.GetString(994739484),
            ButtonStyle.Flat,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Edits the member section through a tree group from the command; unlike the grid-sheet
    /// builder, its flag before the label is false.
    /// </summary>
    internal virtual CalcItem<MemberSection> BuildIdentityCalcer()
    {
        return CalcItem<MemberSection>.GetOrCreate(
            false,
            (IdentityLiteral, typeof(ProfileKey)),
            IdentityLiteral,
            this,
            false,
            true,
            GetCommand().CreateTreeGroup(),
            ColumnMode.Wide,
            false,
            true,
            true,
            false,
            true,
            GetContext(),
            CaseTextSource,
            false,
            StringDecoder.GetString(994812518),
            ButtonStyle.Flat,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Not virtual, unlike the two builders above, and its editor is the command's hinge parameters
    /// rather than a created control.
    /// </summary>
    internal CalcItem<DynamicResult24> BuildLinkCalcer()
    {
        return CalcItem<DynamicResult24>.GetOrCreate(
            false,
            LinkLiteral,
            LinkLiteral,
            this,
            false,
            true,
            GetCommand().hingeParameters,
            ColumnMode.Wide,
            false,
            true,
            true,
            false,
            true,
            GetContext(),
            CaseTextSource,
            false,
            StringDecoder.GetString(994812518),
            ButtonStyle.Flat,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Same shape as BuildCollectionCalcer except that the two flags following the first false
    /// after ColumnMode.Wide are true here and false there.
    /// </summary>
    internal DoublePropertyItem BuildChildItemsCalcer()
    {
        return DoublePropertyItem.GetOrCreate
        (
           ChildItemsLiteral,
           ChildItemsLiteral,
           this,
           false,
           true,
           ColumnMode.Wide,
           false,
           true,
           true,
           false,
           true,
           GetContext(),
           CaseTextSource,
           ButtonStyle.Flat,
           null,
           false,
           null
        );
    }

    /// <summary>
    /// The leading true appears only in this builder, in line with ListLiteral being the one key
    /// whose trailing flags are true.
    /// </summary>
    internal CalcItem<ChildItem2> BuildListCalcer()
    {
        return CalcItem<ChildItem2>.GetOrCreate(
            true,
            ListLiteral,
            ListLiteral,
            this,
            false,
            true,
            GetCommand().GetListTool().CreateGroup(),
            ColumnMode.Wide,
            false,
            false,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            false,
            StringDecoder.GetString(994812518),
            ButtonStyle.Flat,
            null,
            false,
            null
        );
    }

    internal DoublePropertyItem BuildCollectionCalcer()
    {
        return DoublePropertyItem.GetOrCreate
        (
           CollectionLiteral,
           CollectionLiteral,
           this,
           false,
           true,
           ColumnMode.Wide,
           false,
           false,
           false,
           false,
           true,
           GetContext(),
           CaseTextSource,
           ButtonStyle.Flat,
           null,
           false,
           null
        );
    }

    /// <summary>
    /// Edits the argument set through the command's section structure and, like the grid-sheet
    /// builder, sets the flag before its label to true.
    /// </summary>
    internal CalcItem<ArgSet> BuildSummaryCalcer()
    {
        return CalcItem<ArgSet>.GetOrCreate(
            false,
            SummaryLiteral,
            SummaryLiteral,
            this,
            false,
            true,
            GetCommand().Struct_Col_Sections(),
            ColumnMode.Wide,
            false,
            true,
            true,
            false,
            true,
            GetContext(),
            CaseTextSource,
            true,
            StringDecoder.GetString(994656357),
            ButtonStyle.Flat,
            null,
            false,
            null
        );
    }
}
