/*
 * Defines a serializable calculator element that keeps its parent FilterReport, seeds an integer
 * column to 0 and a double node to 300.00, then registers itself with its tool command's source
 * table. The integer value is read back through a cached runtime conversion to int. After the base
 * property build finishes, a property view for the double node is added.
 */
using System.Collections.Generic;
using System.Text;

[global::System.Serializable]
internal sealed class CalculatedField : CalcerBase
{
    protected readonly FilterReport filterReport;
    
    internal CalculatedField(CalcerDocument document, AnnotationToolCommand command, FilterReport report, params Dialogs.ICalcerHost[] hosts) : base(document, command, hosts)
    {
        filterReport = report;
        // Defaults are set before the instance is handed to the source table in the last
        // constructor step.
        this.SetCalcerLiteral(IntValueColumn, false, 0);
        this.SetCalcerLiteral(DoubleValueNode, false, 300.00);
        
        // This runs last, so the table receives an instance whose report field and defaults are
        // already assigned.
        this.GetToolCommand().GetSourceTable().DoAddValue(this);
    }
    
    internal static readonly TypedValueNode DoubleValueNode = new TypedValueNode(typeof(CalculatedField), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995051600)), StringDecoder.GetString(994801154), StringDecoder.GetString(995051525), StringDecoder.GetString(994670176), default), AnnotationToolCommand.DefaultUnit, default, default);
    
    internal static readonly ValueColumnNode IntValueColumn = new ValueColumnNode(typeof(CalculatedField), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995051540)), StringDecoder.GetString(994726398), StringDecoder.GetString(994726386), StringDecoder.GetString(994670176), default), typeof(int), default, false, false);
    
    internal FilterReport GetParentRecord()
    {
        return filterReport;
    }
    
    internal int ReadIntValue()
    {
        // The call site is created on first use and reused from a static field. GetCalcerValue
        // returns an object, and the binder converts it with C# conversion rules, so a value with
        // no conversion to int throws at runtime.
        if (ConvertCache.ConvertSite == null)
        {
            ConvertCache.ConvertSite = global::System.Runtime.CompilerServices.CallSite<global::System.Func<global::System.Runtime.CompilerServices.CallSite, object, int>>.Create(global::Microsoft.CSharp.RuntimeBinder.Binder.Convert(global::Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(int), typeof(CalculatedField)));
        }
        
        return ConvertCache.ConvertSite.Target(ConvertCache.ConvertSite, this.GetCalcerValue(IntValueColumn));
    }
    
    protected override void OnBuildComplete(global::System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> items)
    {
        base.OnBuildComplete(items);
        // Only the double node's view is added here; BuildIntColumn is not called.
        this.AddPropertyItem(this.BuildTypeView());
    }
    
    internal AlignmentProperty BuildIntColumn()
    {
        return AlignmentProperty.GetOrCreate(IntValueColumn, IntValueColumn, this, true, true, ColumnMode.Default, false, false, false, false, false, this.GetContext(), CaseTextSource, ButtonStyle.Spin, default, false, default, false, global::System.Windows.HorizontalAlignment.Left);
    }
    
    internal DoublePropertyItem BuildTypeView()
    {
        return DoublePropertyItem.GetOrCreate(DoubleValueNode, DoubleValueNode, this, false, true, ColumnMode.Wide, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Combo, default, false, default);
    }
    
    private static class ConvertCache
    {
        
        public static global::System.Runtime.CompilerServices.CallSite<global::System.Func<global::System.Runtime.CompilerServices.CallSite, object, int>> ConvertSite;
    }
}
