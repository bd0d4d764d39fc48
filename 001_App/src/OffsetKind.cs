/*
 * A panel-style area reference that keeps its beam load, band plot, length, start and end values,
 * and lock and mirror flags as calcer literals, and lists them as property rows whose set and
 * order depend on compact UI mode. Copies are made by shifting, rotating or projecting the current
 * start and end node positions from the frame analysis that contains this element, then calling a
 * factory member on the target element through a runtime-bound call site. ChainTo then carries
 * each value over, and the boundary markers and placement handlers are rebuilt on the copy.
 * Markers keep their quantity column numbered 0, 1, 2 and so on in quantity order, through
 * RenumberItems and ResolveChild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using App.Views;
using static PrilaFens.WinMain;
using devDept.Geometry;
using Dialogs;
using Microsoft.CSharp.RuntimeBinder;

[Serializable]
internal sealed partial class OffsetKind : AreaRef
{
    /// <summary>
    /// Marked NonSerialized, so serialization skips it and it is null on a deserialized instance.
    /// </summary>
    [NonSerialized]
    internal double[] cachedValues;

    /// <summary>
    /// The argument after arcMode is passed to the base as a fixed false, so callers cannot choose
    /// it here. All literals below are written after the base constructor has run.
    /// </summary>
    internal OffsetKind(ModelNode parent, BuildingElement element, UndoHistory history, EntityRecord record, BandPlot plot,
        double startX, double startY, BuildingLevel startLevel, int startIndex,
        double endX, double endY, BuildingLevel endLevel, int endIndex,
        BuildingLevel thirdLevel, int thirdIndex, BuildingLevel fourthLevel, int fourthIndex,
        ArcMode arcMode, double length, double startValue, double endValue, bool locked,
        bool option = false, StoryPoint startPoint = null, StoryPoint endPoint = null)
        : base(parent, element, history, plot, startX, startY, startLevel, startIndex, endX, endY, endLevel, endIndex,
            thirdLevel, thirdIndex, fourthLevel, fourthIndex, arcMode, false, option, startPoint, endPoint)
    {
        // The openings, as an ArcEntity makes its markers (AreaRef.Openings).
        Zones = new dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd<BoundaryMarker>(this, true, GetContext());
        SetCalcerLiteral(AreaRef.Length, false, (object)length);
        SetCalcerLiteral(AreaRef.Plot, false, plot);
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994647985));
        SetCalcerLiteral(IsLocked, false, (object)locked);
        SetCalcerLiteral(IsMirrored, false, false);
        SetCalcerLiteral(Load, false, record);
        // The resolver instance is not kept, so any effect comes from its constructor and the
        // calcer it is given. It depends on the Load key, which is why Load is stored on the line
        // before.
        new WrappedValueResolver(GetCalcer(EntityRelation.RawDesignResults, false), EntityRelation.RawDesignResults, this,
            StringDecoder.GetString(994820992), new CalcerKey[] { Load });
        SetCalcerLiteral(StartValue, false, (object)startValue);
        SetCalcerLiteral(EndValue, false, (object)endValue);
        // Only compact mode gets the compact value. ApplyDefaultLiterals gives the same 500 to
        // instances created or loaded without it.
        if (UIChanger.IsCompact())
        {
            SetCalcerLiteral(CompactValue, false, (object)500d);
        }
    }

    /// <summary>
    /// The descriptors of the CalcerKey entries use resource kind 11, and those of the
    /// TypedValueNode entries use kind 12. Load carries BeamLoad values; IsLocked and IsMirrored
    /// carry bool.
    /// </summary>
    internal static readonly CalcerKey Load = new CalcerKey(typeof(OffsetKind),
        new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994647658)), StringDecoder.GetString(994769344),
            StringDecoder.GetString(994647583), StringDecoder.GetString(994646820), default((bool, byte, byte, byte, byte)?)),
        typeof(BeamLoad), null, false, false);

    internal static readonly TypedValueNode StartValue = new TypedValueNode(typeof(OffsetKind),
        new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994647600)), StringDecoder.GetString(994647781),
            StringDecoder.GetString(994647794), StringDecoder.GetString(994646820), default((bool, byte, byte, byte, byte)?)),
        AnnotationToolCommand.Standard2, null, null);

    internal static readonly TypedValueNode EndValue = new TypedValueNode(typeof(OffsetKind),
        new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994647735)), StringDecoder.GetString(994632040),
            StringDecoder.GetString(994631951), StringDecoder.GetString(994646820), default((bool, byte, byte, byte, byte)?)),
        AnnotationToolCommand.Standard4, null, null);

    internal static readonly CalcerKey IsLocked = new CalcerKey(typeof(OffsetKind),
        new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994631992)), StringDecoder.GetString(994768905),
            StringDecoder.GetString(994632173), StringDecoder.GetString(994646820), default((bool, byte, byte, byte, byte)?)),
        typeof(bool), null, false, false);

    internal static readonly CalcerKey IsMirrored = new CalcerKey(typeof(OffsetKind),
        new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994632178)), StringDecoder.GetString(994632103),
            StringDecoder.GetString(994632113), StringDecoder.GetString(994646820), default((bool, byte, byte, byte, byte)?)),
        typeof(bool), null, false, false);

    internal static readonly TypedValueNode CompactValue = new TypedValueNode(typeof(OffsetKind),
        new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994631790)), StringDecoder.GetString(994631683),
            StringDecoder.GetString(994631719), StringDecoder.GetString(994646820), default((bool, byte, byte, byte, byte)?)),
        AnnotationToolCommand.Standard3, null, null);

    /// <summary>
    /// The 21 parameter types of the factory call, in the exact order of the argument array built
    /// in CreateCopy. Entries typed object are bound by their runtime type. If the two lists drift
    /// apart, the call site fails to bind or binds to the wrong overload.
    /// </summary>
    private static readonly Type[] CreateArgumentTypes =
    {
        typeof(BuildingElement), typeof(object), typeof(object),
        typeof(double), typeof(double), typeof(BuildingLevel), typeof(int),
        typeof(double), typeof(double), typeof(BuildingLevel), typeof(int),
        typeof(BuildingLevel), typeof(int), typeof(BuildingLevel), typeof(int),
        typeof(ArcMode), typeof(object), typeof(object), typeof(object), typeof(object), typeof(bool)
    };

    /// <summary>
    /// Each call site is created on first use and then cached for the life of the process. Each
    /// copy path has its own field because each binds a different member name.
    /// </summary>
    private static CallSite createAtSite;
    private static CallSite createAtPointSite;
    private static CallSite createOnSegmentSite;
    private static CallSite<Action<CallSite, SceneObject, CalcerKey, bool, object>> loadSetterSite;
    private static CallSite<Action<CallSite, SceneObject, CalcerKey, bool, object>> plotSetterSite;
    private static CallSite<Action<CallSite, SceneObject, TypedValueNode, bool, object>> startValueSetterSite;

    /// <summary>
    /// Fills only keys that have no item yet, so values already present, such as those the
    /// constructor stored, are never overwritten. Defaults: IsLocked false and EndValue 0; in
    /// compact mode also IsMirrored false and CompactValue 500.
    /// </summary>
    internal override void ApplyDefaultLiterals()
    {
        base.ApplyDefaultLiterals();
        if (!HasItem(IsLocked))
        {
            SetCalcerLiteral(IsLocked, false, (object)false);
        }
        if (!HasItem(EndValue))
        {
            SetCalcerLiteral(EndValue, false, (object)0d);
        }
        if (UIChanger.IsCompact() && !HasItem(IsMirrored))
        {
            SetCalcerLiteral(IsMirrored, false, (object)false);
        }
        if (UIChanger.IsCompact() && !HasItem(CompactValue))
        {
            SetCalcerLiteral(CompactValue, false, (object)500d);
        }
    }

    internal override void OnAfterLoad(BuildOptions options)
    {
        // The base load handling runs before the defaults are filled in.
        base.OnAfterLoad(options);
        // A loaded panel gets the literals an older file lacks (the HasItem checks), which nothing
        // else runs.
        ApplyDefaultLiterals();
    }

    /// <summary>
    /// Requires an analysis that contains this element; otherwise FindAnalysis returns null and the
    /// node lookup throws. Example: a start node at (2, 3) with offset (1, -1) gives the copy a
    /// start at (3, 2).
    /// </summary>
    internal override SceneObject CalculateAt(double offsetX, double offsetY, BuildingElement target)
    {
        FrameAnalysis analysis = FindAnalysis();
        double startX = analysis.GetNodeStates()[GetStart()].X + offsetX;
        double startY = analysis.GetNodeStates()[GetStart()].Y + offsetY;
        double endX = analysis.GetNodeStates()[GetEnd()].X + offsetX;
        double endY = analysis.GetNodeStates()[GetEnd()].Y + offsetY;
        return CreateCopy(ref createAtSite, 994631888, target, startX, startY, endX, endY);
    }

    /// <summary>
    /// Both node positions are passed with the same origin and angle, so start and end move as one
    /// rigid piece.
    /// </summary>
    internal override SceneObject CalculateAtPoint(Point2D origin, double angle, BuildingElement target)
    {
        FrameAnalysis analysis = FindAnalysis();
        Point2D start = AnnotationToolCommand.OffsetPoint(analysis.GetNodeStates()[GetStart()].X,
            analysis.GetNodeStates()[GetStart()].Y, origin, angle);
        Point2D end = AnnotationToolCommand.OffsetPoint(analysis.GetNodeStates()[GetEnd()].X,
            analysis.GetNodeStates()[GetEnd()].Y, origin, angle);
        return CreateCopy(ref createAtPointSite, 994631909, target, start.X, start.Y, end.X, end.Y);
    }

    /// <summary>
    /// Each end is projected on its own. If both ends project to the same point, the copy has zero
    /// length.
    /// </summary>
    internal override SceneObject CalculateOnSegment(Segment2D segment, BuildingElement target)
    {
        FrameAnalysis analysis = FindAnalysis();
        Point2D start = new Point2D(analysis.GetNodeStates()[GetStart()].X, analysis.GetNodeStates()[GetStart()].Y);
        Point2D end = new Point2D(analysis.GetNodeStates()[GetEnd()].X, analysis.GetNodeStates()[GetEnd()].Y);
        start = AnnotationToolCommand.ProjectOntoSegment(start.X, start.Y, segment);
        end = AnnotationToolCommand.ProjectOntoSegment(end.X, end.Y, segment);
        return CreateCopy(ref createOnSegmentSite, 994631934, target, start.X, start.Y, end.X, end.Y);
    }

    /// <summary>
    /// A null target is ignored before the base runs. A target that is not an OffsetKind gets only
    /// the base copy. For each key, a filter context found by FindValue writes itself to the
    /// target; otherwise the plain value is copied.
    /// </summary>
    internal override void ChainTo(SceneObject other)
    {
        if (other == null)
        {
            return;
        }
        base.ChainTo(other);
        if (!(other is OffsetKind))
        {
            return;
        }

        FilterContext loadContext = FindValue(Load);
        if (loadContext != null)
        {
            loadContext.WriteTo(other, Load);
        }
        else
        {
            // Load, plot and start value go through runtime-bound setters and are skipped when
            // null, so the target keeps its own value.
            dynamic load = GetValue(Load);
            if (load != null)
            {
                InvokeSetter(ref loadSetterSite, 994631923, other, Load, (object)load);
            }
        }

        FilterContext lengthContext = FindValue(AreaRef.Length);
        if (lengthContext != null)
        {
            lengthContext.WriteTo(other, AreaRef.Length);
        }
        else
        {
            // The length is converted to double by the runtime binder and written without a null
            // check. A value that cannot convert throws here.
            dynamic lengthValue = GetValue(AreaRef.Length);
            double length = lengthValue;
            other.SetCalcerLiteral(AreaRef.Length, false, (object)length);
        }

        FilterContext axisContext = FindValue(AreaRef.Axis);
        if (axisContext != null)
        {
            axisContext.WriteTo(other, AreaRef.Axis);
        }
        else
        {
            dynamic axisValue = GetValue(AreaRef.Axis);
            AxisInfo axis = axisValue;
            other.SetCalcerLiteral(AreaRef.Axis, false, axis);
        }

        FilterContext plotContext = FindValue(AreaRef.Plot);
        if (plotContext != null)
        {
            plotContext.WriteTo(other, AreaRef.Plot);
        }
        else
        {
            dynamic plot = GetValue(AreaRef.Plot);
            if (plot != null)
            {
                InvokeSetter(ref plotSetterSite, 994631812, other, AreaRef.Plot, (object)plot);
            }
        }

        FilterContext startContext = FindValue(StartValue);
        if (startContext != null)
        {
            startContext.WriteTo(other, StartValue);
        }
        else
        {
            dynamic start = GetValue(StartValue);
            if (start != null)
            {
                InvokeSetter(ref startValueSetterSite, 994631833, other, StartValue, (object)start);
            }
        }

        // The remaining four keys are copied by CopyLiteral rather than by the context-or-value
        // steps above.
        CopyLiteral(EndValue, other);
        CopyLiteral(IsLocked, other);
        CopyLiteral(IsMirrored, other);
        CopyLiteral(CompactValue, other);

        // The earlier type check guarantees this cast succeeds. Only the start and end anchors get
        // this instance's cached head and level.
        OffsetKind target = other as OffsetKind;
        if (target != null)
        {
            target.GetStart().SetHead(GetStart().GetCachedHead());
            target.GetStart().SetLevel(GetStart().GetCachedLevel());
            target.GetEnd().SetHead(GetEnd().GetCachedHead());
            target.GetEnd().SetLevel(GetEnd().GetCachedLevel());
        }
    }

    /// <summary>
    /// Non-compact order: load, plot, children, primary key link, locked, secondary key link, start
    /// value, end value. Compact order: load, plot, primary key link, mirrored, compact value,
    /// secondary key link.
    /// </summary>
    protected override void CollectFieldMetadata(Dictionary<object, FieldEntry> fields)
    {
        base.CollectFieldMetadata(fields);
        AddField(BuildMainEntry());
        AddField(BuildThirdBaseDescriptor());
        if (!UIChanger.IsCompact())
        {
            AddField(CreateChildCollection());
        }
        // The base's primary and secondary key rows, which ArcEntity lists after its child collection.
        AddField(CreatePrimaryKeyLink());
        if (UIChanger.IsCompact())
        {
            AddField(BuildGammaDescriptor());
            AddField(BuildDeltaDescriptor());
        }
        else
        {
            AddField(BuildSingleDescriptor());
        }
        AddField(CreateSecondaryKeyLink());
        if (!UIChanger.IsCompact())
        {
            AddField(BuildAlphaDescriptor());
            AddField(BuildBetaDescriptor());
        }
    }

    /// <summary>
    /// The load row is cached under a tuple of the Load key and this type, where the other rows
    /// pass the key itself. Its choices come from the command's start-case list.
    /// </summary>
    internal CalcItem<BeamLoad> BuildMainEntry()
    {
        return CalcItem<BeamLoad>.GetOrCreate(false, (object)new ValueTuple<CalcerKey, Type>(Load, typeof(OffsetKind)), Load, this,
            false, true, GetCommand().CreateStartCaseList(), ColumnMode.Stretch, false, true, true, false, true, GetContext(),
            CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    /// <summary>
    /// The wall-set row of the base key AreaRef.Plot (the BandPlot the constructor stores), offering the document's
    /// wall sets; ArcEntity lists the same row in the same place, after the section row and before the children.
    /// </summary>
    internal CalcItem<BandPlot> BuildThirdBaseDescriptor()
    {
        return CalcItem<BandPlot>.GetOrCreate(false, AreaRef.Plot, AreaRef.Plot, this, false, true, GetCommand().CalcerListSource, ColumnMode.Stretch,
            false, true, true, false, true, GetContext(), CaseTextSource, true, StringDecoder.GetString(994656357), ButtonStyle.Flat, null, false, null);
    }

    /// <summary>
    /// The StartValue row, shown only outside compact mode.
    /// </summary>
    internal DoublePropertyItem BuildAlphaDescriptor()
    {
        return DoublePropertyItem.GetOrCreate(StartValue, StartValue, this, false, true, ColumnMode.Stretch, false, true, true, false, true,
            GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }

    /// <summary>
    /// The EndValue row, shown only outside compact mode.
    /// </summary>
    internal DoublePropertyItem BuildBetaDescriptor()
    {
        return DoublePropertyItem.GetOrCreate(EndValue, EndValue, this, false, true, ColumnMode.Stretch, false, true, true, false, true,
            GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }

    /// <summary>
    /// The CompactValue row, shown only in compact mode.
    /// </summary>
    internal DoublePropertyItem BuildDeltaDescriptor()
    {
        return DoublePropertyItem.GetOrCreate(CompactValue, CompactValue, this, false, true, ColumnMode.Stretch, false, true, true, false, true,
            GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }

    /// <summary>
    /// The IsLocked row, left aligned, shown only outside compact mode.
    /// </summary>
    internal AlignmentProperty BuildSingleDescriptor()
    {
        return AlignmentProperty.GetOrCreate(IsLocked, IsLocked, this, false, true, ColumnMode.Stretch, false, true, true, false, true,
            GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    /// <summary>
    /// The IsMirrored row, left aligned, shown only in compact mode.
    /// </summary>
    internal AlignmentProperty BuildGammaDescriptor()
    {
        return AlignmentProperty.GetOrCreate(IsMirrored, IsMirrored, this, false, true, ColumnMode.Stretch, false, true, true, false, true,
            GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    /// <summary>
    /// Removes the unverified markers, then renumbers the rest. On a failed removal or any
    /// exception, the property context is truncated back to the index saved at entry, and nothing
    /// is renumbered.
    /// </summary>
    internal void RenumberItems(IEnumerable<BoundaryMarker> markers)
    {
        int savedIndex = GetPropertyContext().GetCurrentIndex();
        try
        {
            bool failed = false;
            // Taking a snapshot with ToArray lets removal from Zones proceed without changing the
            // sequence being iterated. Because of the short-circuit, no removal is tried after the
            // first failure.
            foreach (BoundaryMarker marker in markers.Where(x => !x.IsVerified()).ToArray())
            {
                failed = failed || !Zones.TryRemove(marker);
            }
            if (failed)
            {
                GetPropertyContext().TruncateAndMoveTo(savedIndex);
                return;
            }

            int index = 0;
            // The order is taken once before any write, because writing the quantity changes the
            // sort key. Example: quantities 3, 7, 10 become 0, 1, 2.
            foreach (BoundaryMarker marker in GetMarkers().OrderBy(x => x.GetQuantity()).ToArray())
            {
                marker.SetCalcerLiteral(BoundaryMarker.QuantityColumn, false, (object)index++);
            }
        }
        catch
        {
            GetPropertyContext().TruncateAndMoveTo(savedIndex);
        }
    }

    /// <summary>
    /// With a null reference, a first marker is created only when there are none; otherwise it
    /// returns null. With a reference, the new marker goes right after it and every marker is
    /// renumbered. Example: quantities 0, 1, 2 and a reference at 1 give before = [0, 1], then the
    /// new marker, then [2]. The new marker's quantity becomes 2, and the old 2 becomes 3.
    /// </summary>
    internal BoundaryMarker ResolveChild(BoundaryMarker reference)
    {
        if (reference == null)
        {
            if (GetMarkers().Count() == 0)
            {
                return new BoundaryMarker(Zones, GetCommand(), this, Array.Empty<ICalcerHost>());
            }
            return null;
        }

        // The reference itself falls in this group because the test is less-than-or-equal, so the
        // new marker lands after it.
        BoundaryMarker[] before = GetMarkers()
            .Where(x => x.GetQuantity() <= reference.GetQuantity())
            .OrderBy(x => x.GetQuantity())
            .ToArray();
        IEnumerable<BoundaryMarker> after = GetMarkers()
            .Where(x => x.GetQuantity() > reference.GetQuantity())
            .OrderBy(x => x.GetQuantity())
            .ToArray();
        BoundaryMarker created = new BoundaryMarker(Zones, GetCommand(), this, Array.Empty<ICalcerHost>());

        int index = 0;
        foreach (BoundaryMarker marker in before.Concat(new[] { created }).Concat(after))
        {
            marker.SetCalcerLiteral(BoundaryMarker.QuantityColumn, false, (object)index++);
        }
        return created;
    }

    /// <summary>ResolveChild's counterpart for the placement handlers (AreaRef.ResolvePlacementHandler).</summary>
    internal CalcColumn ResolveColumn(CalcColumn reference) => ResolvePlacementHandler(reference);

    /// <summary>
    /// Spans match in either direction: start-to-start with end-to-end, or start-to-end with
    /// end-to-start. Any other type returns false.
    /// </summary>
    internal override bool IsSameSpan(SceneObject other)
    {
        OffsetKind kind = other as OffsetKind;
        return kind != null
               && (GetStart().IsSameGeometry(kind.GetStart()) && GetEnd().IsSameGeometry(kind.GetEnd())
                   || GetEnd().IsSameGeometry(kind.GetStart()) && GetStart().IsSameGeometry(kind.GetEnd()));
    }

    /// <summary>
    /// Empty and never calls the base implementation.
    /// </summary>
    internal override void OnBeforeCalc(BuildOptions options)
    {
    }

    /// <summary>
    /// Returns the first analysis whose spec's children cache holds this element's source info, or
    /// null when none does.
    /// </summary>
    private FrameAnalysis FindAnalysis()
    {
        return MBuilding.GetAnalyses()
            .Where(analysis => analysis.Spec.GetChildrenCache().Contains<object>(GetSourceInfo()))
            .FirstOrDefault();
    }

    /// <summary>
    /// Shared by the three copy paths, which differ only in the coordinates they pass and the
    /// member they bind.
    /// </summary>
    private OffsetKind CreateCopy(ref CallSite site, int nameId, BuildingElement target,
        double startX, double startY, double endX, double endY)
    {
        if (site == null)
        {
            site = CreateFactorySite(nameId);
        }

        // Values are read fresh from this instance on every call. The third and fourth corners
        // keep their cached head and level unchanged, while only start and end receive the new
        // coordinates.
        object created = InvokeFactorySite(site, new object[]
        {
            target, (object)GetValue(Load), (object)GetValue(AreaRef.Plot),
            startX, startY, GetStart().GetCachedHead(), GetStart().GetCachedLevel(),
            endX, endY, GetEnd().GetCachedHead(), GetEnd().GetCachedLevel(),
            Corners[2].GetCachedHead(), Corners[2].GetCachedLevel(),
            Corners[3].GetCachedHead(), Corners[3].GetCachedLevel(),
            ((AxisInfo)GetValue(AreaRef.Axis)).Mode,
            (object)GetValue(AreaRef.Length), (object)GetValue(StartValue), (object)GetValue(EndValue), (object)GetValue(IsLocked),
            false
        });
        // The factory result reaches OffsetKind through a runtime conversion.
        dynamic createdValue = created;
        OffsetKind copy = createdValue;

        // ChainTo is skipped when the factory hands back this same instance.
        if (copy != null && !ReferenceEquals(this, copy))
        {
            ChainTo(copy);
        }
        // Passing each newly created marker as the next reference appends the copies in the
        // source's order, numbered 0, 1, 2 and so on. This relies on the copy having no markers
        // when the first call passes null.
        if (Zones != null)
        {
            BoundaryMarker marker = null;
            foreach (BoundaryMarker zone in Zones)
            {
                marker = copy.ResolveChild(marker);
                zone.ApplyRowValues(marker);
            }
        }
        // Each handler gets a new column from ResolveColumn(null) and applies its defaults to it.
        if (PlacementHandlers != null)
        {
            foreach (CalcColumn handler in PlacementHandlers)
            {
                CalcColumn column = copy.ResolveColumn(null);
                handler.ApplyDefaults(column);
            }
        }
        return copy;
    }

    /// <summary>
    /// The runtime binder treats the first argument, the target element, as the receiver, so the
    /// named member is looked up on the target with the other twenty arguments. The final argument
    /// is flagged as a compile-time constant, matching the literal false passed by CreateCopy.
    /// </summary>
    private static CallSite CreateFactorySite(int nameId)
    {
        var argumentInfos = new List<CSharpArgumentInfo>();
        for (int index = 0; index < CreateArgumentTypes.Length; index++)
        {
            CSharpArgumentInfoFlags flags;
            if (index == CreateArgumentTypes.Length - 1)
            {
                flags = CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant;
            }
            else if (CreateArgumentTypes[index] == typeof(object))
            {
                flags = CSharpArgumentInfoFlags.None;
            }
            else
            {
                flags = CSharpArgumentInfoFlags.UseCompileTimeType;
            }
            argumentInfos.Add(CSharpArgumentInfo.Create(flags, null));
        }

        CallSiteBinder binder = Binder.InvokeMember(CSharpBinderFlags.None, StringDecoder.GetString(nameId), null,
            typeof(OffsetKind), argumentInfos);

        // CallSite, the 21 argument types and an object return make 22 parameters, more than any
        // Func type takes. Expression.GetDelegateType therefore builds a custom delegate type that
        // cannot be named statically.
        var delegateTypes = new List<Type> { typeof(CallSite) };
        delegateTypes.AddRange(CreateArgumentTypes);
        delegateTypes.Add(typeof(object));
        return CallSite.Create(Expression.GetDelegateType(delegateTypes.ToArray()), binder);
    }

    /// <summary>
    /// Because the site's delegate type is not known statically, its Target field is read by
    /// reflection and called with DynamicInvoke, with the site prepended as the first argument.
    /// </summary>
    private static object InvokeFactorySite(CallSite site, object[] arguments)
    {
        var target = (Delegate)site.GetType().GetField("Target").GetValue(site);
        var callArguments = new object[arguments.Length + 1];
        callArguments[0] = site;
        Array.Copy(arguments, 0, callArguments, 1, arguments.Length);
        try
        {
            return target.DynamicInvoke(callArguments);
        }
        catch (System.Reflection.TargetInvocationException exception) when (exception.InnerException != null)
        {
            // Rethrows the factory's own exception with its original stack trace, instead of the
            // reflection wrapper.
            ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
            // Needed because the compiler does not know that the line above never returns.
            throw;
        }
    }

    /// <summary>
    /// One cached site per key type, passed by ref. The member is invoked on the target with the
    /// key, a constant false and the value, and its result is discarded.
    /// </summary>
    private static void InvokeSetter<TKey>(ref CallSite<Action<CallSite, SceneObject, TKey, bool, object>> site, int nameId,
        SceneObject target, TKey key, object value)
    {
        if (site == null)
        {
            site = CallSite<Action<CallSite, SceneObject, TKey, bool, object>>.Create(Binder.InvokeMember(
                CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(nameId), null, typeof(OffsetKind),
                new[]
                {
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                }));
        }
        site.Target(site, target, key, false, value);
    }
}
