/*
 * Defines a section-based calculation element with five numeric dimensions and two boolean flags,
 * each stored as a calcer literal keyed by one of the static descriptor nodes. The constructor
 * seeds defaults for every key, and EnsureDefaults backfills ShowLabels. ApplyValues lays out the
 * property rows that edit these values. GetExtraItems reads the chosen SectionElement shape and
 * the stored dimensions, computes one derived value by a formula that ShowGrid selects, scales it
 * by a shape property, and appends it to the base items. CreateMeasurement reads the same keys
 * through MBuilding.GetPropOf to build a ScaledMarker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static PrilaFens.WinMain;

[Serializable]
internal sealed partial class CurvedEntity : CalcElementBase
{
    /// <summary>
    /// Seeds a default for every key this class reads later, so GetExtraItems and CreateMeasurement
    /// find values on a fresh entity: thickness 7, height 12, spacing 8, weight 60, depth 60, and
    /// both flags false.
    /// </summary>
    internal CurvedEntity(ModelNode b, AnnotationToolCommand e, string i, SectionElement m, double p = 30, ShellKind r = ShellKind.aqrm) : base(b, e, i, p, m, r)
    {
        // ApplyValues adds the comment row only when this literal is a non-empty string.
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994625730));
        SetCalcerLiteral(ThicknessLiteral, false, 7d);
        SetCalcerLiteral(HeightLiteral, false, 12d);
        SetCalcerLiteral(SpacingLiteral, false, 8d);
        SetCalcerLiteral(WeightLiteral, false, 60d);
        SetCalcerLiteral(DepthLiteral, false, 60d);
        SetCalcerLiteral(ShowGrid, false, false);
        SetCalcerLiteral(ShowLabels, false, false);
        SetCalcerLiteral(CalcElementBase.LinkedItemsDescriptor, false, new ConfigRecord(ShellKind.aqrm));
        // Neither instance is kept, so only what their constructors do with the rebar and key
        // passed in matters here; the evaluator also receives this entity.
        new ExpressionEvaluator(GetRebar(EntityRecord.WidthCalcer, false), EntityRecord.WidthCalcer, this);
        new RowBuilder(GetRebar(EntityRecord.ChildrenCalcer, false), EntityRecord.ChildrenCalcer);
    }

    #region Declarations
    /// <summary>
    /// Each of the five numeric nodes pairs this type with a descriptor and serves as the key for
    /// SetCalcerLiteral, its column factory, GetExtraItems and GetPropOf.
    /// </summary>
    internal static readonly TypedValueNode ThicknessLiteral
                = new TypedValueNode(
                    typeof(CurvedEntity),
                    new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994625765)), StringDecoder.GetString(994637626), StringDecoder.GetString(994639139), StringDecoder.GetString(994625694)), AnnotationToolCommand.Standard, null, null);

    internal static readonly TypedValueNode HeightLiteral
                = new TypedValueNode(
                    typeof(CurvedEntity),
                    new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994625713)), StringDecoder.GetString(994626410), StringDecoder.GetString(994638937), StringDecoder.GetString(994625694)), AnnotationToolCommand.Standard, null, null);

    internal static readonly TypedValueNode SpacingLiteral
                = new TypedValueNode(
                    typeof(CurvedEntity),
                    new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994626418)), StringDecoder.GetString(994626343), StringDecoder.GetString(994639055), StringDecoder.GetString(994625694)), AnnotationToolCommand.Standard, null, null);

    internal static readonly TypedValueNode WeightLiteral
                = new TypedValueNode(
                    typeof(CurvedEntity),
                    new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994626504)), StringDecoder.GetString(994626557), StringDecoder.GetString(994626440), StringDecoder.GetString(994625694)), AnnotationToolCommand.Standard, null, null);

    internal static readonly TypedValueNode DepthLiteral
                = new TypedValueNode(
                    typeof(CurvedEntity),
                    new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994626485)), StringDecoder.GetString(994626158), StringDecoder.GetString(994626165), StringDecoder.GetString(994625694)), AnnotationToolCommand.Standard, null, null);

    /// <summary>
    /// Selects the formula in GetExtraItems and the label prefix in CreateMeasurement.
    /// </summary>
    internal static readonly ValueNode ShowGrid
                = new ValueNode(
                    typeof(CurvedEntity),
                    new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994626086)), StringDecoder.GetString(994637452), StringDecoder.GetString(994626267), StringDecoder.GetString(994625694)), typeof(bool), null, false, false);

    /// <summary>
    /// Declared like ShowGrid as a bool node with false as its value; EnsureDefaults backfills it
    /// when absent.
    /// </summary>
    internal static readonly ValueNode ShowLabels = new ValueNode(typeof(CurvedEntity), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994626186)), StringDecoder.GetString(994626239), StringDecoder.GetString(994626822), StringDecoder.GetString(994625694)), typeof(bool), null, false, false);
    #endregion

    /// <summary>
    /// Rows are added in a fixed order: name, optional comment, view, caption, linked items,
    /// shapes, summary, the five dimensions, the two flags, then the total.
    /// </summary>
    protected override void ApplyValues(Dictionary<object, Dialogs.IPropertyItem> b)
    {
        Add(NameRow());
        // The pattern fails for null or non-string values as well as for the empty string, so the
        // comment row is skipped in all three cases.
        if (GetLiteral(CalcerKeys2.Label2) is string atje && atje != string.Empty)
        {
            Add(CommentRow());
        }
        Add(CreateView());

        Add(CaptionRow());
        Add(BuildLinkedItems());
        Add(BuildSourceItems());
        Add(CreateSummaryCalcer());
        Add(ThicknessColumn());
        Add(HeightColumn());
        Add(SpacingColumn());
        Add(WeightColumn());
        Add(DepthColumn());
        Add(ShowGridField());
        Add(ShowLabelsField());
        Add(CreateTotalCalcer());
    }

    internal override void EnsureDefaults()
    {
        base.EnsureDefaults();
        // Without this, a ShowLabels lookup on an entity that lacks the item finds no value;
        // existing values are left untouched.
        if (!HasItem(ShowLabels))
        {
            SetCalcerLiteral(ShowLabels, false, false);
        }
    }

    internal override CalcItem<ConvertedValue> BuildSourceItems()
    {
        // Only SectionElement items from the command's list are offered as shapes. GetExtraItems
        // reads its values from the chosen one.
        return CalcItem<ConvertedValue>.GetOrCreate(false, CalcElementBase.Shape, CalcElementBase.Shape, this, false, true, GetCommand().BuildCalcList().Where(x => x is SectionElement), ColumnMode.Auto, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Default, null, false, null);
    }
    /// <summary>
    /// The five column factories pass the same arguments and differ only in the node, which serves
    /// as both key and descriptor.
    /// </summary>
    internal DoublePropertyItem ThicknessColumn()
    {
        return DoublePropertyItem.GetOrCreate(ThicknessLiteral, ThicknessLiteral, this, false, true, ColumnMode.Auto, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null);
    }
    internal DoublePropertyItem HeightColumn()
    {
        return DoublePropertyItem.GetOrCreate(HeightLiteral, HeightLiteral, this, false, true, ColumnMode.Auto, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null);
    }
    internal DoublePropertyItem SpacingColumn()
    {
        return DoublePropertyItem.GetOrCreate(SpacingLiteral, SpacingLiteral, this, false, true, ColumnMode.Auto, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null);
    }
    internal DoublePropertyItem WeightColumn()
    {
        return DoublePropertyItem.GetOrCreate(WeightLiteral, WeightLiteral, this, false, true, ColumnMode.Auto, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null);
    }
    internal DoublePropertyItem DepthColumn()
    {
        return DoublePropertyItem.GetOrCreate(DepthLiteral, DepthLiteral, this, false, true, ColumnMode.Auto, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null);
    }
    /// <summary>
    /// Bool flags use AlignmentProperty with left alignment instead of DoublePropertyItem.
    /// </summary>
    internal AlignmentProperty ShowGridField()
    {
        return AlignmentProperty.GetOrCreate(ShowGrid, ShowGrid, this, false, true, ColumnMode.Auto, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal AlignmentProperty ShowLabelsField()
    {
        return AlignmentProperty.GetOrCreate(ShowLabels, ShowLabels, this, false, true, ColumnMode.Auto, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    /// <summary>
    /// Needs the shape, its primary and tertiary properties, the caption and all six stored values;
    /// any failed lookup returns an empty array, which drops the base items too.
    /// </summary>
    internal override IEnumerable<PropertyBag> GetExtraItems(Dialogs.ICalcerHost b)
    {
        var c = new ValuePair(b, this);

        if (!c.TryGetValue(CalcElementBase.Shape, out dynamic k)) return new PropertyBag[] { };
        ConvertedValue d = k;

        if (!new ValuePair(b, d).TryGetValue(OperatorKind.PrimaryProperty, out dynamic l)) return new PropertyBag[] { };
        double f = l;
        if (!c.TryGetValue(EntityRecord.CaptionCalcer, out dynamic c1)) return new PropertyBag[] { };
        double g = c1;
        if (!c.TryGetValue(ThicknessLiteral, out dynamic c2)) return new PropertyBag[] { };
        double h = c2;
        if (!c.TryGetValue(HeightLiteral, out dynamic c3)) return new PropertyBag[] { };
        double i = c3;
        if (!c.TryGetValue(SpacingLiteral, out dynamic c4)) return new PropertyBag[] { };
        double m = c4;
        if (!c.TryGetValue(WeightLiteral, out dynamic c5)) return new PropertyBag[] { };
        double o = c5;
        if (!c.TryGetValue(DepthLiteral, out dynamic c6)) return new PropertyBag[] { };
        double p = c6;
        if (!c.TryGetValue(ShowGrid, out dynamic c7)) return new PropertyBag[] { };
        bool q = c7;

        // Both branches below overwrite r, so this initial value never reaches the result.
        double r = g;

        if (!q)
        {
            #region Rectangular
            // Trace with defaults and caption g = 20: w = 60 − 8 = 52, y = 52, t = 20 − 7 = 13, z
            // = 52·13/(12 − 8) = 169.
            double w = o - m;
            double y = p - m;
            // Ordering w ≤ y keeps (ex − dx) non-negative in PartialMoment; the second call
            // subtracts the same amount from both arguments, so it stays ordered as well.
            if (w > y)
            {
                double swap = w;
                w = y;
                y = swap;
            }
            double t = g - h;
            double z = w * t / (i - m);

            // Continuing the trace: v = 52²·169/3 ≈ 152325.33 and n = 48²·156/3 = 119808, so s ≈
            // 32517.33.
            double v = PartialMoment(w, y, z);
            double n = PartialMoment(w - i + m, y - i + m, z - t);
            double s = v - n;
            // Continuing the trace: r = (20·60·60 − 32517.33)/3600 ≈ 10.97.
            r = (g * o * p - s) / (o * p);
            #endregion
        }
        else
        {
            #region T-Shaped
            double a = g - h;

            // Example with g = 20 and the defaults: a = 13, r = 7 + 13·(12 + 8)/2/60 ≈ 9.17.
            r = h + a * (i + m) / 2 / o;
            #endregion
        }
        var e = new ValuePair(b, d);
        // The shape's tertiary property multiplies r; without it the method returns an empty
        // array.
        if (!e.TryGetValue(OperatorKind.TertiaryProperty, out dynamic value))
            return new PropertyBag[] { };

        double st = value;
        List<PropertyBag> res = new List<PropertyBag>(base.GetExtraItems(b));
        // The bag carries r and r·st and lists the shape's display name in its second pair.
        PropertyBag v1 = new PropertyBag(StringDecoder.GetString(994821724), r, r * st, new (string, string)[] { (StringDecoder.GetString(994810521), StringDecoder.GetString(994795787)), (StringDecoder.GetString(994796004), d.GetDisplayName()) });
        res.Add(v1);

        return res.ToArray();
    }

    /// <summary>
    /// Returns dx²·ix/3 + (ex − dx)·dx·ix/2; with dx = ex the second term vanishes, e.g. (52, 52,
    /// 169) gives 152325.33.
    /// </summary>
    private double PartialMoment(double dx, double ex, double ix)
    {
        return dx * dx * ix / 3 + (ex - dx) * (dx * ix / 2);
    }

    internal override ProfileItem CreateMeasurement()
    {
        string e = GetCaption();
        // A non-empty custom caption replaces the default caption; null or empty keeps
        // GetCaption's value.
        if (GetCustomCaption() is string i && i != string.Empty)
        {
            e = i;
        }
        double j = MBuilding.GetPropOf(this, new ValueNode[] { EntityRecord.CaptionCalcer });
        double k = MBuilding.GetPropOf(this, new ValueNode[] { EntityRecord.WidthCalcer });
        double l = MBuilding.GetPropOf(this, new ValueNode[] { ThicknessLiteral });
        double n = MBuilding.GetPropOf(this, new ValueNode[] { HeightLiteral });
        double q = MBuilding.GetPropOf(this, new ValueNode[] { SpacingLiteral });
        double r = MBuilding.GetPropOf(this, new ValueNode[] { WeightLiteral });
        double s = MBuilding.GetPropOf(this, new ValueNode[] { DepthLiteral });
        // Chooses which of the two prefixes goes before the caption in the marker label.
        bool o = MBuilding.GetPropOf(this, new ValueNode[] { ShowGrid });

        // The marker gets the caption value, the width scaled by 10000, an opaque gray color, and
        // the five dimensions and flag in declaration order.
        ProfileItem a = new
            ScaledMarker(0, o ? StringDecoder.GetString(994627033) + e : StringDecoder.GetString(994626858) + e, j, -1, k * 10000, System.Drawing.Color.FromArgb(255, 150, 150, 150), l, n, q, r, s, o);
        return a;
    }
}
