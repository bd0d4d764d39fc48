using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using Dialogs;
using MathNet.Symbolics;

/// <summary>
/// Holds a width and a length plus a list of child points set on a 3x3 grid of relative offsets.
/// PointConverter turns each point's offsets into a 2D position by scaling them with the width and
/// length.
/// </summary>
[Serializable]
internal class AngleKeys : NamedItem3
{
    /// <summary>
    /// Child points. Stays null after the first constructor when createPoints is false, and
    /// EnumerateChildren then reports no children. RefreshValues creates the list, or the second
    /// constructor does.
    /// </summary>
    private CalcerList<ICalcerHost>? Corners;

    /// <summary>
    /// The label literal is set first. Points are built only on request, and RefreshValues also
    /// attaches the PointConverter. The width and length literals are stored last.
    /// </summary>
    internal AngleKeys(CalcerNode parent, AnnotationToolCommand command, string name, double firstValue, double secondValue, ConvertedValue value, bool sample, bool createPoints) : base(parent, command, value, name, sample)
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, "N/A");
        if (createPoints)
        {
            RefreshValues();
        }

        new RectangleRegionFactory(HasInput(RegionList, true), RegionList, CalcValueKey);
        SetCalcerLiteral(FirstValue, false, firstValue);
        SetCalcerLiteral(SecondValue, false, secondValue);
    }

    /// <summary>
    /// Used by Duplicate. A null points sequence becomes an empty array, so Corners is never null
    /// after this constructor.
    /// </summary>
    internal AngleKeys(CalcerNode parent, AnnotationToolCommand command, string name, IEnumerable<ICalcerHost> points, CalcerBase source) : base(parent, command, name, source)
    {
        if (points == null)
            points = Array.Empty<ICalcerHost>();
        Corners = new CalcerList<ICalcerHost>(this, false, points.ToArray());
    }

    /// <summary>
    /// Width (FirstValue) and length (SecondValue) nodes. BuildFirstValue and BuildSecondValue
    /// expose them as spin-button property items.
    /// </summary>
    internal static readonly TypedValueNode FirstValue = new TypedValueNode(typeof(AngleKeys), new CalcerDescriptor(new ResourceKey((byte)12, "Width"), "ARP", "Width", "N/A", null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode SecondValue = new TypedValueNode(typeof(AngleKeys), new CalcerDescriptor(new ResourceKey((byte)12, "Length"), "AKD", "Length", "N/A", null), AnnotationToolCommand.Standard, null, null);
    /// <summary>
    /// Relative offsets stored on each child point. RefreshValues only uses -0.5, 0 and 0.5 for
    /// them.
    /// </summary>
    internal static readonly CalcerKey XOffset = new CalcerKey(typeof(AngleKeys), new CalcerDescriptor(new ResourceKey((byte)11, "XLocal"), "IXLocal", "", "", null), typeof(double), null, false, false);
    internal static readonly CalcerKey YOffset = new CalcerKey(typeof(AngleKeys), new CalcerDescriptor(new ResourceKey((byte)11, "YLocal"), "YLocal", "", "", null), typeof(double), null, false, false);


    /// <summary>
    /// IsEditable and IsLocked both return the negation of DefaultFlag, so the two always agree.
    /// </summary>
    internal virtual bool IsEditable()
    {
        return !DefaultFlag;
    }

    /// <summary>
    /// The copy gets this item's name plus "_2", shares the current Corners sequence (a null one
    /// becomes empty), and is passed this item as its source before base.Duplicate runs.
    /// </summary>
    internal override void Duplicate()
    {
        new AngleKeys(GetParent(), GetCommand(), GetName() + "_" + "2", Corners, this);
        base.Duplicate();
    }


    internal virtual bool IsLocked()
    {
        return !DefaultFlag;
    }

    /// <summary>
    /// The base items are collected first, then the width, length and value-cell items, in that
    /// order.
    /// </summary>
    protected override void CollectOutputItems(Dictionary<object, IOutputItem> b)
    {
        base.CollectOutputItems(b);
        AddItem(BuildFirstValue());
        AddItem(BuildSecondValue());
        AddItem(BuildValueCell());
    }

    internal DoublePropertyItem BuildFirstValue()
    {
        return DoublePropertyItem.GetOrCreate(FirstValue, FirstValue, this, DefaultFlag, true, ColumnMode.Value, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Spin, null, false, null);
    }

    internal DoublePropertyItem BuildSecondValue()
    {
        return DoublePropertyItem.GetOrCreate(SecondValue, SecondValue, this, DefaultFlag, true, ColumnMode.Value, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Spin, null, false, null);
    }

    /// <summary>
    /// Returns the live list, not a copy, when one exists.
    /// </summary>
    internal override IEnumerable<ICalcerHost> EnumerateChildren()
    {
        if (Corners == null)
        {
            return Array.Empty<ICalcerHost>();
        }
        else
        {
            return Corners;
        }

    }

    /// <summary>
    /// Each call adds nine new points. If Corners already exists, they are appended to it rather
    /// than replacing it, so calling this twice leaves eighteen entries.
    /// </summary>
    internal override void RefreshValues()
    {
        new PointConverter(HasInput(PositionKey, true), PositionKey);

        // Builds one child point from a label and relative offsets, using the same context as this
        // item.
        CalcerKeys2 CreatePoint(string label, double x, double y)
        {
            CalcerKeys2 point = new CalcerKeys2(this, GetContext());
            point.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, label);
            point.SetCalcerLiteral(XOffset, true, x);
            point.SetCalcerLiteral(YOffset, true, y);
            return point;
        }

        CalcerKeys2 topLeft = CreatePoint(StringDecoder.GetString(995059288), -0.5, 0.5);
        CalcerKeys2 topCenter = CreatePoint(StringDecoder.GetString(995059283), 0d, 0.5);
        CalcerKeys2 topRight = CreatePoint(StringDecoder.GetString(995059306), 0.5, 0.5);
        CalcerKeys2 middleLeft = CreatePoint(StringDecoder.GetString(995059325), -0.5, 0d);
        CalcerKeys2 center = CreatePoint(StringDecoder.GetString(994800054), 0d, 0d);
        CalcerKeys2 middleRight = CreatePoint(StringDecoder.GetString(995059316), 0.5, 0d);
        CalcerKeys2 bottomLeft = CreatePoint(StringDecoder.GetString(995059215), -0.5, -0.5);
        CalcerKeys2 bottomCenter = CreatePoint(StringDecoder.GetString(994690885), 0d, -0.5);
        CalcerKeys2 bottomRight = CreatePoint(StringDecoder.GetString(995059206), 0.5, -0.5);

        // The list order differs from the creation order. It holds the four corners clockwise from
        // top-left, then the top and bottom centers, then the middle-left and middle-right points,
        // then the center.
        if (Corners == null)
            Corners = new CalcerList<ICalcerHost>(this, false, new ICalcerHost[]
            {
                topLeft,
                topRight,
                bottomRight,
                bottomLeft,
                topCenter,
                bottomCenter,
                middleLeft,
                middleRight,
                center
            });
        else
        {
            Corners.DoAddValue(topLeft);
            Corners.DoAddValue(topRight);
            Corners.DoAddValue(bottomRight);
            Corners.DoAddValue(bottomLeft);
            Corners.DoAddValue(topCenter);
            Corners.DoAddValue(bottomCenter);
            Corners.DoAddValue(middleLeft);
            Corners.DoAddValue(middleRight);
            Corners.DoAddValue(center);
        }
    }

    [Serializable]
    internal sealed class PointConverter : ValueConverterBase
    {
        internal PointConverter(CalcerNode parent, CalcerKey key) : base(parent, key, false, StringDecoder.GetString(994725065))
        {
        }

        /// <summary>
        /// Reads both offsets and both dimensions from the host. If any lookup fails, result is
        /// null and false is returned. Example: width 10, length 4 and a point with x 0.5, y -0.5
        /// give Point2D(5, -2).
        /// </summary>
        internal override bool TryEvaluate(ICalcerHost host, out object result)
        {
            bool success = true;
            object x;
            if (!host.TryGetValue2(XOffset, out x))
            {
                success = false;
            }
            object y;
            if (!host.TryGetValue2(YOffset, out y))
            {
                success = false;
            }
            object width;
            if (!host.TryGetValue2(FirstValue, out width))
            {
                success = false;
            }
            object length;
            if (!host.TryGetValue2(SecondValue, out length))
            {
                success = false;
            }
            if (!success)
            {
                result = null;
                return false;
            }
            // The dynamic casts resolve the multiplication at run time on the boxed values,
            // whatever numeric type they hold.
            result = new Point2D((dynamic)width * (dynamic)x, (dynamic)length * (dynamic)y);
            return success;
        }
    }
}

/// <summary>
/// Pairs a MathNet symbolic expression in one variable with its inverse. Input text is run through
/// the expression, and numbers are run back through the inverse. Bindings replace unit symbols with
/// weighted variables.
/// </summary>
[Serializable]
internal sealed class ComparableItem
{
    private readonly string name;
    private bool roundToInteger;
    private readonly SymbolicExpression expression;
    /// <summary>
    /// Used only by EvaluateAt, after the binding substitutions.
    /// </summary>
    private readonly SymbolicExpression inverseExpression;
    private readonly SymbolicExpression variable;
    private SymbolicExpression boundExpression;
    private SymbolicExpression boundInverseExpression;
    /// <summary>
    /// Weights are written into values once in Initialize. Only the entry for the item's own
    /// variable changes afterwards, on each evaluation.
    /// </summary>
    private VariableBinding[] bindings;
    private Dictionary<string, FloatingPoint> values;
    private string text;

    internal ComparableItem(string name, SymbolicExpression variable, SymbolicExpression expression, SymbolicExpression inverseExpression, params VariableBinding[] bindings) : this(name, variable, expression, inverseExpression, false, bindings)
    {
    }

    internal ComparableItem(string name, SymbolicExpression variable, SymbolicExpression expression, SymbolicExpression inverseExpression, bool roundToInteger, params VariableBinding[] bindings)
    {
        this.name = name;
        this.variable = variable;
        this.expression = expression;
        this.inverseExpression = inverseExpression;
        this.bindings = bindings;
        this.roundToInteger = roundToInteger;
        Initialize();
    }

    internal string GetName()
    {
        return name;
    }

    /// <summary>
    /// Works on copies of the expressions, so the originals stay intact for IsSameAs. Every
    /// binding's unit symbol is swapped for its variable in both the forward and inverse forms.
    /// </summary>
    private void Initialize()
    {
        boundExpression = new SymbolicExpression(expression.Expression);
        boundInverseExpression = new SymbolicExpression(inverseExpression.Expression);
        foreach (VariableBinding binding in bindings)
        {
            boundExpression = boundExpression.Substitute(binding.Unit.Symbol, binding.Variable);
            boundInverseExpression = boundInverseExpression.Substitute(binding.Unit.Symbol, binding.Variable);
        }

        values = new Dictionary<string, FloatingPoint>();
        foreach (VariableBinding binding in bindings)
        {
            values[binding.Variable.VariableName] = (FloatingPoint)binding.Weight;
        }

        // The text is the bound forward expression with the item's variable set to 1.
        SetText(boundExpression.Substitute(variable, (SymbolicExpression)1).ToString());
    }

    /// <summary>
    /// Stores value under the item's variable, evaluates the bound inverse, and returns the real
    /// part as a string with default formatting.
    /// </summary>
    internal string EvaluateAt(double value)
    {
        values[variable.VariableName] = (FloatingPoint)value;
        return boundInverseExpression.Evaluate(values).RealValue.ToString();
    }

    /// <summary>
    /// The input is parsed as infix and evaluated with no symbol values supplied. The result
    /// becomes the variable's value for the forward expression. Any exception in parsing or
    /// evaluation makes the method return 0.
    /// </summary>
    internal double EvaluateText(string input)
    {
        try
        {
            values[variable.VariableName] = (FloatingPoint)MathNet.Symbolics.Evaluate.Evaluate(null, Infix.ParseOrThrow(input)).RealValue;
            double result = boundExpression.Evaluate(values).RealValue;
            if (roundToInteger)
            {
                // Midpoints round away from zero: 2.5 becomes 3, and -2.5 becomes -3.
                return Math.Round(result, 0, MidpointRounding.AwayFromZero);
            }
            // Formats the result with a format string and parses it back, so only the precision
            // that format keeps survives.
            return Convert.ToDouble(result.ToString(StringDecoder.GetString(994760097)));
        }
        catch
        {
            return 0d;
        }
    }

    /// <summary>
    /// Only the string form of the unbound forward expression is compared. The name, the inverse,
    /// the bindings and the rounding are ignored.
    /// </summary>
    internal bool IsSameAs(ComparableItem other)
    {
        return expression.ToString() == other.expression.ToString();
    }

    internal string GetText()
    {
        // One particular stored text is reported as empty.
        if (text == StringDecoder.GetString(994829646))
        {
            return string.Empty;
        }
        return text;
    }

    internal void SetText(string value)
    {
        // Assigns only on change. The observable result is the same as a plain assignment.
        if (text != value)
        {
            text = value;
        }
    }

    /// <summary>
    /// The name is what list and combo controls display.
    /// </summary>
    public override string ToString()
    {
        return name;
    }
}
