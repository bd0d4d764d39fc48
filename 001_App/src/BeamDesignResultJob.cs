/*
 * Declares two serializable calcer nodes that set up their own values and build the editable items
 * that show and change them. BeamDesignResultJob puts the two numbers and two dimensions from its
 * main constructor into four static keys. It then attaches three helper objects to named calcers.
 * When output items are collected it adds four items built from those keys. ParameterizedCall sets
 * both of its section references to the command's first column and registers two items whose
 * choices come from that same column list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Dialogs;

[Serializable]
internal sealed class BeamDesignResultJob : AngleKeys
{
    /// <summary>
    /// Most arguments go to the base constructor; y and z become the defaults of LowCalcer and
    /// HighCalcer, and the dimensions s and x seed LowBandSeries and HighBandSeries.
    /// </summary>
    internal BeamDesignResultJob(CalcerNode b, AnnotationToolCommand e, string i, double m, double p, ConvertedValue r, Dimension s, Dimension x, double y, double z, bool @as, bool by) :
        base(b, e, i, m, p, r, @as, by)
    {
        this.SetCalcerLiteral(CalcerKeys2.Label2, false, "False");
        this.SetCalcerLiteral(LowCalcer, false, y);
        this.SetCalcerLiteral(HighCalcer, false, z);
        this.SetCalcerLiteral(LowBandSeries, false, s);
        this.SetCalcerLiteral(HighBandSeries, false, x);

        // The three helper instances are not stored here, so anything they do to the fetched
        // calcers happens inside their constructors.
        new SummaryExporter(this.GetCalcer(NamedItem3.Caption, false), NamedItem3.Caption);
        new UnitReportBuilder(this.GetCalcer(NamedItem3.Unit, false), NamedItem3.Unit);
        new ReportRowProvider(this.GetCalcer(NamedItem3.GroupedNotes, false), NamedItem3.GroupedNotes);
    }

    /// <summary>
    /// Used by Duplicate: it takes the existing children and the source node p, and leaves all
    /// setup to the base constructor.
    /// </summary>
    internal BeamDesignResultJob(CalcerNode b, AnnotationToolCommand e, string i, IEnumerable<ICalcerHost> m, CalcerBase p) : base(b, e, i, m, p)
    {
    }

    /// <summary>
    /// These static keys are shared by every instance; each pairs this class with a descriptor, and
    /// the Build methods and constructor look values up by them.
    /// </summary>
    internal static readonly TypedValueNode LowCalcer = new TypedValueNode(typeof(BeamDesignResultJob), new CalcerDescriptor(new ResourceKey(12, "UHIRU"), "IsRectangularIRU", "IsRectangularIRU", "IsRectangularIRU", default), AnnotationToolCommand.Standard, null, null);

    internal static readonly TypedValueNode HighCalcer = new TypedValueNode(typeof(BeamDesignResultJob), new CalcerDescriptor(new ResourceKey(12, "TFIRU"), "DepthIRU", "Depth_IRU", "Depth_IRU", default), AnnotationToolCommand.Standard, null, null);

    internal static readonly ReferenceValueNode LowBandSeries = new ReferenceValueNode(typeof(BeamDesignResultJob), new CalcerDescriptor(new ResourceKey(11, "TWIRU"), "WidthIRU", "Width_IRU", "Width_IRU", default), typeof(OperatorKind), null, false, false);

    internal static readonly ReferenceValueNode HighBandSeries = new ReferenceValueNode(typeof(BeamDesignResultJob), new CalcerDescriptor(new ResourceKey(11, "TFLIRU"), "Flange_Thick_IRU", "FlangeThickIRU", "FlangeThickIRU", default), typeof(OperatorKind), null, false, false);

    // The names the main window uses for the start and end bar dimensions (LowBandSeries, HighBandSeries).
    internal static ReferenceValueNode StartDimensionKey => LowBandSeries;
    internal static ReferenceValueNode EndDimensionKey => HighBandSeries;

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsEditable() => !this.DefaultFlag;

    /// <summary>
    /// The copy keeps the same parent and command and gets a suffixed name, so "B1" becomes
    /// "B1.Wrapper"; it is handed the current children and this node as its source.
    /// </summary>
    internal override void Duplicate() => new BeamDesignResultJob(this.GetParent(), this.GetCommand(), this.GetName() + "." + "Wrapper", this.EnumerateChildren(), this);

    protected override void CollectOutputItems(Dictionary<object, IDependency> b)
    {
        // Base items are registered first; the two dimension pickers are added before the two
        // numeric fields.
        base.CollectOutputItems(b);

        this.AddCalcer(this.BuildLowBandSeries());
        this.AddCalcer(this.BuildHighBandSeries());
        this.AddCalcer(this.BuildLowCalcer());
        this.AddCalcer(this.BuildHighCalcer());

    }

    /// <summary>
    /// The same key is passed as both identifier and source, so GetOrCreate works per key; the
    /// context and CaseTextSource come from this node.
    /// </summary>
    internal DoublePropertyItem BuildLowCalcer() => DoublePropertyItem.GetOrCreate(LowCalcer, LowCalcer,
    this, false, true, ColumnMode.Selection, false, true, false, false, true, this.GetContext(), CalcerKeys2.CaseTextSource, ButtonStyle.Standard, null, false, null
    );

    internal DoublePropertyItem BuildHighCalcer() => DoublePropertyItem.GetOrCreate(HighCalcer, HighCalcer,
    this, false, true, ColumnMode.Selection, false, true, false, false, true, this.GetContext(), CalcerKeys2.CaseTextSource, ButtonStyle.Standard, null, false, null
    );

    [System.Runtime.CompilerServices.SpecialName]
    internal override CalcItem<ConvertedValue> BuildValueCell() => CalcItem<ConvertedValue>.GetOrCreate(false, NamedItem3.CalcValueKey, NamedItem3.CalcValueKey,
    this, false, true, System.Linq.Enumerable.Where(this.GetCommand().BuildCalcList(),
    x => x is ConvertedValue), ColumnMode.Selection, false, true, false, false, true, this.GetContext(), CalcerKeys2.CaseTextSource, false,
    "The length of internal bridge steel section", ButtonStyle.Standard, null, false, null
    );

    /// <summary>
    /// The null test runs before GetPrimaryItem so null entries are skipped instead of
    /// dereferenced; only KindFour entries remain as choices.
    /// </summary>
    internal CalcItem<OperatorKind> BuildLowBandSeries() => CalcItem<OperatorKind>.GetOrCreate(false, LowBandSeries, LowBandSeries,
    this, false, true, System.Linq.Enumerable.Where(this.GetCommand().BuildCalcList(),
    x => (x != null) && (x.GetPrimaryItem() == CalcerTypeCodeValue.KindFour)), ColumnMode.Selection, false, true, false, false, true, this.GetContext(), CalcerKeys2.CaseTextSource, false,
    "The length of internal bridge steel section", ButtonStyle.Standard, null, false, null
    );
    /// <summary>
    /// The end dimension uses the same KindFour filter as the start, so both pickers offer the same
    /// candidates.
    /// </summary>
    internal CalcItem<OperatorKind> BuildHighBandSeries() => CalcItem<OperatorKind>.GetOrCreate(false, HighBandSeries, HighBandSeries,
    this, false, true, System.Linq.Enumerable.Where(this.GetCommand().BuildCalcList(),
    x => (x != null) && (x.GetPrimaryItem() == CalcerTypeCodeValue.KindFour)), ColumnMode.Selection, false, true, false, false, true, this.GetContext(), CalcerKeys2.CaseTextSource, false,
    "The length of internal bridge steel section", ButtonStyle.Standard, null, false, null
    );
}
[Serializable]
internal sealed class ParameterizedCall : BaseNode
{
    /// <summary>
    /// Both references start at the first entry of e.Columns, so the command must supply at least
    /// one column.
    /// </summary>
    internal ParameterizedCall(CalcerNode b, AnnotationToolCommand e, BinderBase i, params ICalcerHost[] m) :
        base(b, e, i, m)
    {
        this.SetCalcerLiteral(FirstValueSeries, false, e.Columns.First());
        this.SetCalcerLiteral(SecondValueSeries, false, e.Columns.First());
    }

    internal static readonly ReferenceValueNode FirstValueSeries = new ReferenceValueNode(typeof(ParameterizedCall), new CalcerDescriptor(new ResourceKey(11, "ADCFBRDFYC"), "SectionIRU", string.Empty, "SectionIRU", default), typeof(LoadCaseElement), null, false, false);

    internal static readonly ReferenceValueNode SecondValueSeries = new ReferenceValueNode(typeof(ParameterizedCall), new CalcerDescriptor(new ResourceKey(11, "ADDADLFBDB"), "SectionIRU", string.Empty, "SectionIRU", default), typeof(LoadCaseElement), null, false, false);

    /// <summary>
    /// An empty host array is passed rather than null, so the params array the base receives is
    /// never null.
    /// </summary>
    internal static BaseNode Create(CalcerNode b, AnnotationToolCommand e, BinderBase i) => new ParameterizedCall(b, e, i, System.Array.Empty<ICalcerHost>());

    /// <summary>
    /// Registers both section pickers in order, first then second.
    /// </summary>
    protected override void RegisterCalcers(Dictionary<object, IDependency> b)
    {
        this.AddCalcer(this.BuildFirstValueSeries());
        this.AddCalcer(this.BuildSecondValueSeries());
    }

    /// <summary>
    /// The options are the command's Columns, the same list the constructor took its defaults from,
    /// so the initial value is always one of the choices.
    /// </summary>
    internal CalcItem<LoadCaseElement> BuildFirstValueSeries() => CalcItem<LoadCaseElement>.GetOrCreate(false, FirstValueSeries, FirstValueSeries,
        this, false, true, this.GetCommand().Columns, ColumnMode.Selection, false, false, false, false, true, this.GetContext(), CalcerKeys2.CaseTextSource, false,
        "Section For Internal Bridge steel", ButtonStyle.Standard, null, false, null);

    /// <summary>
    /// Uses the same settings as the first picker, differing only in the key it reads and writes.
    /// </summary>
    internal CalcItem<LoadCaseElement> BuildSecondValueSeries() => CalcItem<LoadCaseElement>.GetOrCreate(false, SecondValueSeries, SecondValueSeries,
        this, false, true, this.GetCommand().Columns, ColumnMode.Selection, false, false, false, false, true, this.GetContext(), CalcerKeys2.CaseTextSource, false,
        "Section For Internal Bridge steel", ButtonStyle.Standard, null, false, null);
}
