/*
 * Defines a base class for column drawings that adds itself to its command's source table when
 * built and keeps its name, visibility and lock flag as calculator literals. During block building
 * it reports an error when a nested drawing reaches back to itself. It lays out its child elements
 * against every frame analysis of a region builder. A sealed table evaluator turns a host's name,
 * operator kind and two numeric values into two rows of named cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using devDept.Eyeshot.Entities;

[Serializable]
internal abstract partial class ColumnDrawingBase : CalcerBase
{
    internal abstract CalcerProperty[] GetDescriptors();

    internal abstract void ResetCollections();

    /// <summary>
    /// Subclasses return both the contour paths and the plain 2D segments in one call; both out
    /// parameters must be assigned.
    /// </summary>
    internal abstract void GetSegments(FrameAnalysis analysis, out IEnumerable<ContourPath> paths, out IEnumerable<Segment2D> segments);

    internal abstract CalcerBase FindClosestIntersection(FrameAnalysis analysis, CalcerOwner owner, CalcerBase target, double offset, double limit);

    /// <summary>
    /// Splits the tokens into the lines returned through lines and reports a count, using width as
    /// the available width.
    /// </summary>
    internal abstract void FormatTokens(FrameAnalysis analysis, string[] tokens, out int count, out string[] lines, double width);

    internal abstract void FormatItemTokens(FrameAnalysis analysis, string[] tokens, out int count, out string[] lines, double width);

    internal abstract void ProjectSheetLines(RegionBuilder2 builder, Point2D[] points);

    /// <summary>
    /// Both flag descriptors are typed as bool, and the constructor sets both to false.
    /// </summary>
    internal static readonly CalcerProperty IsVisibleDescriptor = new CalcerProperty(typeof(ColumnDrawingBase), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994607165)), StringDecoder.GetString(994607318), StringDecoder.GetString(994607335), StringDecoder.GetString(994607290)), typeof(bool), null, false, false);

    internal static readonly CalcerProperty IsLockedDescriptor = new CalcerProperty(typeof(ColumnDrawingBase), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994607963)), StringDecoder.GetString(994607884), StringDecoder.GetString(994607335), StringDecoder.GetString(994607290)), typeof(bool), null, false, false);

    internal static readonly TypedValueNode DescriptionDescriptor = new TypedValueNode(typeof(BlockSource), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994607896)), StringDecoder.GetString(994608077), StringDecoder.GetString(994666650), StringDecoder.GetString(994655651)), AnnotationToolCommand.Paired, null, null);

    internal static readonly TypedValueNode TitleDescriptor = new TypedValueNode(typeof(ColumnDrawingBase), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994608066)), StringDecoder.GetString(994608119), string.Empty, StringDecoder.GetString(994655651)), AnnotationToolCommand.Standard3, null, null);

    internal static readonly TypedValueNode CaptionDescriptor = new TypedValueNode(typeof(ColumnDrawingBase), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994608004)), StringDecoder.GetString(994608057), string.Empty, StringDecoder.GetString(994655651)), AnnotationToolCommand.Standard3, null, null);

    /// <summary>
    /// These defaults are static, so a change made through any instance applies to every column
    /// drawing.
    /// </summary>
    [NonSerialized]
    protected static double DefaultWidth = 60d;

    [NonSerialized]
    protected static double DefaultSpacing = 20d;

    [NonSerialized]
    protected static double MaxLength = 100d;

    [NonSerialized]
    protected static double DefaultHeight = 40d;

    [NonSerialized]
    protected static double MaxHeight = 170d;

    [NonSerialized]
    protected static double DefaultOffset = 40d;

    /// <summary>
    /// The command's own host comes first in the host list, and Union drops any repeat of it among
    /// the passed hosts. The new drawing gets its name and cleared visible and locked flags before
    /// it adds itself to the command's source table.
    /// </summary>
    internal ColumnDrawingBase(CalcerOwner owner, AnnotationToolCommand command, string name, params Dialogs.ICalcerHost[] hosts) : base(owner, command, new Dialogs.ICalcerHost[] { command.GetKey05() }.Union(hosts).ToArray<Dialogs.ICalcerHost>())
    {
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, name);
        SetCalcerLiteral(IsVisibleDescriptor, false, false);
        SetCalcerLiteral(IsLockedDescriptor, false, false);
        GetCommand().GetSourceTable().DoAddValue(this);
    }

    /// <summary>
    /// Each child whose element is a column drawing that already contains this one is a cycle. Each
    /// such child adds its own error message, but the drawing is invalidated only once, after all
    /// children are checked.
    /// </summary>
    internal override void ContributeBlocks(BuildOptions options)
    {
        base.ContributeBlocks(options);
        bool hasCycle = false;
        foreach (object child in this.GetChildren())
        {
            // The as-cast leaves nested null for elements that are not column drawings, so those
            // children are skipped.
            ColumnDrawingBase nested = ((LayoutElement)child).GetPropertyValue(LayoutElement.ElementDescriptor) as ColumnDrawingBase;
            if (nested != null && nested.ContainsDescendant(this))
            {
                options.SetHasErrors(true);
                options.GetErrors().Add(StringDecoder.GetString(994607694));
                hasCycle = true;
            }
        }
        if (hasCycle)
        {
            this.Invalidate();
       }
    }

    protected override void AddDefaultProperties(Dictionary<object, Dialogs.IPropertyItem> properties)
    {
        base.AddDefaultProperties(properties);
        // Header and footer are created after the base defaults, so they are added after them.
        this.AddProperty(this.CreateHeaderProperty());
        this.AddProperty(this.CreateFooterProperty());
    }

    internal AlignmentProperty CreateHeaderProperty()
    {
        // The header edits the name literal that the constructor set under ItemCountKey.
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Text, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateFooterProperty()
    {
        // The footer is bound to the visibility flag, uses Stretch mode and sets the fifth flag
        // that the header leaves false.
        return AlignmentProperty.GetOrCreate(IsVisibleDescriptor, IsVisibleDescriptor, this, false, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Text, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal virtual void ResetState()
    {
        // Every child is cast to LayoutElement, so a child of another type throws
        // InvalidCastException.
        foreach (object child in this.GetChildren())
        {
            ((LayoutElement)child).NoOpHook();
        }
    }

    /// <summary>
    /// The outer loop runs over analyses and the inner loop over children, so each child is laid
    /// out once for every analysis. For example, 2 analyses and 3 children give 6 ComputeLayout
    /// calls.
    /// </summary>
    internal virtual void LayoutChildren(RegionBuilder2 builder)
    {
        (FrameAnalysis, double) level;
        foreach (FrameAnalysis analysis in builder.GetItems())
        {
            foreach (LayoutElement element in this.GetChildren())
            {
                // OffsetToLevel turns the child's cached level into an analysis and an offset, and
                // those two values replace the child's own level when it is laid out.
                level = analysis.OffsetToLevel(element.GetCachedLevel()); 
                element.ComputeLayout(analysis, level.Item1, analysis.Context, level.Item2);
            }
        }
    }

    /// <summary>
    /// Searches depth first through the children whose elements are column drawings. It returns
    /// true when the target is a direct child or lies deeper down, and false when nothing matches.
    /// </summary>
    internal virtual bool ContainsDescendant(ColumnDrawingBase target)
    {
        foreach (object child in this.GetChildren())
        {
            ColumnDrawingBase nested = ((LayoutElement)child).GetPropertyValue(LayoutElement.ElementDescriptor) as ColumnDrawingBase;
            if (nested != null)
            {
                if (nested == target || nested.ContainsDescendant(target))
                {
                    return true;
                }
            }
        }
        return false;
    }

    protected Line CreateExtendedLine(Point2D start, Point2D end, double startExtension, double endExtension)
    {
        // The endpoints are cloned, so extending the segment does not move the points the caller
        // passed in.
        Segment2D segment = new Segment2D((Point2D)start.Clone(), (Point2D)end.Clone());
        // The start extension is negated and the segment's length is also subtracted from it
        // before ExtendBy gets the value.
        segment.ExtendBy(-startExtension - segment.Length, endExtension);
        return new Line(segment);
    }
}

/// <summary>
/// Evaluator that builds a table from a host's values.
/// </summary>
[Serializable]
internal sealed class SpliceTableEvaluator : TableEvaluator
{
    internal SpliceTableEvaluator(CalcerOwner owner, CalcerProperty property) : base(owner, property, false, StringDecoder.GetString(994725065))
    {
    }

    /// <summary>
    /// Returns false with a null result only when the name is missing. A missing kind, x or y
    /// value, or a kind that is not ConvertedValue, gives an empty row list and true.
    /// </summary>
    internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object result)
    {
        List<IEnumerable<(string, object[])>> rows;

        ValuePair pair = host as ValuePair;
        if (pair != null)
        {
            pair.First();
        } else
        {
            new EmptyDataSource();
        }

        string name;
        OperatorKind kind;
        bool success = true;
        double x, y;
        object rawName;
        if (!host.TryGetValue2(CalcerKeys2.ItemCountKey, out rawName))
        {
            result = null;
            return false;
        }

        // The dynamic conversion binds at run time, so a stored value of the wrong type throws
        // instead of failing the lookup.
        name = (dynamic)rawName;
        object rawKind;
        if (!host.TryGetValue2(NamedItem3.CalcValueKey, out rawKind))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }

        kind = (dynamic)rawKind;
        if (!(kind is ConvertedValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }

        object rawX;
        if (!host.TryGetValue2(AngleKeys.SecondValue, out rawX))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }

        // x is read from SecondValue and y from FirstValue.
        x = (dynamic)rawX;
        object rawY;
        if (!host.TryGetValue2(AngleKeys.FirstValue, out rawY))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }

        y = (dynamic)rawY;
        // The first row holds the name, the kind's text, a fixed string and the two coordinates.
        // The second row repeats the name and adds two cells that are both 1.
        rows = new List<IEnumerable<(string, object[])>>();
        rows.Add(new (string, object[])[]
        {
            (StringDecoder.GetString(994757762), new object[]
            {
                name
            }),
            (StringDecoder.GetString(994687650), new object[]
            {
                kind.ToString()
            }),
            (StringDecoder.GetString(995073512), new object[]
            {
                StringDecoder.GetString(995050332)
            }),
            (StringDecoder.GetString(994804429), new object[]
            {
                x
            }),
            (StringDecoder.GetString(994831812), new object[]
            {
                y
            })
        });

        rows.Add(new (string, object[])[]
        {
            (StringDecoder.GetString(994757762), new object[]
            {
                name
            }),
            (StringDecoder.GetString(994637652), new object[]
            {
                1
            }),
            (StringDecoder.GetString(994637673), new object[]
            {
                1
            })
        });

        result = rows;
        return success;
    }
}
