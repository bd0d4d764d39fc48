/*
 * Represents a pile as a scene object that holds one placement (x, y and level) and stores a
 * model-sheet value under the static Descriptor key. Each of the three Calculate methods works out
 * a new plan point from the placement: by a plain offset, from a base point and a distance, or by
 * projecting onto a segment. It then makes a runtime-bound call on the given BuildingElement with
 * that point, the cached head level and the stored sheet. The returned object is converted to
 * PileElement, and this pile's state is merged into it when it is a different object. CollectState
 * builds the property-grid rows, adding the X and Y rows only for a CategoryWithDepth sheet, and
 * the lazily created call sites live in nested static caches shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using devDept.Geometry;
using Dialogs;

[Serializable]
internal sealed class PileElement : SceneObject
{
    /// <summary>
    /// The pile's only placement, set once in the constructor; GetCalcer, GetTopNode,
    /// GetChildObjects, the Calculate methods and MatchesOther all read this same object.
    /// </summary>
    private readonly PlacementCalcer location;

    /// <summary>
    /// Registers PileElement with a descriptor built from decoded strings and links it to
    /// ModelSheet; the same key stores the sheet in the constructor and reads it back in every
    /// Calculate method, MergeFrom and CollectState.
    /// </summary>
    internal static readonly CalcerKey Descriptor = new CalcerKey(typeof(PileElement), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994657880)), StringDecoder.GetString(994795934), StringDecoder.GetString(994764356), StringDecoder.GetString(994658225), default), typeof(ModelSheet), default(Type), false, false);

    /// <summary>
    /// The base receives the owner's owned-element collection, the owner, the settings and the
    /// silent flag, plus a host array holding only the owner's base-plate host.
    /// </summary>
    internal PileElement(BuildingElement owner, bool flag, double x, double y, BuildingLevel level, CalcerContext settings, ModelSheet sheet, bool silent = false) : base(owner.GetOwnedElements(), false, owner, settings, true, false, silent, new ICalcerHost[] { owner.GetCommand().GetBasePlateHost() })
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994658225));
        // The placement is built from the x, y and level arguments; every other argument is a
        // constant, so all piles get the same placement options.
        location = new PlacementCalcer(this, GetCommand(), null, x, y, level, 0, false, true, false, null, false, false, 0);
        // Stores the sheet as a literal under Descriptor; later reads get it back as object, so
        // callers convert or forward it dynamically.
        SetCalcerLiteral(PileElement.Descriptor, false, sheet);
    }

    #region MemberData

    // Methods 
    internal PlacementCalcer GetCalcer()
    {
        return location;
    }

    /// <summary>The pile's head (its one placement, on its level), as the pile geometry reads it.</summary>
    internal PlacementCalcer GetTopNode() => location;

    /// <summary>
    /// The child list always has exactly one entry, the placement, so anything walking the children
    /// reaches the pile's position.
    /// </summary>
    internal override IEnumerable<object> GetChildObjects()
    {
        return new PlacementCalcer[1] { location };
    }

    public override string ToString()
    {
        // Subtracting int.MinValue shifts the serial so that int.MinValue prints as 0; for
        // example, a serial of int.MinValue + 5 prints as 5.
        return StringDecoder.GetString(994657805) + (SerialNumber - int.MinValue).ToString() + StringDecoder.GetString(994836406);
    }
    #endregion

    #region MethodData
    internal override void ResetState()
    {
        base.ResetState();
    }

    internal override SceneObject Calculate(double offsetX, double offsetY, BuildingElement element)
    {
        // Each call site is created on the first call only and is then reused by every
        // PileElement, because the cache fields are static.
        if (OffsetCache.OffsetConvertSite == null)
        {
            OffsetCache.OffsetConvertSite = CallSite<Func<CallSite, object, PileElement>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(PileElement), typeof(PileElement)));
        }

        Func<CallSite, object, PileElement> target = OffsetCache.OffsetConvertSite.Target;
        CallSite<Func<CallSite, object, PileElement>> convertSite = OffsetCache.OffsetConvertSite;
        if (OffsetCache.OffsetInvokeSite == null)
        {
            OffsetCache.OffsetInvokeSite = CallSite<Func<CallSite, BuildingElement, double, double, BuildingLevel, object, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, StringDecoder.GetString(994657816), (IEnumerable<Type>)null, typeof(PileElement), (IEnumerable<CSharpArgumentInfo>)(object)new CSharpArgumentInfo[5] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
        }

        // Worked example: a placement at (2, 3) with offsetX 1 and offsetY -1 passes (3, 2) to the
        // bound member. The stored sheet is passed without a compile-time type, so the member is
        // resolved against its runtime type. A null result converts to null, and a non-PileElement
        // result makes the binder throw.
        PileElement result = target((CallSite)convertSite, OffsetCache.OffsetInvokeSite.Target((CallSite)OffsetCache.OffsetInvokeSite, element, location.GetX() + offsetX, location.GetY() + offsetY, location.GetCachedHead(), GetValue(Descriptor)));
        // The merge runs only when the call produced a new pile; a null result, or this same pile
        // coming back, leaves state unchanged.
        if (result != null && this != result)
        {
            MergeFrom(result);
        }

        return result;
    }

    internal override SceneObject CalculateAt(Point2D basePoint, double distance, BuildingElement element)
    {
        PileElement result;
        // Unlike Calculate, the target point comes from the helper using the placement, the base
        // point and the distance, rather than from adding offsets.
        Point2D point = AnnotationToolCommand.OffsetPoint(location.GetX(), location.GetY(), basePoint, distance);
        if (PointCache.PointConvertSite == null)
        {
            PointCache.PointConvertSite = CallSite<Func<CallSite, object, PileElement>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(PileElement), typeof(PileElement)));
        }

        Func<CallSite, object, PileElement> target = PointCache.PointConvertSite.Target;
        CallSite<Func<CallSite, object, PileElement>> convertSite = PointCache.PointConvertSite;
        if (PointCache.PointInvokeSite == null)
        {
            PointCache.PointInvokeSite = CallSite<Func<CallSite, BuildingElement, double, double, BuildingLevel, object, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, StringDecoder.GetString(994657837), (IEnumerable<Type>)null, typeof(PileElement), (IEnumerable<CSharpArgumentInfo>)(object)new CSharpArgumentInfo[5] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
        }

        // Same call shape as in Calculate, but a separate cached site and a different decoded
        // member name are used.
        result = target((CallSite)convertSite, PointCache.PointInvokeSite.Target((CallSite)PointCache.PointInvokeSite, element, point.X, point.Y, location.GetCachedHead(), GetValue(Descriptor)));
        if (result != null && this != result)
        {
            MergeFrom(result);
        }

        return result;
    }

    internal override SceneObject CalculateOnSegment(Segment2D segment, BuildingElement element)
    {
        PileElement result;
        // The placement is projected onto the segment by the helper, so the new pile sits at the
        // projected point on the current level.
        Point2D point = AnnotationToolCommand.ProjectOntoSegment(location.GetX(), location.GetY(), segment);
        if (SegmentCache.SegmentConvertSite == null)
        {
            SegmentCache.SegmentConvertSite = CallSite<Func<CallSite, object, PileElement>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(PileElement), typeof(PileElement)));
        }

        Func<CallSite, object, PileElement> target = SegmentCache.SegmentConvertSite.Target;
        CallSite<Func<CallSite, object, PileElement>> convertSite = SegmentCache.SegmentConvertSite;
        if (SegmentCache.SegmentInvokeSite == null)
        {
            SegmentCache.SegmentInvokeSite = CallSite<Func<CallSite, BuildingElement, double, double, BuildingLevel, object, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, StringDecoder.GetString(994657830), (IEnumerable<Type>)null, typeof(PileElement), (IEnumerable<CSharpArgumentInfo>)(object)new CSharpArgumentInfo[5] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
        }

        result = target((CallSite)convertSite, SegmentCache.SegmentInvokeSite.Target((CallSite)SegmentCache.SegmentInvokeSite, element, point.X, point.Y, location.GetCachedHead(), GetValue(Descriptor)));
        if (result != null && this != result)
        {
            MergeFrom(result);
        }

        return result;
    }

    /// <summary>
    /// This pile's state is copied onto other, not the other way round; a null argument does
    /// nothing.
    /// </summary>
    internal override void MergeFrom(SceneObject other)
    {
        if (other != null)
        {
            base.MergeFrom(other);
            // The base merge runs for any scene object, but the sheet value is copied only when
            // the target is also a pile.
            if (!(other is PileElement))
            {
                return;
            }

            // A filter context found for Descriptor takes over the copy into other and returns
            // early, so the direct copy below is skipped.
            FilterContext filter = FindValue(Descriptor);
            if (filter != null)
            {
                filter.WriteTo(other, PileElement.Descriptor);
                return;
            }

            // Without a filter, the raw value is sent to other through a runtime-bound call, using
            // the same (key, false, value) argument shape the constructor passes to
            // SetCalcerLiteral.
            object value = GetValue(PileElement.Descriptor);
            if (ActionCache.MergeSite == null)
            {
                ActionCache.MergeSite = CallSite<Action<CallSite, SceneObject, CalcerKey, bool, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(994657851), null, typeof(PileElement), (IEnumerable<CSharpArgumentInfo>)(object)new CSharpArgumentInfo[4] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
            }

            ActionCache.MergeSite.Target((CallSite)ActionCache.MergeSite, other, PileElement.Descriptor, false, value);
        }
    }

    /// <summary>
    /// The sheet-value row is always added. The stored value is then converted to ModelSheet, and
    /// the X and Y rows appear only when it is a CategoryWithDepth, so a null or other sheet shows
    /// just the value row.
    /// </summary>
    protected override void CollectState(Dictionary<object, IPropertyItem> state)
    {
        AddPropertyItem(CreateValueProperty());
        if (ConvertCache.ConvertSite == null)
        {
            ConvertCache.ConvertSite = CallSite<Func<CallSite, object, ModelSheet>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(ModelSheet), typeof(PileElement)));
        }

        ModelSheet sheet = ConvertCache.ConvertSite.Target((CallSite)ConvertCache.ConvertSite, GetValue(PileElement.Descriptor));
        if (sheet is CategoryWithDepth)
        {
            AddPropertyItem(CreateXProperty());
            AddPropertyItem(CreateYProperty());
        }
    }
    /// <summary>
    /// The row is keyed by the pair of Descriptor and the ProfileKey type, and its choices come
    /// from the command's model command, edited through a picker button.
    /// </summary>
    internal CalcItem<ModelSheet> CreateValueProperty()
    {
        return CalcItem<ModelSheet>.GetOrCreate(false, (new ValueTuple<CalcerKey, Type>(PileElement.Descriptor, typeof(ProfileKey))), PileElement.Descriptor, this, false, true, GetCommand().CreateModelCommand(), ColumnMode.Editable, false, true, true, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Picker, null, false, null);
    }
    internal CalcItem<CommandDescriptor> CreateXProperty()
    {
        // The X row is keyed by NodeMerger.CommandProperty and offers the concrete frame code
        // items. Several flags here differ from the sheet-value row, including the ninth argument,
        // which is true here and false there.
        return CalcItem<CommandDescriptor>.GetOrCreate(
            false,
            NodeMerger.CommandProperty,
            NodeMerger.CommandProperty,
            this,
            false, 
            true, 
            GetCommand().GetConcreteFrameCodeItems(),
            ColumnMode.Editable, 
            true, 
            false, 
            false, 
            false, 
            true, 
            GetPropertyContext(), 
            CaseTextSource, 
            false, 
            StringDecoder.GetString(994812518), 
            ButtonStyle.Picker, 
            null,
            true, 
            null);
    }
    internal CalcItem<CommandDescriptor> CreateYProperty()
    {
        // This differs from the X row only in its key and in the GetCommand() member it uses.
        return CalcItem<CommandDescriptor>.GetOrCreate(
            false,
            NodeMerger.ParameterProperty,
            NodeMerger.ParameterProperty,
            this,
            false,
            true,
            GetCommand().GetSteelFrameCodeItems(),
            ColumnMode.Editable,
            true,
            false,
            false, 
            false, 
            true, 
            GetPropertyContext(), 
            CaseTextSource,
            false,
            StringDecoder.GetString(994812518), 
            ButtonStyle.Picker, 
            null,
            true, 
            null);
    }
    /// <summary>
    /// Two piles match when their placements have the same geometry; the stored sheet value is not
    /// compared.
    /// </summary>
    internal override bool MatchesOther(SceneObject other)
    {
        PileElement pile = other as PileElement;
        return pile != null && location.IsSameGeometry(pile.location);
    }
    /// <summary>
    /// Build options have no effect on a pile.
    /// </summary>
    internal override void ApplyContext(BuildOptions options)
    {
        
    }
    #endregion

    #region CallSiteContainer
    /// <summary>
    /// The nested classes hold the call sites as static fields that stay null until first use, with
    /// one set for each calling method.
    /// </summary>
    private static class ConvertCache
    {
        public static CallSite<Func<CallSite, object, ModelSheet>> ConvertSite;
    }
    private static class OffsetCache
    {
        public static CallSite<Func<CallSite, BuildingElement, double, double, BuildingLevel, object, object>> OffsetInvokeSite;
        public static CallSite<Func<CallSite, object, PileElement>> OffsetConvertSite;
    }
    private static class SegmentCache
    {
        public static CallSite<Func<CallSite, BuildingElement, double, double, BuildingLevel, object, object>> SegmentInvokeSite;
        public static CallSite<Func<CallSite, object, PileElement>> SegmentConvertSite;
    }
    private static class PointCache
    {
        public static CallSite<Func<CallSite, BuildingElement, double, double, BuildingLevel, object, object>> PointInvokeSite;
        public static CallSite<Func<CallSite, object, PileElement>> PointConvertSite;
    }
    /// <summary>
    /// Holds the one site MergeFrom uses; it discards its result and passes the false flag as a
    /// constant argument.
    /// </summary>
    private static class ActionCache
    {
        public static CallSite<Action<CallSite, SceneObject, CalcerKey, bool, object>> MergeSite;
    }
    #endregion
}
