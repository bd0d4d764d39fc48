/*
 * Defines a calcer's settings as a set of static property keys, their default values, and the
 * dialog items that edit them. The constructor writes every default through SetCalcerLiteral and
 * also stores the node name under ItemCountKey. EnsureDefaults later refills three of those keys
 * if they are missing and then defers to the base. RegisterItems builds the editor items through
 * the Create methods, each of which binds one key to this calcer, its context and ItemTable
 * through GetOrCreate. The static keys are initialized before any instance is built, so the
 * constructor can use them safely.
 */
using System;
using System.Collections.Generic;
using System.Windows;

[System.Serializable()]
internal sealed class RangeConfig : ItemCalcer {
    
    /// <summary>
    /// Every key gets a value here; where a key declares a value type, the literal written matches
    /// it, for example bool for the flags and OriginOption for Origin.
    /// </summary>
    internal RangeConfig(CalcerNode node, AnnotationToolCommand command, string name) : 
            base(node, command, name) {
        // The name is stored as a value as well as passed to the base; CreateRootItem is the item
        // that edits this key.
        this.SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, name);
        // The three option keys start at their Center, Center and Zero codes.
        this.SetCalcerLiteral(Origin, false, new OriginOption(IntegerCode.Center));
        this.SetCalcerLiteral(Offset, false, new ByteLiteral(ByteCode.Center));
        this.SetCalcerLiteral(Angle, false, new AngleOption(ZeroCode.Zero));
        this.SetCalcerLiteral(SnapEnabled, false, false);
        this.SetCalcerLiteral(ShowGrid, false, true);
        this.SetCalcerLiteral(ShowPoints, false, true);
        this.SetCalcerLiteral(ShowAxes, false, true);
        this.SetCalcerLiteral(Visible, false, false);
        this.SetCalcerLiteral(ShowRulers, false, true);
        this.SetCalcerLiteral(AutoScale, false, false);
        this.SetCalcerLiteral(ShowLegend, false, true);
        // The numeric defaults are a tolerance of 1E-05, a scale of 1.0 and a limit of 50.0; the
        // limit is also written in EnsureDefaults, so both places must keep the same number.
        this.SetCalcerLiteral(Tolerance, false, 1E-05);
        this.SetCalcerLiteral(Scale, false, 1.0);
        this.SetCalcerLiteral(Limit, false, 50.0);
    }
    
    /// <summary>
    /// Each flag key has the same shape: 11 in the ResourceKey, four decoded descriptor strings,
    /// the type bool, and two trailing false arguments.
    /// </summary>
    internal static readonly CalcerProperty SnapEnabled = new CalcerProperty(typeof(RangeConfig), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995038139)), StringDecoder.GetString(995037804), StringDecoder.GetString(995037811), StringDecoder.GetString(995037898)), typeof(bool), null, false, false);
    
    internal static readonly CalcerProperty ShowGrid = new CalcerProperty(typeof(RangeConfig), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995037951)), StringDecoder.GetString(995037840), StringDecoder.GetString(995038543), StringDecoder.GetString(995037898)), typeof(bool), null, false, false);
    
    internal static readonly CalcerProperty ShowPoints = new CalcerProperty(typeof(RangeConfig), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995038518)), StringDecoder.GetString(995038699), StringDecoder.GetString(995038713), StringDecoder.GetString(995038628)), typeof(bool), null, false, false);
    
    internal static readonly CalcerProperty ShowAxes = new CalcerProperty(typeof(RangeConfig), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995038279)), StringDecoder.GetString(995038328), StringDecoder.GetString(995038210), StringDecoder.GetString(995037898)), typeof(bool), null, false, false);
    
    internal static readonly CalcerProperty ShowRulers = new CalcerProperty(typeof(RangeConfig), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995038463)), StringDecoder.GetString(995038352), StringDecoder.GetString(995039043), StringDecoder.GetString(995038628)), typeof(bool), null, false, false);
    
    internal static readonly CalcerProperty AutoScale = new CalcerProperty(typeof(RangeConfig), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995039010)), StringDecoder.GetString(995039191), StringDecoder.GetString(995039229), StringDecoder.GetString(995038628)), typeof(bool), null, false, false);
    
    internal static readonly CalcerProperty ShowLegend = new CalcerProperty(typeof(RangeConfig), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995039164)), StringDecoder.GetString(995038801), StringDecoder.GetString(995038842), StringDecoder.GetString(995038923)), typeof(bool), null, false, false);
    
    /// <summary>
    /// Unlike the CalcerProperty keys, this node uses 12 in its ResourceKey and takes an
    /// AnnotationToolCommand instead of a value type; Tolerance passes Standard2.
    /// </summary>
    internal static readonly TypedValueNode Tolerance = new TypedValueNode(typeof(RangeConfig), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995038970)), StringDecoder.GetString(995038895), StringDecoder.GetString(995039557), StringDecoder.GetString(995038923)), AnnotationToolCommand.Standard2, null, null);
    
    /// <summary>
    /// Typed as OriginOption; CreateOriginList offers the choices from OriginOption.GetOptions.
    /// </summary>
    internal static readonly CalcerProperty Origin = new CalcerProperty(typeof(RangeConfig), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995039600)), StringDecoder.GetString(995039525), StringDecoder.GetString(995039540), StringDecoder.GetString(995037898)), typeof(OriginOption), null, false, false);
    
    /// <summary>
    /// Typed as ByteLiteral; its choices come from ByteLiteral.GetOptions in CreateOffsetList.
    /// </summary>
    internal static readonly CalcerProperty Offset = new CalcerProperty(typeof(RangeConfig), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995039735)), StringDecoder.GetString(995039656), StringDecoder.GetString(995039671), StringDecoder.GetString(995037898)), typeof(ByteLiteral), null, false, false);
    
    /// <summary>
    /// Typed as AngleOption, with its choices taken from AngleOption.GetOptions.
    /// </summary>
    internal static readonly CalcerProperty Angle = new CalcerProperty(typeof(RangeConfig), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995039350)), StringDecoder.GetString(995039275), StringDecoder.GetString(995039439), StringDecoder.GetString(995039382)), typeof(AngleOption), null, false, false);
    
    /// <summary>
    /// Scale passes AnnotationToolCommand.Literal, where Tolerance and Limit pass Standard2 and
    /// Standard3.
    /// </summary>
    internal static readonly TypedValueNode Scale = new TypedValueNode(typeof(RangeConfig), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995040111)), StringDecoder.GetString(995040000), StringDecoder.GetString(995040043), StringDecoder.GetString(995040216)), AnnotationToolCommand.Literal, null, null);
    
    internal static readonly CalcerProperty Visible = new CalcerProperty(typeof(RangeConfig), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995040189)), StringDecoder.GetString(995039830), StringDecoder.GetString(995039841), StringDecoder.GetString(995037898)), typeof(bool), null, false, false);
    
    internal static readonly TypedValueNode Limit = new TypedValueNode(typeof(RangeConfig), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995039802)), StringDecoder.GetString(995039983), StringDecoder.GetString(995039883), StringDecoder.GetString(995039930)), AnnotationToolCommand.Standard3, null, null);
    
    /// <summary>
    /// Fills only the keys that are missing and leaves present values alone; for example, if the
    /// state lacks Limit but holds ShowGrid as false, Limit becomes 50.0 and ShowGrid stays false.
    /// Keys other than these three are not refilled here.
    /// </summary>
    internal override void EnsureDefaults() {
        if ((this.HasItem(Limit) == false)) {
            this.SetCalcerLiteral(Limit, false, 50.0);
        }
        if ((this.HasItem(SnapEnabled) == false)) {
            this.SetCalcerLiteral(SnapEnabled, false, false);
        }
        if ((this.HasItem(ShowGrid) == false)) {
            this.SetCalcerLiteral(ShowGrid, false, true);
        }
        // The base runs last, so these three keys are already in place when it runs.
        base.EnsureDefaults();
    }
    
    /// <summary>
    /// Items from the base come first, followed by these thirteen in the order listed.
    /// </summary>
    protected override void RegisterItems(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> items) {
        base.RegisterItems(items);
        this.AddItem(this.CreateLimitItem());
        this.AddItem(this.CreateRulersItem());
        this.AddItem(this.CreatePointFlagItem());
        this.AddItem(this.CreateSnapItem());
        this.AddItem(this.CreateGridItem());
        this.AddItem(this.CreateAxesItem());
        this.AddItem(this.CreateAutoScaleItem());
        this.AddItem(this.CreateLegendItem());
        this.AddItem(this.CreateToleranceItem());
        this.AddItem(this.CreateOriginList());
        this.AddItem(this.CreateAngleList());
        this.AddItem(this.CreateScaleItem());
        this.AddItem(this.CreateVisibleItem());
    }
    
    /// <summary>
    /// Differs from the other flag items by using ColumnMode.None and passing false as the last
    /// boolean before the context.
    /// </summary>
    internal AlignmentProperty CreateRootItem() {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.None, false, false, false, false, false, this.GetContext(), ItemTable, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    
    /// <summary>
    /// The flag items share one argument list and differ only in the key they pass, which is given
    /// both as the first and the second argument.
    /// </summary>
    internal AlignmentProperty CreatePointFlagItem() {
        return AlignmentProperty.GetOrCreate(ShowPoints, ShowPoints, this, false, true, ColumnMode.Full, false, false, false, false, true, this.GetContext(), ItemTable, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    
    internal AlignmentProperty CreateSnapItem() {
        return AlignmentProperty.GetOrCreate(SnapEnabled, SnapEnabled, this, false, true, ColumnMode.Full, false, false, false, false, true, this.GetContext(), ItemTable, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    
    internal AlignmentProperty CreateGridItem() {
        return AlignmentProperty.GetOrCreate(ShowGrid, ShowGrid, this, false, true, ColumnMode.Full, false, false, false, false, true, this.GetContext(), ItemTable, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    
    internal AlignmentProperty CreateAxesItem() {
        return AlignmentProperty.GetOrCreate(ShowAxes, ShowAxes, this, false, true, ColumnMode.Full, false, false, false, false, true, this.GetContext(), ItemTable, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    
    internal AlignmentProperty CreateRulersItem() {
        return AlignmentProperty.GetOrCreate(ShowRulers, ShowRulers, this, false, true, ColumnMode.Full, false, false, false, false, true, this.GetContext(), ItemTable, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    
    internal AlignmentProperty CreateAutoScaleItem() {
        return AlignmentProperty.GetOrCreate(AutoScale, AutoScale, this, false, true, ColumnMode.Full, false, false, false, false, true, this.GetContext(), ItemTable, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    
    internal AlignmentProperty CreateLegendItem() {
        return AlignmentProperty.GetOrCreate(ShowLegend, ShowLegend, this, false, true, ColumnMode.Full, false, false, false, false, true, this.GetContext(), ItemTable, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    
    /// <summary>
    /// The eighth argument is true here and in CreateLimitItem, but false in CreateScaleItem; the
    /// rest of the call is the same.
    /// </summary>
    internal DoublePropertyItem CreateToleranceItem() {
        return DoublePropertyItem.GetOrCreate(Tolerance, Tolerance, this, false, true, ColumnMode.Full, false, true, false, false, true, this.GetContext(), ItemTable, ButtonStyle.Flat, null, false, null);
    }
    
    /// <summary>
    /// The three option lists share the same decoded label string and start with a false argument
    /// that the double and flag items do not take.
    /// </summary>
    internal CalcItem<OriginOption> CreateOriginList() {
        return CalcItem<OriginOption>.GetOrCreate(false, Origin, Origin, this, false, true, OriginOption.GetOptions(), ColumnMode.Full, false, false, false, false, true, this.GetContext(), ItemTable, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }
    
    /// <summary>
    /// Builds the Offset option list with ByteLiteral choices, following the same pattern as the
    /// Origin and Angle lists.
    /// </summary>
    internal CalcItem<ByteLiteral> CreateOffsetList() {
        return CalcItem<ByteLiteral>.GetOrCreate(false, Offset, Offset, this, false, true, ByteLiteral.GetOptions(), ColumnMode.Full, false, false, false, false, true, this.GetContext(), ItemTable, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }
    
    internal CalcItem<AngleOption> CreateAngleList() {
        return CalcItem<AngleOption>.GetOrCreate(false, Angle, Angle, this, false, true, AngleOption.GetOptions(), ColumnMode.Full, false, false, false, false, true, this.GetContext(), ItemTable, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }
    
    /// <summary>
    /// Matches CreateToleranceItem except for a false eighth argument.
    /// </summary>
    internal DoublePropertyItem CreateScaleItem() {
        return DoublePropertyItem.GetOrCreate(Scale, Scale, this, false, true, ColumnMode.Full, false, false, false, false, true, this.GetContext(), ItemTable, ButtonStyle.Flat, null, false, null);
    }
    
    internal AlignmentProperty CreateVisibleItem() {
        return AlignmentProperty.GetOrCreate(Visible, Visible, this, false, true, ColumnMode.Full, false, false, false, false, true, this.GetContext(), ItemTable, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    
    /// <summary>
    /// Edits the Limit value that both the constructor and EnsureDefaults set to 50.0.
    /// </summary>
    internal DoublePropertyItem CreateLimitItem() {
        return DoublePropertyItem.GetOrCreate(Limit, Limit, this, false, true, ColumnMode.Full, false, true, false, false, true, this.GetContext(), ItemTable, ButtonStyle.Flat, null, false, null);
    }
}
