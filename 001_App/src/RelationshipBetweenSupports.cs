/*
 * Builds a serializable calculator item that shows an item-count field, a caption row, a comment
 * row and a result editor, in that order. The constructor seeds the literals these rows read: the
 * caption text, the item count passed in, and an initial result. The stored readOnly flag is
 * applied to both editors this class creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

[Serializable]
internal sealed class RelationshipBetweenSupports : CalcerBase
{
    bool readOnly;
    /// <summary>
    /// Union places command.GetKey06() first and drops repeats, so passing that host again in hosts
    /// adds nothing.
    /// </summary>
    internal RelationshipBetweenSupports(CalcerOwner owner, AnnotationToolCommand command, string itemCount, bool readOnly, params ICalcerHost[] hosts) : base(owner, command, new ICalcerHost[] { command.GetKey06() }.Union(hosts).ToArray())
    {
        this.readOnly = readOnly;
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994666230));
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, itemCount);
        // The result starts as a DynamicResult02 of kind None until it is edited or set.
        SetCalcerLiteral(Descriptor, false, new DynamicResult02(ValueKind3.None));
    }

    /// <summary>
    /// The result literal is stored under this property, and the result editor uses it as both of
    /// its property arguments.
    /// </summary>
    internal static readonly CalcerProperty Descriptor = new CalcerProperty(typeof(RelationshipBetweenSupports), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994666143)), StringDecoder.GetString(994666160), StringDecoder.GetString(994830809), StringDecoder.GetString(994666230), null), typeof(DynamicResult02), null, false, false);
    public override bool IsAvailable()
    {
        // Always available; there is no condition to meet.
        return true;
    }

    protected override void RegisterComponents(Dictionary<object, CalcerComponent> b)
    {
        base.RegisterComponents(b);

        AddComponent(CreateItemCountEditor());
        // The base's caption (Label2, set above) and comment rows, which the siblings add after the
        // item-count row.
        AddComponent(CaptionRow());
        AddComponent(CommentRow());
        AddComponent(CreateResultEditor());
    }

    internal AlignmentProperty CreateItemCountEditor()
    {
        // Edits the item-count literal set in the constructor, in a single left-aligned column
        // that is locked when readOnly is true.
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, readOnly, true, ColumnMode.Single, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal CalcItem<DynamicResult02> CreateResultEditor()
    {
        return CalcItem<DynamicResult02>.CreateItem(false, Descriptor, Descriptor, this, readOnly, true, DynamicResult02.CreateDefault(), ColumnMode.Double, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Default, null, false, null);
    }
}
