/*
 * An abstract scene element that keeps six calcer values (a profile kind, two doubles, a boundary
 * owner, a sketch orientation and a dimension), gives each a starting value in the constructor and
 * then adds itself to its command's source table. MergeFrom copies all six values onto another
 * IKindedElement, using a found value context where one exists and the plain stored value
 * otherwise. CollectState builds the element's property items, showing the two double items only
 * while the profile kind's category is Resized.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal abstract class IKindedElement : SceneObject
{
    /// <summary>
    /// The base receives the owner's owned elements, the owner and one host taken from the owner's
    /// command; the element is added to the source table only after every value below has been set.
    /// </summary>
    internal IKindedElement(BuildingElement owner, CalcerContext options, Dimension solid, ElementKind elementKind, StripKind stripKind, bool flag = false)
        : base(owner.GetOwnedElements(), false, owner, options, true, false, flag, new Dialogs.ICalcerHost[] { owner.GetCommand().GetKindedHost() })
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994668258));
        SetCalcerLiteral(ZeroLiteral, false, new ProfileKind(CalcerStatus.Default));
        // Both double values start at 2.5; they are only editable once the profile kind is
        // switched to the Resized category.
        SetCalcerLiteral(RatioLiteral, false, 2.5);
        SetCalcerLiteral(ScaleLiteral, false, 2.5);
        SetCalcerLiteral(LabelLiteral, false, new BoundaryOwner(elementKind));
        SetCalcerLiteral(TitleLiteral, false, new SketchOrientation(stripKind));
        SetCalcerLiteral(IndexLiteral, false, solid);
        GetCommand().GetSourceTable().DoAddValue(this);
    }
    /// <summary>
    /// Static keys shared by every instance; each CalcerKey names the value type it holds, while
    /// the two TypedValueNode keys pass AnnotationToolCommand.Standard instead of a type.
    /// </summary>
    internal static readonly CalcerKey ZeroLiteral = new CalcerKey(typeof(IKindedElement), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994668167)), StringDecoder.GetString(994668216), StringDecoder.GetString(994668875), StringDecoder.GetString(994668258)), typeof(ProfileKind), null, false, false);
    internal static readonly TypedValueNode RatioLiteral = new TypedValueNode(typeof(IKindedElement), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994668906)), StringDecoder.GetString(994725931), StringDecoder.GetString(994668831), StringDecoder.GetString(994668258)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode ScaleLiteral = new TypedValueNode(typeof(IKindedElement), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994669006)), StringDecoder.GetString(994726104), StringDecoder.GetString(994669027), StringDecoder.GetString(994668258)), AnnotationToolCommand.Standard, null, null);
    internal static readonly CalcerKey LabelLiteral = new CalcerKey(typeof(IKindedElement), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994668946)), StringDecoder.GetString(994668615), StringDecoder.GetString(994668625), StringDecoder.GetString(994668258)), typeof(BoundaryOwner), null, false, false);
    internal static readonly CalcerKey TitleLiteral = new CalcerKey(typeof(IKindedElement), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994668646)), StringDecoder.GetString(994668571), StringDecoder.GetString(994668586), StringDecoder.GetString(994668258)), typeof(SketchOrientation), null, false, false);
    internal static readonly CalcerKey IndexLiteral = new CalcerKey(typeof(IKindedElement), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994668743)), StringDecoder.GetString(994688660), StringDecoder.GetString(994668792), StringDecoder.GetString(994668258)), typeof(Dimension), null, false, false);
    internal BoundaryOwner ConvertLabel()
    {
        // The cast goes through dynamic, so the conversion to BoundaryOwner is resolved at run
        // time against whatever object the key holds.
        return (dynamic)this.GetValue(LabelLiteral);
    }
    public override string ToString()
    {
        // Subtracting int.MinValue shifts the serial number, so a SerialNumber of int.MinValue + 5
        // prints as 5.
        return StringDecoder.GetString(994668697) + (SerialNumber - int.MinValue) + StringDecoder.GetString(994836406);
    }
    internal override void AppendChild(BuildOptions options)
    {
        base.AppendChild(options);
        // The element is invalidated only after the base has appended the child.
        Invalidate();
    }
    internal override void MergeFrom(SceneObject target)
    {
        // A null target returns before the base merge runs.
        if (target == null) return;
        base.MergeFrom(target);
        // The base merge runs for any non-null target, but only IKindedElement targets receive the
        // six values below.
        if (!(target is IKindedElement)) return;
        // A found value context writes itself to the target through WriteTo; only when none is
        // found is the resolved value copied as a literal, and a null value leaves the target's
        // current value unchanged.
        var caseTypeContext = FindValue(ZeroLiteral);
        if (caseTypeContext != null)
        {
            caseTypeContext.WriteTo(target, ZeroLiteral);
        }
        else
        {
            dynamic caseType = GetValue(ZeroLiteral);
            if (caseType != null)
            {
                target.SetCalcerLiteral(ZeroLiteral, false, caseType);
            }
        }
        // The two double values follow the same context-first, then non-null-literal rule.
        var ratioContext = FindValue(RatioLiteral);
        if (ratioContext != null)
        {
            ratioContext.WriteTo(target, RatioLiteral);
        }
        else
        {
            dynamic ratio = GetValue(RatioLiteral);
            if (ratio != null)
            {
                target.SetCalcerLiteral(RatioLiteral, false, ratio);
            }
        }
        var scaleContext = FindValue(ScaleLiteral);
        if (scaleContext != null)
        {
            scaleContext.WriteTo(target, ScaleLiteral);
        }
        else
        {
            dynamic scale = GetValue(ScaleLiteral);
            if (scale != null)
            {
                target.SetCalcerLiteral(ScaleLiteral, false, scale);
            }
        }
        // The boundary owner, orientation and dimension values repeat the same two-step copy, so
        // the target ends with every value this element can supply.
        var labelContext = FindValue(LabelLiteral);
        if (labelContext != null)
        {
            labelContext.WriteTo(target, LabelLiteral);
        }
        else
        {
            dynamic label = GetValue(LabelLiteral);
            if (label != null)
            {
                target.SetCalcerLiteral(LabelLiteral, false, label);
            }
        }
        var titleContext = FindValue(TitleLiteral);
        if (titleContext != null)
        {
            titleContext.WriteTo(target, TitleLiteral);
        }
        else
        {
            dynamic title = GetValue(TitleLiteral);
            if (title != null)
            {
                target.SetCalcerLiteral(TitleLiteral, false, title);
            }
        }
        var indexContext = FindValue(IndexLiteral);
        if (indexContext != null)
        {
            indexContext.WriteTo(target, IndexLiteral);
        }
        else
        {
            dynamic index = GetValue(IndexLiteral);
            if (index != null)
            {
                target.SetCalcerLiteral(IndexLiteral, false, index);
            }
        }
    }
    protected override void CollectState(Dictionary<object, Dialogs.IPropertyItem> state)
    {
        base.CollectState(state);
        AddPropertyItem(this.CreateZeroCalcers());
        // With the constructor's default of CalcerStatus.Default, the check below fails, and the
        // two double items stay hidden until the kind's category becomes Resized.
        ProfileKind caseType = (dynamic)this.GetValue(ZeroLiteral);
        if (caseType.Category == CalcerStatus.Resized)
        {
            AddPropertyItem(this.CreateRatioCalcer());
            AddPropertyItem(this.CreateScaleCalcer());
        }
        AddPropertyItem(this.CreateLabelCalcers());
        AddPropertyItem(this.CreateTitleCalcers());
        AddPropertyItem(this.CreateFilteredCalcers());
    }
    internal CalcItem<ProfileKind> CreateZeroCalcers()
    {
        // The choice list is every ProfileKind from GetAll, shown through the shared
        // CaseTextSource and the same decoded string as the other choice items.
        return CalcItem<ProfileKind>.GetOrCreate(false, ZeroLiteral, ZeroLiteral, this, false, true, ProfileKind.GetAll(), ColumnMode.Fill, false, false, false, false, true, this.GetPropertyContext(), CalcerKeys2.CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }
    internal DoublePropertyItem CreateRatioCalcer()
    {
        // Unlike the choice items, the double items take no list of allowed values.
        return DoublePropertyItem.GetOrCreate(RatioLiteral, RatioLiteral, this, false, true, ColumnMode.Fill, false, false, false, false, true, this.GetPropertyContext(), CalcerKeys2.CaseTextSource, ButtonStyle.Flat, null, false, null);
    }
    internal DoublePropertyItem CreateScaleCalcer()
    {
        return DoublePropertyItem.GetOrCreate(ScaleLiteral, ScaleLiteral, this, false, true, ColumnMode.Fill, false, false, false, false, true, this.GetPropertyContext(), CalcerKeys2.CaseTextSource, ButtonStyle.Flat, null, false, null);
    }
    internal CalcItem<BoundaryOwner> CreateLabelCalcers()
    {
        // The boundary owner choices come from BoundaryOwner.GetAll().
        return CalcItem<BoundaryOwner>.GetOrCreate(false, LabelLiteral, LabelLiteral, this, false, true, BoundaryOwner.GetAll(), ColumnMode.Fill, false, false, false, false, true, this.GetPropertyContext(), CalcerKeys2.CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }
    internal CalcItem<SketchOrientation> CreateTitleCalcers()
    {
        // Orientation choices come from SketchOrientation.AddAll() rather than a GetAll call.
        return CalcItem<SketchOrientation>.GetOrCreate(false, TitleLiteral, TitleLiteral, this, false, true, SketchOrientation.AddAll(), ColumnMode.Fill, false, false, false, false, true, this.GetPropertyContext(), CalcerKeys2.CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }
    internal CalcItem<Dimension> CreateFilteredCalcers()
    {
        // Choices are the command's calc list filtered to Dimension items whose primary item is
        // Solid; a non-Dimension entry, or a Dimension with any other primary item, is left out,
        // and the Cast only sees items the Where has already checked.
        return CalcItem<Dimension>.GetOrCreate(false, IndexLiteral, IndexLiteral, this, false, true, GetCommand().BuildCalcList().Where(item => (object)item is Dimension dimension && dimension.GetPrimaryItem() == CalcerTypeCodeValue.Solid).Cast<Dimension>(), ColumnMode.Fill, false, false, false, false, true, this.GetPropertyContext(), CalcerKeys2.CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }
}
