/*
 * Defines a serializable rectangular item whose width and height drive nine child point hosts
 * placed on a three-by-three grid of relative offsets. The first constructor stores the width,
 * height, three bar values, two division counts and an optional backing-beam pair as calcer
 * literals. It then creates the nine children, each with x and y factors of -0.5, 0 or 0.5, and
 * registers evaluators for the scaled point and the point list. PointScaler turns a host's factors
 * into an absolute point by multiplying them by the width and height. The duplicating constructor
 * reuses an existing child sequence, and CollectOutputItems exposes seven stored values as
 * property items.
 */
using devDept.Eyeshot;
using devDept.Geometry;
using Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

[Serializable]
internal sealed class RiskScenario : NamedItem3
{
    /// <summary>
    /// Holds the nine point hosts, in the order set by the first constructor or as given when
    /// duplicating; EnumerateChildren hands this list out as the item's children.
    /// </summary>
    private readonly CalcerList<ICalcerHost> Corners;
    /// <summary>
    /// Builds a fresh scenario. xaction becomes the width (start) and yaction the height
    /// (Volatility). numXDiv and numYDiv go to numXDivisions and Maturity, and the bars sup, rss
    /// and rsc go to boundingSolid, reinforceSolidStart and reinforceSolidCenter. The defaults give
    /// 4 divisions each way and no backing beam.
    /// </summary>
    internal RiskScenario(ModelNode model, AnnotationToolCommand q, string guid,
        double xaction, double yaction,
        ConvertedValue dof, Rebar sup,
        Rebar rss, Rebar rsc,
        double numXDiv = 4, double numYDiv = 4,
        bool hasBackingBeam = false, double backBeamWidth = 10, double backBeamThick = 10)
        : base(model, q, dof, guid, false)
    {

        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(995063355));
        // No reference to the evaluator is kept here; whatever ties it to the ScaledPoint node is
        // made while it is constructed.
        new PointScaler(GetCalcerNode(NamedItem3.ScaledPoint, false), NamedItem3.ScaledPoint);
        SetCalcerLiteral(hasBeams, false, (object)hasBackingBeam);
        if(hasBackingBeam)
        {
            // backBeamWidth is stored under backingBeamHeight and backBeamThick under
            // backingBeamThickness; each defaults to 10.
            SetCalcerLiteral(backingBeamHeight, false, backBeamWidth);
            SetCalcerLiteral(backingBeamThickness, false, backBeamThick);
        }
        
        SetCalcerLiteral(boundingSolid, true, sup);

        SetCalcerLiteral(reinforceSolidStart, true, rss);
        SetCalcerLiteral(reinforceSolidCenter, true, rsc);
        SetCalcerLiteral(numXDivisions, false, numXDiv);
        SetCalcerLiteral(Maturity, false, numYDiv);

        // Each child key carries a label plus an x factor (SpotShift) and a y factor (relativeY),
        // each taken from -0.5, 0 and 0.5. PointScaler multiplies these by the width and height,
        // so with width 200 and height 100 the factors (-0.5, 0.5) give the point (-100, 50). The
        // nine children cover every pair of those factors, with (0, 0) at the origin.
        CalcerKeys2 topLeftPoint = new CalcerKeys2(this, GetContext());
        topLeftPoint.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059288));
        topLeftPoint.SetCalcerLiteral(SpotShift, true, -0.5);
        topLeftPoint.SetCalcerLiteral(relativeY, true, 0.5);

        CalcerKeys2 topRGHTPoint = new CalcerKeys2(this, GetContext());
        topRGHTPoint.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059283));
        topRGHTPoint.SetCalcerLiteral(SpotShift, true, 0.0);
        topRGHTPoint.SetCalcerLiteral(relativeY, true, 0.5);

        CalcerKeys2 topCENTPoint = new CalcerKeys2(this, GetContext());
        topCENTPoint.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059306));
        topCENTPoint.SetCalcerLiteral(SpotShift, true, 0.5);
        topCENTPoint.SetCalcerLiteral(relativeY, true, 0.5);

        CalcerKeys2 middleLeft = new CalcerKeys2(this, GetContext());
        middleLeft.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059325));
        middleLeft.SetCalcerLiteral(SpotShift, true, -0.5);
        middleLeft.SetCalcerLiteral(relativeY, true, 0.0);

        CalcerKeys2 middleRight = new CalcerKeys2(this, GetContext());
        middleRight.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(994800054));
        middleRight.SetCalcerLiteral(SpotShift, true, 0.0);
        middleRight.SetCalcerLiteral(relativeY, true, 0.0);

        CalcerKeys2 middleCenter = new CalcerKeys2(this, GetContext());
        middleCenter.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059316));
        middleCenter.SetCalcerLiteral(SpotShift, true, 0.5);
        middleCenter.SetCalcerLiteral(relativeY, true, 0.0);

        CalcerKeys2 topLeftLEFT = new CalcerKeys2(this, GetContext());
        topLeftLEFT.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059215));
        topLeftLEFT.SetCalcerLiteral(SpotShift, true, -0.5);
        topLeftLEFT.SetCalcerLiteral(relativeY, true, -0.5);

        CalcerKeys2 topRightLEFT = new CalcerKeys2(this, GetContext());
        topRightLEFT.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(994690885));
        topRightLEFT.SetCalcerLiteral(SpotShift, true, 0.0);
        topRightLEFT.SetCalcerLiteral(relativeY, true, -0.5);

        CalcerKeys2 topCenterLEFT = new CalcerKeys2(this, GetContext());
        topCenterLEFT.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059206));
        topCenterLEFT.SetCalcerLiteral(SpotShift, true, 0.5);
        topCenterLEFT.SetCalcerLiteral(relativeY, true, -0.5);

        // The list order differs from the creation order. The first four entries are the extreme
        // pairs (-0.5, 0.5), (0.5, 0.5), (0.5, -0.5) and (-0.5, -0.5), walking the rectangle's
        // outline. Next come (0, 0.5), (0, -0.5), (-0.5, 0) and (0.5, 0), and (0, 0) is last.
        // Anything that reads Corners by position depends on this order.
        Corners = new CalcerList<ICalcerHost>(this, false, new ICalcerHost[] { topLeftPoint, topCENTPoint, topCenterLEFT, topLeftLEFT, topRGHTPoint, topRightLEFT, middleLeft, middleCenter, middleRight });

        #region make calcers
        // The point-list evaluator is attached the same way as PointScaler. The width and height
        // literals are written after it, and PointScaler reads both from these keys.
        new ListEvaluator(GetCalcerNode(NamedItem3.PointList, false), NamedItem3.PointList);
        SetCalcerLiteral(start, false, xaction);
        SetCalcerLiteral(Volatility, false, yaction);
        #endregion
    }

    /// <summary>
    /// Duplicate passes the original item as p. This path skips all literal setup and wraps the
    /// given children in a new Corners list. The hosts are not recreated, so the copy's list holds
    /// the same child objects as the source.
    /// </summary>
    internal RiskScenario(ModelNode model, AnnotationToolCommand q, string guid, IEnumerable<ICalcerHost> children, CalcerBase p)
          : base(model, q, guid, p)
    {

        Corners = new CalcerList<ICalcerHost>(this, false, children.ToArray());
    }



    /// <summary>
    /// The Captor keys hold typed values: this key and the two reinforce keys take Rebar, SpotShift
    /// and relativeY take double, and hasBeams takes bool.
    /// </summary>
    internal static readonly Captor boundingSolid = new Captor(typeof(RiskScenario), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995064202)), StringDecoder.GetString(995064255), string.Empty, StringDecoder.GetString(995063355), null), typeof(Rebar), null, false, false);

    /// <summary>
    /// numXDivisions and Maturity are built with AnnotationToolCommand.Literal, while start,
    /// Volatility and the two beam measures use AnnotationToolCommand.Standard.
    /// </summary>
    internal static readonly TypedValueNode numXDivisions = new TypedValueNode(typeof(RiskScenario), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995063830)), StringDecoder.GetString(995064011), StringDecoder.GetString(995064057), StringDecoder.GetString(995063355), null), AnnotationToolCommand.Literal, null, null);


    internal static readonly TypedValueNode Maturity = new TypedValueNode(typeof(RiskScenario), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995063974)), StringDecoder.GetString(995064667), StringDecoder.GetString(995064585), StringDecoder.GetString(995063355), null), AnnotationToolCommand.Literal, null, null);

    /// <summary>
    /// start is the width; it is written from xaction, scaled against SpotShift in PointScaler and
    /// exposed by SpotRisk.
    /// </summary>
    internal static readonly TypedValueNode start = new TypedValueNode(typeof(RiskScenario), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995063548)), StringDecoder.GetString(994807373), StringDecoder.GetString(995063441), StringDecoder.GetString(995063355), null), AnnotationToolCommand.Standard, null, null);

    /// <summary>
    /// Volatility is the height from yaction; PointScaler multiplies it by relativeY, and VolRisk
    /// exposes it.
    /// </summary>
    internal static readonly TypedValueNode Volatility = new TypedValueNode(typeof(RiskScenario), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995063482)), StringDecoder.GetString(994751659), StringDecoder.GetString(995064175), StringDecoder.GetString(995063355), null), AnnotationToolCommand.Standard, null, null);

    /// <summary>
    /// SpotShift and relativeY are set only on the child keys, never on the scenario itself; they
    /// are the factors PointScaler scales.
    /// </summary>
    internal static readonly Captor SpotShift = new Captor(typeof(RiskScenario), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995064176)), StringDecoder.GetString(995064101), string.Empty, string.Empty, null), typeof(double), null, false, false);

    internal static readonly Captor relativeY = new Captor(typeof(RiskScenario), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995064271)), StringDecoder.GetString(995064288), string.Empty, string.Empty, null), typeof(double), null, false, false);

    internal static readonly Captor reinforceSolidStart = new Captor(typeof(RiskScenario), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995063880)), StringDecoder.GetString(994676588), string.Empty, StringDecoder.GetString(995063355), null), typeof(Rebar), null, false, false);


    internal static readonly Captor reinforceSolidCenter = new Captor(typeof(RiskScenario), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995063933)), StringDecoder.GetString(995063268), string.Empty, StringDecoder.GetString(995063355), null), typeof(Rebar), null, false, false);

    internal static readonly Captor hasBeams = new Captor(typeof(RiskScenario), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995064630)), StringDecoder.GetString(995063768), StringDecoder.GetString(994676326), StringDecoder.GetString(995063807), null), typeof(bool), null, false, false);


    internal static readonly TypedValueNode backingBeamHeight = new TypedValueNode(typeof(RiskScenario), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995064392)), StringDecoder.GetString(995064445), StringDecoder.GetString(995064361), StringDecoder.GetString(995063807), null), AnnotationToolCommand.Standard, null, null);


    internal static readonly TypedValueNode backingBeamThickness = new TypedValueNode(typeof(RiskScenario), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995064811)), StringDecoder.GetString(995064732), StringDecoder.GetString(995063414), StringDecoder.GetString(995063807), null), AnnotationToolCommand.Standard, null, null);


    // The names SectionPlotCalcer reads these keys by: the three bars in the constructor's order (sup, rss, rsc), the
    // overall width (xaction), the x division count (its ChartSeries puts it beside Maturity, the y count, where
    // RegionAreaCalculator reads the grid's row and column counts), and the backing-beam flag with the two beam
    // measures that are stored only when it is set.
    internal static Captor FirstRebar => boundingSolid;
    internal static Captor SecondRebar => reinforceSolidStart;
    internal static Captor ThirdRebar => reinforceSolidCenter;
    internal static TypedValueNode Width => start;
    internal static TypedValueNode Cover => numXDivisions;
    internal static Captor HasOffset => hasBeams;
    internal static TypedValueNode OffsetX => backingBeamHeight;
    internal static TypedValueNode OffsetY => backingBeamThickness;

    internal override bool IsTransient()
    {
        return true;
    }

    /// <summary>
    /// Builds the copy from the parent, the command and the current Corners, appends a fixed suffix
    /// to the name, and only then runs the base duplication.
    /// </summary>
    internal override void Duplicate()
    {
        new RiskScenario(GetParent(), GetCommand(), GetName() + StringDecoder.GetString(994829646), Corners, this);
        base.Duplicate();
    }

    public override bool IsPersistent()
    {
        return true;
    }

    /// <summary>
    /// The base items come first, then seven entries in this sequence: width, height, the three
    /// bars, the x divisions and the y divisions.
    /// </summary>
    protected override void CollectOutputItems(Dictionary<object, IOutputItem> toShare)
    {
        base.CollectOutputItems(toShare);
        AddItem(SpotRisk());
        AddItem(VolRisk());
        AddItem(BuildFirstLegSeries());
        AddItem(BuildSecondLegSeries());
        AddItem(BuildThirdLegSeries());
        AddItem(TenorRisk());
        AddItem(MaturityRisk());
    }

    /// <summary>
    /// The four DoublePropertyItem accessors differ only in the key, which is passed twice along
    /// with the shared context and CaseTextSource.
    /// </summary>
    internal DoublePropertyItem SpotRisk()
    {
        return DoublePropertyItem.GetOrCreate(start, start, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem VolRisk()
    {
        return DoublePropertyItem.GetOrCreate(Volatility, Volatility, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }

    internal CalcItem<Rebar> BuildFirstLegSeries()
    {
        // The three bar items also differ only in the key. Each gets a list from the command's
        // CreateLoopList and the same fixed string argument.
        return CalcItem<Rebar>.GetOrCreate(false, boundingSolid, boundingSolid, this, false, true, GetCommand().CreateLoopList(), ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal CalcItem<Rebar> BuildSecondLegSeries()
    {
        return CalcItem<Rebar>.GetOrCreate(false, reinforceSolidStart, reinforceSolidStart, this, false, true, GetCommand().CreateLoopList(), ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal CalcItem<Rebar> BuildThirdLegSeries()
    {
        return CalcItem<Rebar>.GetOrCreate(false, reinforceSolidCenter, reinforceSolidCenter, this, false, true, GetCommand().CreateLoopList(), ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem TenorRisk()
    {
        return DoublePropertyItem.GetOrCreate(numXDivisions, numXDivisions, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem MaturityRisk()
    {
        return DoublePropertyItem.GetOrCreate(Maturity, Maturity, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }

    internal override IEnumerable<ICalcerHost> EnumerateChildren()
    {
        // Corners is assigned in the constructor body, which runs after the base constructor. A
        // call made before that sees null and gets an empty array instead.
        if (Corners == null)
            return new ICalcerHost[0];

        return Corners;
    }
    internal override void RefreshValues()
    {
    }

    /// <summary>
    /// Computes a host's absolute point from its relative factors and the scenario's width and
    /// height.
    /// </summary>
    [Serializable]
    internal sealed class PointScaler : CalcerEvaluator
    {
        internal PointScaler(ModelNode node, Captor key)
            : base(node, key, false, StringDecoder.GetString(994725065))
        {
        }

        internal override bool TryEvaluate(ICalcerHost host, out object value)
        {
            // All four lookups run even after one fails. The point is built only when every lookup
            // succeeds; otherwise value is null and the result is false.
            bool ok = true;
            dynamic relX;
            if (!host.TryGetValue2(SpotShift, out relX))
                ok = false;
            dynamic relY;
            if (!host.TryGetValue2(relativeY, out relY))
                ok = false;
            dynamic width;
            if (!host.TryGetValue2(start, out width))
                ok = false;
            dynamic height;
            if (!host.TryGetValue2(Volatility, out height))
                ok = false;

            if (!ok)
            {
                value = null;
                return false;
            }
            // The values are dynamic, so the products bind at runtime. With width 120, height 80
            // and factors (0.5, -0.5), the result is (60, -40).
            value = new Point2D(width * relX, height * relY);
            return ok;
        }
    }
}
