/*
 * Defines two calculation objects built on the sheet and calcer bases. One is a design-factors
 * sheet with twelve static nodes, and the other is an element descriptor that carries an integer
 * plus a start and an end number. Each class declares its nodes as static readonly fields and
 * seeds them with SetCalcerLiteral in its constructor. Its RegisterCalculators override then wraps
 * each node in a property item that a factory method builds. The sheet's constructor takes one of
 * two paths on its bool argument: either it seeds eleven value and option nodes and returns, or it
 * seeds only the state node and builds the collection nodes that AddDataRows later extends.
 */
namespace PrilaFenS.Snippets.Codes
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A sheet that pairs each of its twelve static nodes with exactly one factory method, so that
    /// adding a node means adding a field, a factory and an AddCalcer call.
    /// </summary>
    [Serializable]
    internal sealed class DesignFactorsSheet : CalcSheetBase
    {
        /// <summary>
        /// Set only on the path where m is false; when the sheet is built with m true the
        /// constructor returns before this line runs, so the field stays null for the life of that
        /// instance.
        /// </summary>
        private readonly CollectionAddNode addNode;

        /// <summary>
        /// The bool m picks the path: true seeds literal defaults for every node except StateKey,
        /// while false seeds only StateKey and then builds the collection nodes.
        /// </summary>
        internal DesignFactorsSheet(CalcContext b, AnnotationToolCommand e, string i, bool m, params Dialogs.ICalcerHost[] p) : base(b, e, i, p)
        {
            // The binding is created and not stored; it works on the dimension layer's calcer,
            // fetched with false as GetCalcer's flag.
            new LayerBinding(GetCalcer(DimensionLayer.LayerKey, false), DimensionLayer.LayerKey);
            // This test and the one below are exclusive, so every node receives a literal in
            // exactly one of the two paths.
            if (!m)
            {
                // The state node starts as a count record whose index origin is one.
                SetCalcerLiteral(StateKey, false, new CountRecord(IndexOrigin.One));
            }
            // The first three values go to nodes declared with AnnotationToolCommand.Standard2,
            // and the numeric values that follow go to nodes declared with Standard.
            if (m)
            {
                SetCalcerLiteral(NameKey, false, 0.9);
                SetCalcerLiteral(TypeKey, false, 0.65);
                SetCalcerLiteral(TaxRateValue, false, 0.75);
                SetCalcerLiteral(CountKey, false, 2.5);
                SetCalcerLiteral(OffsetValue, false, 2.5);
                // Unlike the other defaults, the reference node for Rebar takes its starting value
                // from the command passed in, read once here at construction.
                SetCalcerLiteral(DepthKey, false, e.GetWindow());
                // Both option nodes get an object default rather than a number: a uniform spacing
                // mode here and a centred alignment below.
                SetCalcerLiteral(AreaKey, false, new LoadCaseInfo(SpacingMode.Uniform));
                SetCalcerLiteral(LengthKey, false, 2.5);
                SetCalcerLiteral(LimitValue, false, 4d);
                SetCalcerLiteral(GradeKey, false, 2.5);
                SetCalcerLiteral(IdKey, false, new AlignmentValue(AlignmentMode.Center));
                // Returning here skips both collection nodes, so a sheet built with m true has no
                // add node of its own.
                return;
            }
            // The first node is parented to this sheet, takes true for its fourth argument and
            // gets an empty host list.
            addNode = new CollectionAddNode(this, GetModel(), StringDecoder.GetString(994692371), this, true, Array.Empty<Dialogs.ICalcerHost>());
            // The second node hangs under ParentNode and lists addNode as its host, which means
            // addNode must already be assigned, so these two lines cannot swap.
            new CollectionAddNode(ParentNode, GetModel(), StringDecoder.GetString(994692388), this, false, new Dialogs.ICalcerHost[] { addNode });
        }

        /// <summary>
        /// Reference nodes such as this one are declared with a target type (here CountRecord),
        /// while value nodes are declared with a command style, which is why two node classes
        /// appear in this list.
        /// </summary>
        internal static readonly TypedReferenceNode StateKey = new TypedReferenceNode(typeof(DesignFactorsSheet), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994685717)), StringDecoder.GetString(994695681), StringDecoder.GetString(994695681), StringDecoder.GetString(994695699), null), typeof(CountRecord), null, false, false);

        /// <summary>
        /// Each descriptor passes the same decoded string twice, in its second and third slots.
        /// </summary>
        internal static readonly TypedValueNode NameKey = new TypedValueNode(typeof(DesignFactorsSheet), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994685902)), StringDecoder.GetString(994695897), StringDecoder.GetString(994695897), StringDecoder.GetString(994695932), null), AnnotationToolCommand.Standard2, null, null);

        internal static readonly TypedValueNode TypeKey = new TypedValueNode(typeof(DesignFactorsSheet), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994685923)), StringDecoder.GetString(994695847), StringDecoder.GetString(994695847), StringDecoder.GetString(994695932), null), AnnotationToolCommand.Standard2, null, null);

        internal static readonly TypedValueNode TaxRateValue = new TypedValueNode(typeof(DesignFactorsSheet), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994685844)), StringDecoder.GetString(994696571), StringDecoder.GetString(994696571), StringDecoder.GetString(994695932), null), AnnotationToolCommand.Standard2, null, null);

        /// <summary>
        /// From here on the value nodes use AnnotationToolCommand.Standard rather than Standard2.
        /// </summary>
        internal static readonly TypedValueNode CountKey = new TypedValueNode(typeof(DesignFactorsSheet), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994685513)), StringDecoder.GetString(994696306), StringDecoder.GetString(994696306), StringDecoder.GetString(994685538), null), AnnotationToolCommand.Standard, null, null);

        internal static readonly TypedValueNode OffsetValue = new TypedValueNode(typeof(DesignFactorsSheet), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994685470)), StringDecoder.GetString(994696328), StringDecoder.GetString(994696328), StringDecoder.GetString(994685538), null), AnnotationToolCommand.Standard, null, null);

        /// <summary>
        /// Despite its name this node holds a Rebar reference, and its editor offers
        /// GetModel().ColumnRules as choices.
        /// </summary>
        internal static readonly TypedReferenceNode DepthKey = new TypedReferenceNode(typeof(DesignFactorsSheet), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994685491)), StringDecoder.GetString(994697028), StringDecoder.GetString(994697028), StringDecoder.GetString(994685538), null), typeof(Rebar), null, false, false);

        internal static readonly TypedReferenceNode AreaKey = new TypedReferenceNode(typeof(DesignFactorsSheet), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994685668)), StringDecoder.GetString(994685593), StringDecoder.GetString(994685593), StringDecoder.GetString(994685538), null), typeof(LoadCaseInfo), null, false, false);

        internal static readonly TypedValueNode LengthKey = new TypedValueNode(typeof(DesignFactorsSheet), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994685628)), StringDecoder.GetString(994686289), StringDecoder.GetString(994686289), StringDecoder.GetString(994686329), null), AnnotationToolCommand.Standard, null, null);

        internal static readonly TypedValueNode LimitValue = new TypedValueNode(typeof(DesignFactorsSheet), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994686215)), StringDecoder.GetString(994686264), StringDecoder.GetString(994686264), StringDecoder.GetString(994686329), null), AnnotationToolCommand.Standard, null, null);

        internal static readonly TypedValueNode GradeKey = new TypedValueNode(typeof(DesignFactorsSheet), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994686441)), StringDecoder.GetString(994686338), StringDecoder.GetString(994686338), StringDecoder.GetString(994686329), null), AnnotationToolCommand.Standard, null, null);

        internal static readonly TypedReferenceNode IdKey = new TypedReferenceNode(typeof(DesignFactorsSheet), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994686387)), StringDecoder.GetString(994686052), StringDecoder.GetString(994686052), StringDecoder.GetString(994681204), null), typeof(AlignmentValue), null, false, false);

        /// <summary>
        /// The dictionary b is not read, and base.RegisterCalculators is not called, unlike in
        /// ElementDescriptor, so only these twelve items are registered.
        /// </summary>
        protected override void RegisterCalculators(Dictionary<object, Dialogs.IPropertyItem> b)
        {
            AddCalcer(CreateKeyColumn());
            AddCalcer(CreateShareRateSeries());
            AddCalcer(CreateMarginRateSeries());
            AddCalcer(CreateTaxRateSeries());
            AddCalcer(CreateScaleSeries());
            AddCalcer(CreateOffsetSeries());
            AddCalcer(CreateReferenceColumn());
            AddCalcer(CreateLookupColumn());
            AddCalcer(CreateWeightSeries());
            AddCalcer(CreateLimitSeries());
            AddCalcer(CreateFloorSeries());
            AddCalcer(CreateFlagColumnDefinition());
        }

        /// <summary>
        /// The enumerable b is ignored; each call adds one more collection node under ParentNode,
        /// hosted by addNode.
        /// </summary>
        protected override void AddDataRows(System.Collections.IEnumerable b)
        {
            // GetUniqueName is given ParentNode as the set of existing siblings and a start index
            // of 1, so repeated calls yield distinct names instead of duplicates.
            new CollectionAddNode(ParentNode, GetModel(), AnnotationToolCommand.GetUniqueName((System.Collections.Generic.IEnumerable<object>)ParentNode, StringDecoder.GetString(994694120), 1, false, true, string.Empty), this, false, new Dialogs.ICalcerHost[] { addNode });
            // Setting the title comes before Refresh so that a single refresh shows both the new
            // node and the new title.
            GetContext().SetTitle(StringDecoder.GetString(994694141));
            GetContext().Refresh();
        }

        /// <summary>
        /// Item factories for reference nodes take an options list (here CountRecord.GetOptions())
        /// and the shared decoded label; those for number nodes take neither.
        /// </summary>
        internal CalcItem<CountRecord> CreateKeyColumn()
        {
            return CalcItem<CountRecord>.GetOrCreate(false, StateKey, StateKey, this, false, true, CountRecord.GetOptions(), ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Large, null, false, null);
        }

        internal DoublePropertyItem CreateShareRateSeries()
        {
            return DoublePropertyItem.GetOrCreate(NameKey, NameKey, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Large, null, false, null);
        }

        internal DoublePropertyItem CreateMarginRateSeries()
        {
            return DoublePropertyItem.GetOrCreate(TypeKey, TypeKey, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Large, null, false, null);
        }

        internal DoublePropertyItem CreateTaxRateSeries()
        {
            return DoublePropertyItem.GetOrCreate(TaxRateValue, TaxRateValue, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Large, null, false, null);
        }

        internal DoublePropertyItem CreateScaleSeries()
        {
            return DoublePropertyItem.GetOrCreate(CountKey, CountKey, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Large, null, false, null);
        }

        internal DoublePropertyItem CreateOffsetSeries()
        {
            return DoublePropertyItem.GetOrCreate(OffsetValue, OffsetValue, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Large, null, false, null);
        }

        /// <summary>
        /// The only item whose choices come from the model rather than from a static GetOptions
        /// method on its value type.
        /// </summary>
        internal CalcItem<Rebar> CreateReferenceColumn()
        {
            return CalcItem<Rebar>.GetOrCreate(false, DepthKey, DepthKey, this, false, true, GetModel().ColumnRules, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Large, null, false, null);
        }

        internal CalcItem<LoadCaseInfo> CreateLookupColumn()
        {
            return CalcItem<LoadCaseInfo>.GetOrCreate(false, AreaKey, AreaKey, this, false, true, LoadCaseInfo.GetOptions(), ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Large, null, false, null);
        }

        internal DoublePropertyItem CreateWeightSeries()
        {
            return DoublePropertyItem.GetOrCreate(LengthKey, LengthKey, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Large, null, false, null);
        }

        internal DoublePropertyItem CreateLimitSeries()
        {
            return DoublePropertyItem.GetOrCreate(LimitValue, LimitValue, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Large, null, false, null);
        }

        internal DoublePropertyItem CreateFloorSeries()
        {
            return DoublePropertyItem.GetOrCreate(GradeKey, GradeKey, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Large, null, false, null);
        }

        internal CalcItem<AlignmentValue> CreateFlagColumnDefinition()
        {
            return CalcItem<AlignmentValue>.GetOrCreate(false, IdKey, IdKey, this, false, true, AlignmentValue.GetOptions(), ColumnMode.Stretch, true, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Large, null, false, null);
        }
    }

    /// <summary>
    /// A calcer for one entry owned by an ElementListCalcer, holding an integer plus a start value
    /// and an end value.
    /// </summary>
    [Serializable]
    internal sealed class ElementDescriptor : CalcerBase
    {
        /// <summary>
        /// The list calcer that this descriptor was created for; it is set once in the constructor
        /// and not reassigned.
        /// </summary>
        protected readonly ElementListCalcer ownerKey;

        /// <summary>
        /// Holds the start value, seeded from the constructor's m argument.
        /// </summary>
        internal static readonly TypedValueNode DepthKey = new TypedValueNode(typeof(ElementDescriptor), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995061805)), StringDecoder.GetString(994807373), StringDecoder.GetString(994749168), StringDecoder.GetString(995061958), null), AnnotationToolCommand.Standard, null, null);

        internal static readonly TypedValueNode EndValue = new TypedValueNode(typeof(ElementDescriptor), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995061973)), StringDecoder.GetString(994810866), StringDecoder.GetString(994749112), StringDecoder.GetString(995061958), null), AnnotationToolCommand.Standard, null, null);

        /// <summary>
        /// A reference node typed as int; it starts at 0 and is read back through ReadIntValue.
        /// </summary>
        internal static readonly TypedReferenceNode ValueColumn = new TypedReferenceNode(typeof(ElementDescriptor), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995061902)), StringDecoder.GetString(994726398), StringDecoder.GetString(994726386), StringDecoder.GetString(995061958), null), typeof(int), null, false, false);

        // The names other files read the start and end values by (the width of a plate is its end value).
        internal static TypedValueNode Depth => EndValue;

        /// <summary>
        /// Seeds all three nodes; with m = 0 and p = 120, DepthKey holds 0 and EndValue holds 120,
        /// so a caller reading Depth gets the 120 node.
        /// </summary>
        internal ElementDescriptor(CalcContext b, AnnotationToolCommand e, ElementListCalcer i, double m, double p, params Dialogs.ICalcerHost[] r) : base(b, e, r)
        {
            ownerKey = i;
            // The integer node always starts at 0 whatever the arguments are.
            SetCalcerLiteral(ValueColumn, false, 0);
            SetCalcerLiteral(DepthKey, false, m);
            SetCalcerLiteral(EndValue, false, p);
        }

        /// <summary>
        /// Returns the current value of ValueColumn, which is 0 until something sets it.
        /// </summary>
        internal int ReadIntValue()
        {
            return GetCalcerValue(ValueColumn);
        }

        /// <summary>
        /// Registers the base items first and then three items of its own, one per static node.
        /// </summary>
        protected override void RegisterCalculators(Dictionary<object, Dialogs.IPropertyItem> b)
        {
            // Calling the base first keeps its items ahead of the three below.
            base.RegisterCalculators(b);
            AddCalcer(CreateValueColumnDefinition());
            AddCalcer(CreateStartSeries());
            AddCalcer(CreateEndSeries());
        }

        /// <summary>
        /// Unlike the number items, this one uses ColumnMode.None, the small button style and left
        /// alignment, and it passes true where the others pass false as the fourth argument.
        /// </summary>
        internal AlignmentProperty CreateValueColumnDefinition()
        {
            return AlignmentProperty.GetOrCreate(ValueColumn, ValueColumn, this, true, true, ColumnMode.None, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Small, null, false, null, false, System.Windows.HorizontalAlignment.Left);
        }

        /// <summary>
        /// The start and end items share identical settings apart from the node each wraps.
        /// </summary>
        internal DoublePropertyItem CreateStartSeries()
        {
            return DoublePropertyItem.GetOrCreate(DepthKey, DepthKey, this, false, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Large, null, false, null);
        }

        internal DoublePropertyItem CreateEndSeries()
        {
            return DoublePropertyItem.GetOrCreate(EndValue, EndValue, this, false, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Large, null, false, null);
        }
    }
}
