/*
 * Models a report node that groups child nodes, keeps numbering settings as calcer values, and
 * writes itself and its children into a report builder. The constructor seeds default values,
 * creates the child container and passes the node to DoAddValue on the owning command's source
 * table. Render walks the ordered children, builds a numbering prefix for each one from this
 * node's settings, and recurses. Given a target node, the same walk writes only that node's title
 * and returns its font size. AttachItems copies settings and rebuilds the child tree inside
 * another container node, and RegisterProperties builds the editor controls, hiding some of them
 * when IsLocked is set.
 */
using Dialogs;
using Interfaces.Database;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal class ContainerNode : RenderOptions, IInfoProvider
{
    /// <summary>
    /// Selects how Render marks numbered children: nothing, a running number, a running letter, or
    /// the custom text. The constructor sets it to Number.
    /// </summary>
    internal static readonly CalcerKey NumberingTypeProperty = new CalcerKey(typeof(ContainerNode), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994697338)), StringDecoder.GetString(994697263), StringDecoder.GetString(994697267), StringDecoder.GetString(994697448), (ValueTuple<Boolean, Byte, Byte, Byte, Byte>?)null), typeof(NumberingValue), null, false, false);
    
    /// <summary>
    /// Used only when the numbering type is Custom. Every numbered child then gets this same text
    /// appended, with no counter.
    /// </summary>
    internal static readonly CalcerKey CustomTextProperty = new CalcerKey(typeof(ContainerNode), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994697347)), StringDecoder.GetString(994697396), StringDecoder.GetString(994698074), StringDecoder.GetString(994697448), (ValueTuple<Boolean, Byte, Byte, Byte, Byte>?)null), typeof(string), null, false, false);
    
    /// <summary>
    /// When false, Render drops the inherited prefix before adding this level's marker, so children
    /// show only their own number or letter.
    /// </summary>
    internal static readonly CalcerKey ShowNumberProperty = new CalcerKey(typeof(ContainerNode), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994698081)), StringDecoder.GetString(994698010), StringDecoder.GetString(994698041), StringDecoder.GetString(994697448), (ValueTuple<Boolean, Byte, Byte, Byte, Byte>?)null), typeof(bool), null, false, false);
    /// <summary>
    /// When true, Render skips this node's page break and normal title output, and
    /// RegisterProperties leaves out the show-title, indent and page-break controls.
    /// </summary>
    protected bool IsLocked;
    
    /// <summary>
    /// Holds the children. Chapter returns this same object.
    /// </summary>
    internal BinderBase ChildItems;

    internal BinderBase Chapter => ChildItems;
    
    /// <summary>
    /// Defaults are numbered, show number and new page all true, numbering type Number and no
    /// style. The label, item count and custom text get fixed strings.
    /// </summary>
    internal ContainerNode(CalcerNode parent, AnnotationToolCommand command, BinderBase binder, params ICalcerHost[] hosts)
        : base(parent, command, binder, true, true, hosts)
    {
        this.SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994697713));
        this.SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, StringDecoder.GetString(994697713));
        this.SetCalcerLiteral(RenderOptions.NumberedKey, false, true);
        this.SetCalcerLiteral(ShowNumberProperty, false, true);
        this.SetCalcerLiteral(RenderOptions.NewPageKey, false, true);
        this.SetCalcerLiteral(NumberingTypeProperty, false, new NumberingValue(NumberingType_Enum.Number));
        this.SetCalcerLiteral(CustomTextProperty, false, StringDecoder.GetString(994697604));
        this.SetCalcerLiteral(RenderOptions.StyleKey, false, null);
        // GetChildCollection casts ChildItems back to ContainerElement, so assigning any other
        // BinderBase here would make that cast throw.
        this.ChildItems = new ContainerElement(this, command, false, true, new CalcerDescriptor(new ResourceKey(7, StringDecoder.GetString(994697631)), StringDecoder.GetString(994697648), StringDecoder.GetString(994697648), StringDecoder.GetString(994697303), (ValueTuple<Boolean, Byte, Byte, Byte, Byte>?)null));
        this.GetOwnerCommand().GetSourceTable().DoAddValue(this);
    }
    
    /// <summary>
    /// Returns DB object of this
    /// </summary>
    BinderBase IInfoProvider.GetInfo()
    {
        return this.DatabaseBinder;
    }
    
    internal ContainerElement GetChildCollection()
    {
        return (ContainerElement)this.ChildItems;
    }
    
    internal override void OnRefresh()
    {
        base.OnRefresh();
        // After the base refresh, NewPageKey is put back to true if the node no longer holds a
        // value for it.
        if (!this.HasItem(RenderOptions.NewPageKey)) { this.SetCalcerLiteral(RenderOptions.NewPageKey, false, true); }
    }
    
    internal override void OnPrepare(BuildOptions options)
    {
        base.OnPrepare(options);
        this.UpdateValues();
    }
    
    /// <summary>
    /// Returns true when this node is node itself or any ContainerNode below it, searched
    /// depth-first. Children of other types are not descended into. For A containing B containing
    /// C, C.ContainsItem(A) goes A, then B, then C and returns true.
    /// </summary>
    internal bool ContainsItem(ContainerNode node)
    {
        if (this == node)
            return true;
        foreach (ContainerNode child in (from item in node.ChildItems.Children
                                         where item is ContainerNode
                                         select item))
        {
            if (this.ContainsItem(child))
                return true;
        }
        return false;
    }
    
    protected override void RegisterProperties(Dictionary<Object, IPropertyControl> properties)
    {
        this.AddProperty(this.CreateNameControl());
        this.AddProperty(this.CreateStyleControl());
        if (!this.IsLocked)
            this.AddProperty(this.CreateShowTitleControl());
        if (!this.IsLocked)
            this.AddProperty(this.CreateIndentControl());
        this.AddProperty(this.CreateFormatControl());
        if (!this.IsLocked)
            this.AddProperty(this.CreatePageBreakControl());
        this.AddProperty(this.CreateNumberedControl());
        this.AddProperty(this.CreateNumberingTypeControl());
        // The custom text control appears only if the type is already Custom when properties are
        // registered.
        if (((NumberingValue)this.GetValue(NumberingTypeProperty)).Value == NumberingType_Enum.Custom)
            this.AddProperty(this.CreateCustomTextControl());
        this.AddProperty(this.CreateShowNumberControl());
    }
    
    internal CalcItem<NumberingValue> CreateNumberingTypeControl()
    {
        return CalcItem<NumberingValue>.GetOrCreate(false, NumberingTypeProperty, NumberingTypeProperty, this, false, true, NumberingValue.GetAllValues(), ColumnMode.Full, false, false, false, false, true, this.GetContext(), this.TextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }
    
    internal AlignmentProperty CreateCustomTextControl()
    {
        return AlignmentProperty.GetOrCreate(CustomTextProperty, CustomTextProperty, this, false, true, ColumnMode.Default, false, false, false, false, false, this.GetContext(), this.TextSource, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    
    internal AlignmentProperty CreateShowNumberControl()
    {
        return AlignmentProperty.GetOrCreate(ShowNumberProperty, ShowNumberProperty, this, false, true, ColumnMode.Full, false, true, true, false, true, this.GetContext(), this.TextSource, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal override IBatchWriter[] GetChildren()
    {
        // Children come back sorted by GetOrder. Each child is cast to IBatchWriter, so a child
        // that is not one makes the cast throw.
        return (from item in 
                        this.ChildItems.Children
                orderby item.GetOrder()
                select item).Cast<IBatchWriter>().ToArray();
    }
    
    internal override BaseNode CreateItem(CalcerNode parent, AnnotationToolCommand command, BinderBase binder)
    {
        return ContainerNode.CreateInstance(parent, command, binder);
    }
    
    internal static BaseNode CreateInstance(CalcerNode parent, AnnotationToolCommand command, BinderBase binder)
    {
        return new ContainerNode(parent, command, binder);
    }
    
    /// <summary>
    /// A null target or a target that is not a ContainerNode is ignored. Otherwise the base values
    /// and the three numbering values are copied first, and then the children.
    /// </summary>
    internal override void AttachItems(BaseNode target)
    {
        if (target == null)
            return;
        ContainerNode other = target as ContainerNode;
        if (other != null)
        {
            base.AttachItems(target);
            this.CopyValueTo(NumberingTypeProperty, target);
            this.CopyValueTo(CustomTextProperty, target);
            this.CopyValueTo(ShowNumberProperty, target);
            foreach (BaseNode child in this.ChildItems.Children)
            {
                // Each copy is appended after the target's current last ordered item. It is
                // created through the source child's own CreateItem, so the copy has the same
                // concrete type. Attaching it then recurses into grandchildren.
                BaseNode copy = other.ChildItems.AddItemAfter((from item in other.ChildItems.GetOrderedItems() select item).LastOrDefault(), (CalcerNode owner, AnnotationToolCommand command, BinderBase binder) => 
                {
                    return child.CreateItem(owner, command, binder);
                });
                child.AttachItems(copy);
            }
        }
        else
        {
            return;
        }
    }
    
    /// <summary>
    /// Snapshot of the format values, with the numbering type as an int. The style part is the
    /// default tuple when no style is set.
    /// </summary>
    internal ValueTuple<System.String, System.String, System.Boolean, System.Boolean, System.Boolean, System.Int32, System.String, ValueTuple<ValueTuple<System.String, System.String, System.String, System.Double, System.Boolean, System.Boolean, Aspose.Words.ParagraphAlignment>>> GetFormatState()
    {
        String label = this.GetValue(CalcerKeys2.Label2);
        String itemCount = this.GetValue(CalcerKeys2.ItemCountKey);
        Boolean numbered = this.GetValue(RenderOptions.NumberedKey);
        Boolean showNumber = this.GetValue(ShowNumberProperty);
        Boolean newPage = this.GetValue(RenderOptions.NewPageKey);
        NumberingType_Enum numberingType = this.GetValue(NumberingTypeProperty);
        String customText = this.GetValue(CustomTextProperty);
        TextStyleCalcer style = ((TextStyleCalcer)this.GetValue(RenderOptions.StyleKey));
        return (label, itemCount, numbered, showNumber, newPage, (Int32)numberingType, customText, (style != null ? style.ReadStyleValues() : default(ValueTuple<System.String, System.String, System.String, System.Double, System.Boolean, System.Boolean, Aspose.Words.ParagraphAlignment>)));
    }
    
    /// <summary>
    /// Has two modes. With target null, it writes the whole subtree and returns 0. With a target,
    /// it writes nothing but the target's title, right-aligned, and returns its font size, or 0 if
    /// the target is not in this subtree.
    /// </summary>
    internal override double Render(ReportBuilder builder, String prefix, bool applyPrefix, BuildContext context, RenderOptions target = null, Int32 level = 0)
    {
        Boolean showTitle = this.GetValue(RenderOptions.ShowTitleKey);
        Boolean indent = this.GetValue(RenderOptions.IndentKey);
        Boolean numbered = this.GetValue(RenderOptions.NumberedKey);
        Boolean showNumber = this.GetValue(ShowNumberProperty);
        Boolean newPage = this.GetValue(RenderOptions.NewPageKey);
        TextStyleCalcer style = (TextStyleCalcer)this.GetValue(RenderOptions.StyleKey);
        if (style != null)
        {
            context = new BuildContext(style);
            // In target mode, sizes above 8 are pulled halfway toward 8; for example 14 becomes 8
            // + 6 / 2 = 11.
            if (target != null && context.GetFontSize() > 8.0)
            {
                context.SetFontSize(8.0 + (context.GetFontSize() - 8.0) / 2.0);
            }
        }
        if (target != null)
            context.SetAlignment(Aspose.Words.ParagraphAlignment.Right);
        String text = this.GetTitleText();
        // The inherited prefix is prepended only when this node is numbered and the caller allows
        // it. Children are always called with applyPrefix true.
        if (numbered && applyPrefix)
            text = prefix + text;
        if (target == null && newPage && !this.IsLocked)
            builder.AddBreak(Aspose.Words.BreakType.PageBreak, false);
        // Read as (showTitle and normal mode and not locked) or this is the target, so a target's
        // title is written even if hidden or locked. Indent is level + 1 only in normal mode with
        // indent on, otherwise 0.
        if (showTitle && target == null && !this.IsLocked || this == target)
            builder.AddText(text, context.GetPrefix(), context.GetTitle(), context.GetFontSize(), context.GetItalic(), context.GetAlignment(), context.GetBold(), context.GetColor(), target == null ? true : false, false, target != null || !indent ? 0 : level + 1);
        if (this == target)
            return context.GetFontSize();
        NumberingValue numbering = this.GetValue(NumberingTypeProperty);
        String customText = this.GetValue(CustomTextProperty);
        // Both counters restart for every call, so numbering is per parent. Children that are not
        // numbered do not advance them.
        Int32 number = 1;
        Char letter = 'A';
        foreach (RenderOptions child in (from item in this.ChildItems.Children
                                         where item is RenderOptions
                                         orderby item.GetOrder()
                                         select item))
        {
            Boolean childNumbered = child.GetValue(RenderOptions.NumberedKey);
            String childPrefix = prefix;
            // Turning off show number or numbered for this node clears the inherited prefix. A
            // numbered child still receives this level's marker.
            if (!showNumber)
                childPrefix = String.Empty;
            if (!numbered)
                childPrefix = String.Empty;
            if (childNumbered)
            {
                // With None, the child gets an empty prefix, but the number counter still
                // advances.
                if (numbering.Value == NumberingType_Enum.None)
                {
                    childPrefix = String.Empty;
                    number++;
                }
                else if (numbering.Value == NumberingType_Enum.Number)
                {
                    // With Number, the third numbered child gets the inherited prefix, then "3",
                    // then the separator string.
                    childPrefix = childPrefix + number.ToString() + StringDecoder.GetString(994814685);
                    number++;
                }
                else if (numbering.Value == NumberingType_Enum.Letter)
                {
                    childPrefix = childPrefix + letter.ToString() + StringDecoder.GetString(994814685);
                    letter++;
                }
                else if (numbering.Value == NumberingType_Enum.Custom)
                {
                    childPrefix = childPrefix + customText;
                }
            }
            // In target mode, level is passed as 0. The first nonzero result means the target was
            // found, which ends the walk and passes that size up.
            Double result = child.Render(builder, childPrefix, true, context, target, target != null ? 0 : level + 1);
            if (result != 0)
                return result;
        }
        // Reached in normal mode, or when the target is not in this subtree.
        return 0;
    }
}
