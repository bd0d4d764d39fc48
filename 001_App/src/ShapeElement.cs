/*
 * Defines a calculated shape element: its property-grid rows, a derived extra row and a labelled
 * measurement figure. The constructor seeds literal defaults and creates one evaluator per result
 * record. The static descriptor nodes act as keys throughout: the item builders wrap them as grid
 * rows, and GetExtraItems and CreateMeasurement look values up by them. GetExtraItems reads its
 * values through a host-bound ValuePair, while CreateMeasurement reads them from the building
 * model in WinMain.
 */
using static PrilaFens.WinMain;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;

[Serializable]
internal sealed partial class ShapeElement : CalcElementBase
{
    /// <summary>
    /// The size defaults to 34 and the placement to Centered. The placement enum is cast straight
    /// to ShellKind, so the two enums must keep matching underlying values.
    /// </summary>
    internal ShapeElement(ModelContainer owner, AnnotationToolCommand command, string name, SectionDefinition section, double size = 34d, PlacementMode mode = PlacementMode.Centered) : base(owner, command, name, size, section, (ShellKind)mode)
    {
        // The base takes the placement as the record kind (ShellKind) that CurvedEntity passes there.
        // The constructor sets the starting literal values for the label, limit, stiffness, height
        // and lock before the evaluators are attached.
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994638661));
        // The starting values are 20 for the limit, 20 for the final stiffness, 30 for the height
        // and false for the lock.
        SetCalcerLiteral(LimitValue, false, (object)20d);
        SetCalcerLiteral(FinalStiffness, false, (object)20d);
        SetCalcerLiteral(Height, false, (object)30d);
        SetCalcerLiteral(IsLocked, false, (object)false);
        // Each evaluator gets the result source for one record and this element. The new objects
        // are not stored here, so any link between them and the element comes from their own
        // constructors.
        new MomentEvaluator(GetResultSource(EntityRecord.MomentAxisX, false), EntityRecord.MomentAxisX, this);
        new MomentEvaluator(GetResultSource(EntityRecord.MomentAxisY, false), EntityRecord.MomentAxisY, this);
        new MomentEvaluator(GetResultSource(EntityRecord.ShearX, false), EntityRecord.ShearX, this);
        new ForceEvaluator(GetResultSource(EntityRecord.ShearY, false), EntityRecord.ShearY, this);
        new ForceEvaluator(GetResultSource(EntityRecord.AxialForce, false), EntityRecord.AxialForce, this);
        new ForceEvaluator(GetResultSource(EntityRecord.Torque, false), EntityRecord.Torque, this);
        new RatioEvaluator(GetResultSource(EntityRecord.Displacement, false), EntityRecord.Displacement, this);
        new RatioEvaluator(GetResultSource(EntityRecord.Rotation, false), EntityRecord.Rotation, this);
        new DeformationEvaluator(GetResultSource(EntityRecord.Drift, false), EntityRecord.Drift, this);
        new DeformationEvaluator(GetResultSource(EntityRecord.Curvature, false), EntityRecord.Curvature, this);
        new ProductEvaluator(GetResultSource(EntityRecord.Pressure, false), EntityRecord.Pressure, this);
        // The exporter, unlike the evaluators above, is given no element reference.
        new SectionExporter(GetResultSource(EntityRecord.Strain, false), EntityRecord.Strain);
    }

    /// <summary>
    /// Each descriptor pairs a resource key with decoded text, under the Standard command. The
    /// number-valued nodes use key category 12, and the boolean lock key uses 11.
    /// </summary>
    internal static readonly TypedValueNode LimitValue = new TypedValueNode(typeof(ShapeElement), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994638688)), StringDecoder.GetString(994638613), StringDecoder.GetString(994638628), StringDecoder.GetString(994638661), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode FinalStiffness = new TypedValueNode(typeof(ShapeElement), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994638791)), StringDecoder.GetString(994638840), StringDecoder.GetString(994638731), StringDecoder.GetString(994638661), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode Height = new TypedValueNode(typeof(ShapeElement), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994638756)), StringDecoder.GetString(994638425), StringDecoder.GetString(994637330), StringDecoder.GetString(994638661), null), AnnotationToolCommand.Standard, null, null);
    /// <summary>
    /// A plain CalcerKey typed as bool, with false passed among its constructor arguments.
    /// </summary>
    internal static readonly CalcerKey IsLocked = new CalcerKey(typeof(ShapeElement), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994638442)), StringDecoder.GetString(994637452), StringDecoder.GetString(994637471), StringDecoder.GetString(994638661), null), typeof(bool), null, false, false);

    protected override void PopulateItems(Dictionary<object, Dialogs.IPropertyItem> rows)
    {
        // The name, view, description, linked-items and value rows under the base's names, in the
        // order the sibling elements (CurvedEntity, DeckSolidSection) add them.
        AddItem(NameRow());
        // Using `as` means a non-string literal reads as null and is treated like an empty label.
        string label = GetCalcerLiteral(CalcerKeys2.Label2) as string;
        if (label != null && label != string.Empty)
        {
            // The comment row appears only for a non-empty label, so the row count changes with
            // the label.
            AddItem(CommentRow());
        }
        AddItem(CreateView());
        AddItem(CaptionRow());
        AddItem(BuildLinkedItems());
        AddItem(BuildSourceItems());
        AddItem(CreateSummaryCalcer());
        // The three editable inputs come before the result rows. The results are listed as moment
        // X, shear X, moment Y, shear Y, torque, axial force and so on, which is not the order the
        // constructor creates their evaluators in.
        AddItem(LimitValueItem());
        AddItem(FinalStiffnessItem());
        AddItem(HeightItem());
        AddItem(MomentAxisXItem());
        AddItem(ShearXItem());
        AddItem(MomentAxisYItem());
        AddItem(ShearYItem());
        AddItem(TorqueItem());
        AddItem(AxialForceItem());
        AddItem(DisplacementItem());
        AddItem(RotationItem());
        AddItem(DriftItem());
        AddItem(CurvatureItem());
        AddItem(PressureItem());
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override CalcItem<ConvertedValue> BuildSourceItems()
    {
        // Filters the command's calculation list down to SectionDefinition entries, so only
        // sections can be chosen as the shape. Shape is passed as both key arguments.
        return CalcItem<ConvertedValue>.GetOrCreate(false, CalcElementBase.Shape, CalcElementBase.Shape, this, false, true, Enumerable.Where<ConvertedValue>(GetCommand().BuildCalcList(), ((ConvertedValue value) =>
        {
            return (object)value is SectionDefinition;
        })), ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem FinalStiffnessItem()
    {
        // The three double items differ only in the descriptor they wrap.
        return DoublePropertyItem.GetOrCreate(FinalStiffness, FinalStiffness, this, false, true, ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem LimitValueItem()
    {
        return DoublePropertyItem.GetOrCreate(LimitValue, LimitValue, this, false, true, ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem HeightItem()
    {
        return DoublePropertyItem.GetOrCreate(Height, Height, this, false, true, ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    internal AlignmentProperty IsLockedItem()
    {
        // Left-aligned boolean row. Unlike the double items, it passes false in the eighth flag
        // position.
        return AlignmentProperty.GetOrCreate(IsLocked, IsLocked, this, false, true, ColumnMode.Full, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    /// <summary>
    /// Builds the base rows plus one extra row. Every lookup below must succeed: if any value is
    /// missing, an empty array is returned in place of the whole list, base rows included.
    /// </summary>
    internal override IEnumerable<PropertyBag> GetExtraItems(Dialogs.ICalcerHost host)
    {
        // Values are read through the host, so they reflect the host's current state rather than
        // the stored literals alone.
        ValuePair values = new ValuePair(host, this);
        ConvertedValue shape;
        double factor;
        List<PropertyBag> rows;
        double spacing, curvature, height;
        PropertyBag row;
        object shapeValue;
        if (!values.TryGetValue(CalcElementBase.Shape, out shapeValue))
        {
            return new PropertyBag[0];
        }
        // The dynamic casts convert at run time. A stored value of an incompatible type throws a
        // binder exception here instead of returning empty.
        shape = (dynamic)shapeValue;
        object lookupValue;
        // The selected shape must itself expose a primary property, or no rows are produced.
        if (!new ValuePair(host, shape).TryGetValue(OperatorKind.PrimaryProperty, out lookupValue))
        {
            return new PropertyBag[0];
        }
        double lookup = (dynamic)lookupValue;
        object spacingValue;
        if (!values.TryGetValue(EntityRecord.Spacing, out spacingValue))
        {
            return new PropertyBag[0];
        }
        spacing = (dynamic)spacingValue;
        object stiffnessValue;
        if (!values.TryGetValue(FinalStiffness, out stiffnessValue))
        {
            return new PropertyBag[0];
        }
        double stiffness = (dynamic)stiffnessValue;
        object limitValue;
        if (!values.TryGetValue(LimitValue, out limitValue))
        {
            return new PropertyBag[0];
        }
        double limit = (dynamic)limitValue;
        object heightValue;
        if (!values.TryGetValue(Height, out heightValue))
        {
            return new PropertyBag[0];
        }
        double ownHeight = (dynamic)heightValue;
        object lockedValue;
        if (!values.TryGetValue(IsLocked, out lockedValue))
        {
            return new PropertyBag[0];
        }
        bool locked = (dynamic)lockedValue;
        object curvatureValue;
        if (!values.TryGetValue(EntityRecord.Curvature, out curvatureValue))
        {
            return new PropertyBag[0];
        }
        curvature = (dynamic)curvatureValue;
        // The factor is spacing times curvature. For example, spacing 2 and curvature 0.5 give 1,
        // and a shape secondary value of 30 then makes the row's second figure 1 × 30 = 30.
        factor = spacing * curvature;
        // A new ValuePair over the shape is used for its secondary value, separate from the one
        // used for the primary lookup.
        ValuePair shapeValues = new ValuePair(host, shape);
        object shapeHeightValue;
        if (!shapeValues.TryGetValue(OperatorKind.SecondaryProperty, out shapeHeightValue))
        {
            return new PropertyBag[0];
        }
        height = (dynamic)shapeHeightValue;
        // Base rows come first and the derived row is appended last.
        rows = new List<PropertyBag>(base.GetExtraItems(host));
        row = new PropertyBag(StringDecoder.GetString(994821724), factor, factor * height, new ValueTuple<string, string>[]{new ValueTuple<string, string>(StringDecoder.GetString(994810521), StringDecoder.GetString(994795787)), new ValueTuple<string, string>(StringDecoder.GetString(994796004), shape.GetDisplayName())});
        rows.Add(row);
        return rows.ToArray();
    }
    internal override ProfileItem CreateMeasurement()
    {
        // A non-empty custom caption replaces the default caption as the label text.
        string name = GetCaption(), label = GetCustomCaption();
        if (label != null && label != string.Empty)
        {
            name = label;
        }
        bool locked;
        // Each value is fetched from the building model by a single-key path rather than through a
        // host, unlike GetExtraItems.
        double spacing = PrilaFens.WinMain.MBuilding.GetCalcerValue(this, new CalcerKey[]{EntityRecord.Spacing });
        double pressure = PrilaFens.WinMain.MBuilding.GetCalcerValue(this, new CalcerKey[]{EntityRecord.Pressure });
        double stiffness = PrilaFens.WinMain.MBuilding.GetCalcerValue(this, new CalcerKey[]{FinalStiffness });
        double limit = PrilaFens.WinMain.MBuilding.GetCalcerValue(this, new CalcerKey[]{LimitValue });
        double endStiffness = PrilaFens.WinMain.MBuilding.GetCalcerValue(this, new CalcerKey[]{FinalStiffness });
        double height = PrilaFens.WinMain.MBuilding.GetCalcerValue(this, new CalcerKey[]{Height });
        locked = PrilaFens.WinMain.MBuilding.GetCalcerValue(this, new CalcerKey[]{IsLocked });
        // The lock flag selects one of two prefixes for the label. Pressure is scaled by 10000, so
        // 0.0025 is passed as 25. The figure is drawn in opaque mid grey (150, 150, 150), with 0
        // and -1 as the fixed first and fourth arguments.
        return new ScaledLabel(0d, locked ? StringDecoder.GetString(994637978) + name : StringDecoder.GetString(994638059) + name, spacing, -1d, pressure * 10000d, System.Drawing.Color.FromArgb(255, 150, 150, 150), stiffness, limit, endStiffness, height, locked);
    }
}
