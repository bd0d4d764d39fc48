/*
 * Builds a node that owns nine anchor children, each holding an X and a Y factor of -0.5, 0 or
 * 0.5. A nested formula turns a host's factors and the Radius value into a 2D point. The full
 * constructor sets literals for label, from bar, to bar, caption and radius. It registers that
 * formula on the BarPosition node and a list evaluator on the PointList node, and calls
 * RefreshValues, which creates the anchors only while Corners is null. The second constructor,
 * used by Duplicate, fills Corners from an existing sequence instead, and CollectOutputItems
 * exposes radius, both bars and caption as editable rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Threading;
using devDept.Eyeshot;
using System.Windows.Media.Media3D;
using System.Runtime.CompilerServices;
using Dialogs;

[Serializable]
internal sealed class Point2DSeries : NamedItem3
{
    /// <summary>
    /// Stays null until RefreshValues or the copying constructor assigns it; EnumerateChildren
    /// reports no children while it is null.
    /// </summary>
    private CalcerList<ICalcerHost> Corners;

    internal Point2DSeries(CalcerNode parent, AnnotationToolCommand command, string name, double radius, ConvertedValue value, Rebar fromPoint, Rebar unused, Rebar toPoint)
        : base(parent, command, value, name, false)
    {
        this.SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(995062477));

        // The formula object is not kept in a field; it is built against the node that FindNode
        // returns for BarPosition, under that same key.
        new Point2DSeries.Point2DComposer(this.FindNode(NamedItem3.BarPosition, false), NamedItem3.BarPosition);

        this.SetCalcerLiteral(FromPoint, true, fromPoint);

        this.SetCalcerLiteral(ToPoint, true, toPoint);

        this.SetCalcerLiteral(Caption2, false, 12.0);

        // Corners is still null at this point, so this call is what creates the nine anchor
        // children for a freshly built series.
        this.RefreshValues();

        new ListEvaluator(this.FindNode(NamedItem3.PointList, false), NamedItem3.PointList);

        this.SetCalcerLiteral(Radius, false, radius);
    }

    /// <summary>
    /// Copying path: no literals are set and RefreshValues is not called, so the node's children
    /// come only from the given sequence.
    /// </summary>
    internal Point2DSeries(CalcerNode parent, AnnotationToolCommand command, string name, IEnumerable<ICalcerHost> corners, CalcerBase source)
        : base(parent, command, name, source)
    {
        // ToArray takes a snapshot of the sequence, so the new list holds the same host objects in
        // the same order as the source list.
        Corners = new CalcerList<ICalcerHost>(this, false, corners.ToArray<ICalcerHost>());
    }

    /// <summary>
    /// Radius is a value node with the Standard command, while Caption2 below uses Literal; the
    /// composer multiplies this value by each anchor's factors.
    /// </summary>
    internal static readonly TypedValueNode Radius = new TypedValueNode(typeof(Point2DSeries), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995062516)), StringDecoder.GetString(994810905), StringDecoder.GetString(995071548), StringDecoder.GetString(995062477), null), AnnotationToolCommand.Standard, null, null);

    /// <summary>
    /// FactorX and FactorY are double-typed keys set on every anchor child in RefreshValues and
    /// read back by Point2DComposer.
    /// </summary>
    internal static readonly PropertyKey FactorX = new PropertyKey(typeof(Point2DSeries), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995062441)), StringDecoder.GetString(995059711), string.Empty, string.Empty, null), typeof(double), null, false, false);

    internal static readonly PropertyKey FactorY = new PropertyKey(typeof(Point2DSeries), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995063106)), StringDecoder.GetString(995059636), string.Empty, string.Empty, null), typeof(double), null, false, false);

    /// <summary>
    /// FromPoint and ToPoint are typed as Rebar and receive the bars passed to the full
    /// constructor.
    /// </summary>
    internal static readonly PropertyKey FromPoint = new PropertyKey(typeof(Point2DSeries), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995063159)), StringDecoder.GetString(995063080), string.Empty, StringDecoder.GetString(995062477), null), typeof(Rebar), null, false, false);

    internal static readonly PropertyKey ToPoint = new PropertyKey(typeof(Point2DSeries), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995063091)), StringDecoder.GetString(995063268), string.Empty, StringDecoder.GetString(995062477), null), typeof(Rebar), null, false, false);

    internal static readonly TypedValueNode Caption2 = new TypedValueNode(typeof(Point2DSeries), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995063284)), StringDecoder.GetString(995063209), StringDecoder.GetString(995058893), StringDecoder.GetString(995062477), null), AnnotationToolCommand.Literal, null, null);

    /// <summary>
    /// Returns true unconditionally, with no dependence on the node's state.
    /// </summary>
    internal override bool IsTransient()
    {
        return true;
    }

    internal override void Duplicate()
    {
        // The copy gets the current name plus a suffix, the current Corners and this node as its
        // source; it is built before base.Duplicate runs.
        new Point2DSeries(this.GetParent(), this.GetCommand(), this.GetName() + StringDecoder.GetString(994829646), (IEnumerable<ICalcerHost>)Corners, (CalcerBase)this);
        base.Duplicate();
    }

    public override bool IsPersistent()
    {
        return true;
    }

    protected override void CollectOutputItems(Dictionary<object, OutputItem> items)
    {
        base.CollectOutputItems(items);
        // Bindings are added after the base class's items, in a fixed order: radius, from bar, to
        // bar, caption.
        this.AddOutput(this.CreateRadiusBinding());
        this.AddOutput(this.CreateFromPointBinding());
        this.AddOutput(this.CreateToPointBinding());
        this.AddOutput(this.CreateCaptionBinding());
    }

    internal DoublePropertyItem CreateRadiusBinding()
    {
        return DoublePropertyItem.GetOrCreate(Radius, Radius, this, false, true, ColumnMode.Stretch, false, true, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    internal CalcItem<Rebar> CreateFromPointBinding()
    {
        // The choice list comes from the node's command through CreateLoopList; the same
        // construction is repeated for ToPoint below.
        return CalcItem<Rebar>.GetOrCreate(false, FromPoint, FromPoint, this, false, true, this.GetCommand().CreateLoopList(), ColumnMode.Stretch, false, true, false, false, true, this.GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal CalcItem<Rebar> CreateToPointBinding()
    {
        return CalcItem<Rebar>.GetOrCreate(false, ToPoint, ToPoint, this, false, true, this.GetCommand().CreateLoopList(), ColumnMode.Stretch, false, true, false, false, true, this.GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateCaptionBinding()
    {
        // Caption2 goes through a double property row, which matches the 12.0 literal the full
        // constructor stores under that key.
        return DoublePropertyItem.GetOrCreate(Caption2, Caption2, this, false, true, ColumnMode.Stretch, false, true, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    internal override IEnumerable<ICalcerHost> EnumerateChildren()
    {
        IEnumerable<ICalcerHost> result;
        // A null list yields an empty array rather than null, so callers can iterate the result
        // without checking it.
        if (Corners == null)
        {
            result = new ICalcerHost[0];
        }
        else
        {
            result = Corners;
        }
        return result;
    }

    internal override void RefreshValues()
    {
        // Acts only once: after Corners is assigned, later calls leave the existing anchors
        // untouched.
        if (Corners == null)
        {
            // Each anchor gets a label plus a factor pair; top-left uses (-0.5, 0.5), so with a
            // radius of 10 it composes to the point (-5, 5).
            CalcerKeys2 topLeft = new CalcerKeys2(this, this.GetContext());
            topLeft.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059288));
            topLeft.SetCalcerLiteral(FactorX, true, -0.5);
            topLeft.SetCalcerLiteral(FactorY, true, 0.5);
            CalcerKeys2 topCenter = new CalcerKeys2(this, this.GetContext());
            topCenter.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059283));
            topCenter.SetCalcerLiteral(FactorX, true, 0.0);
            topCenter.SetCalcerLiteral(FactorY, true, 0.5);
            CalcerKeys2 topRight = new CalcerKeys2(this, this.GetContext());
            topRight.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059306));
            topRight.SetCalcerLiteral(FactorX, true, 0.5);
            topRight.SetCalcerLiteral(FactorY, true, 0.5);
            CalcerKeys2 middleLeft = new CalcerKeys2(this, this.GetContext());
            middleLeft.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059325));
            middleLeft.SetCalcerLiteral(FactorX, true, -0.5);
            middleLeft.SetCalcerLiteral(FactorY, true, 0.0);
            CalcerKeys2 center = new CalcerKeys2(this, this.GetContext());
            center.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(994800054));
            center.SetCalcerLiteral(FactorX, true, 0.0);
            center.SetCalcerLiteral(FactorY, true, 0.0);
            CalcerKeys2 middleRight = new CalcerKeys2(this, this.GetContext());
            middleRight.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059316));
            middleRight.SetCalcerLiteral(FactorX, true, 0.5);
            middleRight.SetCalcerLiteral(FactorY, true, 0.0);
            CalcerKeys2 bottomLeft = new CalcerKeys2(this, this.GetContext());
            bottomLeft.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059215));
            bottomLeft.SetCalcerLiteral(FactorX, true, -0.5);
            bottomLeft.SetCalcerLiteral(FactorY, true, -0.5);
            CalcerKeys2 bottomCenter = new CalcerKeys2(this, this.GetContext());
            bottomCenter.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(994690885));
            bottomCenter.SetCalcerLiteral(FactorX, true, 0.0);
            bottomCenter.SetCalcerLiteral(FactorY, true, -0.5);
            CalcerKeys2 bottomRight = new CalcerKeys2(this, this.GetContext());
            bottomRight.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059206));
            bottomRight.SetCalcerLiteral(FactorX, true, 0.5);
            bottomRight.SetCalcerLiteral(FactorY, true, -0.5);
            // The list order differs from creation order. The four corners go first, clockwise
            // from top-left (indices 0 to 3), then top center, bottom center, middle left, middle
            // right, and center last at index 8.
            Corners = new CalcerList<ICalcerHost>(this, false, new ICalcerHost[] { topLeft, topRight, bottomRight, bottomLeft, topCenter, bottomCenter, middleLeft, middleRight, center });
        }
    }

    /// <summary>
    /// Formula that derives a point from the evaluating host's FactorX, FactorY and Radius values.
    /// </summary>
    [Serializable]
    internal sealed class Point2DComposer : CalcerFormula
    {
        internal Point2DComposer(CalcerNode node, PropertyKey key)
            : base(node, key, false, StringDecoder.GetString(994725065))
        {
        }

        internal override bool TryEvaluate(ICalcerHost host, out object result)
        {
            // Any of the three lookups can fail; the flag stays false if even one is missing, and
            // no point is built unless all three values came back.
            bool success = true;
            object factorX;
            if (!host.TryGetValue2(Point2DSeries.FactorX, out factorX))
            {
                success = false;
            }
            object factorY;
            if (!host.TryGetValue2(Point2DSeries.FactorY, out factorY))
            {
                success = false;
            }
            object radius;
            if (!host.TryGetValue2(Point2DSeries.Radius, out radius))
            {
                success = false;
            }
            if (!success)
            {
                result = null;
                return false;
            }
            // Casting radius to dynamic defers both multiplications to runtime binding on the
            // boxed values. With radius 4.0, FactorX 0.5 and FactorY -0.5, this builds Point2D(2,
            // -2). Operand types with no usable * operator throw a binder exception here instead
            // of returning false.
            result = new devDept.Geometry.Point2D((dynamic)radius * factorX, (dynamic)radius * factorY);
            // success is necessarily true on this path, since the false case has already returned.
            return success;
        }
    }
}
