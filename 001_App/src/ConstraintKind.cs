/*
 * Defines a marker built from an ordered run of at least two PlacementCalcer nodes. It has one
 * start handle and one end handle for each pair of neighbouring nodes, and seven per-instance
 * values (closed flag, two styles, a label and three ratios) stored through the static keys. The
 * constructor and ApplyDefaults fill those values, and MergeFrom pushes them onto another marker.
 * Each of the three Calculate methods moves the nodes (by an offset, relative to a point, or onto
 * a segment) and asks the target element to build a new marker through a member bound at runtime.
 * It then pushes this marker's values and handle data into that copy. CollectState exposes the
 * values as editor items, while MatchesOther and ApplyContext compare and validate the node
 * geometry.
 */
using System.Linq;

[System.Serializable()]
internal sealed class ConstraintKind : ITagged
{

	/// <summary>
	/// Runtime-binding sites used only by CalculateAt: one converts the entry value to
	/// ProfileSourceType, one calls the building member on the target element, and one converts
	/// that member's result to ConstraintKind. Each stays null until the first call creates it.
	/// </summary>
	private static class TransformCallSites
	{

		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, ProfileSourceType>> ExplicitConvertSite;

		/// <summary>
		/// The receiver is the BuildingElement. The other seven parameters carry three link values,
		/// a ProfileSourceKind, a double, the closed flag and the new entries, and the object
		/// result goes through ConvertSite.
		/// </summary>
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, BuildingElement, object, object, object, ProfileSourceKind, double, object, WeightedEntry[], object>> InvokeTransformSite;

		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, ConstraintKind>> ConvertSite;
	}

	/// <summary>
	/// The same three kinds of site as above, used only by Calculate and kept apart from the other
	/// methods' sites.
	/// </summary>
	private static class ConstructCallSites
	{

		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, ProfileSourceType>> ExplicitConvertSite;

		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, BuildingElement, object, object, object, ProfileSourceKind, double, object, WeightedEntry[], object>> InvokeCreateSite;

		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, ConstraintKind>> ConvertSite;
	}

	/// <summary>
	/// Sites used only by CalculateOnSegment. It needs one more site than the other two methods,
	/// BoolConvertSite, to read IsClosed back as a bool.
	/// </summary>
	private static class ProjectionCallSites
	{

		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, ProfileSourceType>> ExplicitConvertSite;

		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, BuildingElement, object, object, object, ProfileSourceKind, double, object, WeightedEntry[], object>> InvokeProjectSite;

		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, ConstraintKind>> ConvertSite;

		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, bool>> BoolConvertSite;
	}

	/// <summary>
	/// One node per constructor entry, kept in entry order. The order matters because MatchesOther
	/// compares nodes by position and every Calculate method rebuilds its entries in this order.
	/// This list is also what GetChildObjects returns.
	/// </summary>
	internal System.Collections.Generic.List<PlacementCalcer> Nodes;

	/// <summary>
	/// When the constructor builds it, this set has one handle per gap between consecutive nodes,
	/// so n nodes give n - 1 handles. The Calculate methods use its Count as the loop bound when
	/// pairing handles with a copy's handles.
	/// </summary>
	internal dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd<StartHandle> StartHandles;

	/// <summary>
	/// Paired with StartHandles by gap index. ApplyDefaults rebuilds this set when it is null,
	/// making one handle per start handle.
	/// </summary>
	internal dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd<RefreshTarget> EndHandles;

	/// <summary>
	/// This descriptor is static and shared by every instance. Each marker's own value is stored
	/// through SetCalcerLiteral and read back through GetValue.
	/// </summary>
	internal static readonly CalcerKey IsClosed = new CalcerKey(typeof(ConstraintKind), new CalcerDescriptor(new ResourceKey(0b1011, StringDecoder.GetString(994615445)), StringDecoder.GetString(994616142), StringDecoder.GetString(994616153), StringDecoder.GetString(994615719), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(bool), null, false, false);

	/// <summary>
	/// Holds a NamedItem3. The constructor and ApplyDefaults seed it with the first item of the
	/// command's CalcerSource, or the type's default when that source is empty.
	/// </summary>
	internal static readonly CalcerKey StartStyle = new CalcerKey(typeof(ConstraintKind), new CalcerDescriptor(new ResourceKey(0b1011, StringDecoder.GetString(994616064)), StringDecoder.GetString(994616117), StringDecoder.GetString(994616257), StringDecoder.GetString(994615719), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(NamedItem3), null, false, false);

	/// <summary>
	/// Seeded from the same CalcerSource as StartStyle, so both styles start out as the same item.
	/// </summary>
	internal static readonly CalcerKey EndStyle = new CalcerKey(typeof(ConstraintKind), new CalcerDescriptor(new ResourceKey(0b1011, StringDecoder.GetString(994616204)), StringDecoder.GetString(994616225), StringDecoder.GetString(994615887), StringDecoder.GetString(994615719), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(NamedItem3), null, false, false);

	/// <summary>
	/// Seeded with the first item of the command's ChartItemSource, or the default when that source
	/// is empty.
	/// </summary>
	internal static readonly CalcerKey Label = new CalcerKey(typeof(ConstraintKind), new CalcerDescriptor(new ResourceKey(0b1011, StringDecoder.GetString(994615924)), StringDecoder.GetString(994615849), StringDecoder.GetString(994615861), StringDecoder.GetString(994615719), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(BeamLoad), null, false, false);

	/// <summary>
	/// Unlike the four keys above, the three ratios are TypedValueNode keys tied to
	/// AnnotationToolCommand.Standard2. The constructor and ApplyDefaults give them 0.35, 0.7 and
	/// 0.35.
	/// </summary>
	internal static readonly TypedValueNode InnerRatio = new TypedValueNode(typeof(ConstraintKind), new CalcerDescriptor(new ResourceKey((byte)0b1100, StringDecoder.GetString(994616060)), StringDecoder.GetString(994615953), StringDecoder.GetString(994615992), StringDecoder.GetString(994615719), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	/// <summary>
	/// Defaults to 0.7, twice the inner and outer defaults.
	/// </summary>
	internal static readonly TypedValueNode MiddleRatio = new TypedValueNode(typeof(ConstraintKind), new CalcerDescriptor(new ResourceKey((byte)0b1100, StringDecoder.GetString(994616681)), StringDecoder.GetString(994616578), StringDecoder.GetString(994616615), StringDecoder.GetString(994615719), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	/// <summary>
	/// Defaults to 0.35, the same as InnerRatio.
	/// </summary>
	internal static readonly TypedValueNode OuterRatio = new TypedValueNode(typeof(ConstraintKind), new CalcerDescriptor(new ResourceKey((byte)0b1100, StringDecoder.GetString(994616790)), StringDecoder.GetString(994616715), StringDecoder.GetString(994616722), StringDecoder.GetString(994615719), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);

	/// <summary>
	/// The instance values are written before the entry count is checked, so a call with too few
	/// entries throws after those writes. With three entries the loop makes three nodes, plus a
	/// start handle and an end handle for indexes 0 and 1 only. Every handle is sized handleSize by
	/// handleSize.
	/// </summary>
	internal ConstraintKind(BuildingElement element, CalcerContext context, RequestHandlerBase startHandler, RequestHandlerBase endHandler, AxisKind3 axis, double handleSize, bool closed, ProfileSourceKind source, params WeightedEntry[] entries) : base(element, false, context, startHandler, endHandler, axis, source, false)
	{
		SetCalcerLiteral(IsClosed, false, closed);
		SetCalcerLiteral(StartStyle, false, System.Linq.Enumerable.FirstOrDefault<NamedItem3>(GetCommand().CalcerSource));
		SetCalcerLiteral(EndStyle, false, System.Linq.Enumerable.FirstOrDefault<NamedItem3>(GetCommand().CalcerSource));
		SetCalcerLiteral(Label, false, System.Linq.Enumerable.FirstOrDefault<PersistentBase>(GetCommand().ChartItemSource));
		// Zero or one entry throws System.Exception. A null array fails here when Length is read.
		if (entries.Length < 2)
		{
			throw new System.Exception(StringDecoder.GetString(994615542));
		}
		SetCalcerLiteral(InnerRatio, false, 0.35);
		SetCalcerLiteral(MiddleRatio, false, 0.7);
		SetCalcerLiteral(OuterRatio, false, 0.35);
		// The node list and both handle sets must exist before the loop below, which fills them.
		Nodes = new System.Collections.Generic.List<PlacementCalcer>();
		StartHandles = new dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd<StartHandle>(this, true, GetPropertyContext());
		EndHandles = new dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd<RefreshTarget>(this, true, GetPropertyContext());
		for (int index = 0; index < entries.Length; index++)
		{
			// Each node takes its amount, weight, category and index from its entry. All the other
			// arguments are fixed.
			PlacementCalcer node = new PlacementCalcer(this, GetCommand(), null, entries[index].GetAmount(), entries[index].GetWeight(), entries[index].GetCategory(), entries[index].GetIndex(), false, true, false, null, false, false, 0.0);
			Nodes.Add(node);
			// Skips the last entry, so there is one handle pair for each pair of neighbouring
			// entries, keyed by the lower index.
			if (index < entries.Length - 1)
			{
				// The new handle is not kept in a local. Its set and gap index reach it only
				// through its constructor.
				new StartHandle(StartHandles, GetCommand(), this, index, handleSize, handleSize, System.Array.Empty<Dialogs.ICalcerHost>());
				new RefreshTarget(EndHandles, GetCommand(), this, index, handleSize, handleSize, System.Array.Empty<Dialogs.ICalcerHost>());
			}
		}
	}


	/// <summary>
	/// Only the nodes are reported as children; the handle sets are not included.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName()]
	internal override System.Collections.Generic.IEnumerable<object> GetChildObjects()
	{
		return Nodes;
	}

	internal System.Collections.Generic.IEnumerable<StartHandle> GetStartHandles()
	{
		return StartHandles;
	}

	internal System.Collections.Generic.IEnumerable<RefreshTarget> GetEndHandles()
	{
		return EndHandles;
	}

	/// <summary>
	/// Fills in only what is absent and leaves values already present untouched. The base defaults
	/// run last.
	/// </summary>
	internal override void ApplyDefaults()
	{
		// A missing end-handle set is rebuilt with one handle per start handle, at a fixed size of
		// 100 by 100 instead of the size the constructor received. With three start handles it
		// makes end handles 0, 1 and 2.
		if (EndHandles == null)
		{
			EndHandles = new dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd<RefreshTarget>(this, true, GetPropertyContext());
			for (int index = 0; index < StartHandles.Count; index++)
			{
				new RefreshTarget(EndHandles, GetCommand(), this, index, 100.0, 100.0, System.Array.Empty<Dialogs.ICalcerHost>());
			}
		}
		// Only InnerRatio is tested. When it is absent, all three ratios are reset together, so a
		// MiddleRatio or OuterRatio that was present is overwritten too.
		if (!HasItem(InnerRatio))
		{
			SetCalcerLiteral(InnerRatio, false, 0.35);
			SetCalcerLiteral(MiddleRatio, false, 0.7);
			SetCalcerLiteral(OuterRatio, false, 0.35);
		}
		if (!HasItem(StartStyle))
		{
			SetCalcerLiteral(StartStyle, false, System.Linq.Enumerable.FirstOrDefault<NamedItem3>(GetCommand().CalcerSource));
		}
		if (!HasItem(EndStyle))
		{
			SetCalcerLiteral(EndStyle, false, System.Linq.Enumerable.FirstOrDefault<NamedItem3>(GetCommand().CalcerSource));
		}
		if (!HasItem(Label))
		{
			SetCalcerLiteral(Label, false, System.Linq.Enumerable.FirstOrDefault<PersistentBase>(GetCommand().ChartItemSource));
		}
		base.ApplyDefaults();
	}

	/// <summary>
	/// Makes a displaced copy in which every node moves by (offsetX, offsetY). For example, a node
	/// at (10, 5) with offsets (2, -1) becomes an entry at (12, 4), keeping its cached head and
	/// level.
	/// </summary>
	internal override SceneObject Calculate(double offsetX, double offsetY, BuildingElement target)
	{
		ConstraintKind copy;
		int startIndex, endIndex;
		// Entries are built in Nodes order, so the copy's nodes keep the same sequence.
		WeightedEntry[] entries = System.Linq.Enumerable.ToArray<WeightedEntry>(System.Linq.Enumerable.Cast<WeightedEntry>(System.Linq.Enumerable.Select<PlacementCalcer, WeightedEntry>(Nodes, (PlacementCalcer node) =>
		{
			return new WeightedEntry(node.GetX() + offsetX, node.GetY() + offsetY, node.GetCachedHead(), node.GetCachedLevel());
		})));
		// Each site is created on the first call and reused by later calls through its static
		// field.
		if (ConstructCallSites.ConvertSite == null)
		{
			ConstructCallSites.ConvertSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, ConstraintKind>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(ConstraintKind), typeof(ConstraintKind)));
		}
		System.Func<System.Runtime.CompilerServices.CallSite, object, ConstraintKind> convertTarget = ConstructCallSites.ConvertSite.Target;
		System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, ConstraintKind>> convertSite = ConstructCallSites.ConvertSite;
		if (ConstructCallSites.InvokeCreateSite == null)
		{
			// The member is invoked on target with seven arguments: the three link values, the
			// entry's Kind, the constant 120.0, the closed flag and the new entries. Its name and
			// overload are resolved at runtime, so a missing member or an argument mismatch throws
			// when this call runs.
			ConstructCallSites.InvokeCreateSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, BuildingElement, object, object, object, ProfileSourceKind, double, object, WeightedEntry[], object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, StringDecoder.GetString(994616415), null, typeof(ConstraintKind), new Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo[] { Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType | Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.Constant, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType, null) }));
		}
		System.Func<System.Runtime.CompilerServices.CallSite, BuildingElement, object, object, object, ProfileSourceKind, double, object, WeightedEntry[], object> invokeTarget = ConstructCallSites.InvokeCreateSite.Target;
		System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, BuildingElement, object, object, object, ProfileSourceKind, double, object, WeightedEntry[], object>> invokeSite = ConstructCallSites.InvokeCreateSite;
		BuildingElement element = target;
		// These three values are passed as object, so their runtime types take part in binding the
		// member.
		object parentLink = GetValue(ITagged.ParentLinkProperty);
		object secondLink = GetValue(ITagged.ChildLinkProperty);
		object thirdLink = GetValue(ITagged.RecordProperty);
		if (ConstructCallSites.ExplicitConvertSite == null)
		{
			// The entry value is explicitly converted to ProfileSourceType and its Kind is read
			// statically. A value that cannot be converted throws at runtime.
			ConstructCallSites.ExplicitConvertSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, ProfileSourceType>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.ConvertExplicit, typeof(ProfileSourceType), typeof(ConstraintKind)));
		}
		// The member's result is converted to ConstraintKind. A null result gives null here, and a
		// result of an unconvertible type throws.
		copy = convertTarget(convertSite, invokeTarget(invokeSite, element, parentLink, secondLink, thirdLink, ConstructCallSites.ExplicitConvertSite.Target(ConstructCallSites.ExplicitConvertSite, GetValue(ITagged.EntryProperty)).Kind, 120.0, GetValue(IsClosed), entries));
		// A null copy ends the call before any values or handle data are applied.
		if (copy == null)
		{
			return null;
		}
		// MergeFrom copies from this marker into its argument, so the new copy takes this marker's
		// base state and its seven own values, not the other way round.
		if (copy != null && this != copy)
		{
			MergeFrom(copy);
		}
		// The handle sets are copied into lists so they can be indexed. The loop bound comes from
		// this marker's own count, so the copy must carry at least as many handles as this marker
		// or the index fails. Handles are paired by position, and each handle of the copy takes the
		// size of this marker's handle.
		System.Collections.Generic.List<StartHandle> ownStartHandles = new System.Collections.Generic.List<StartHandle>(StartHandles);
		System.Collections.Generic.List<StartHandle> copyStartHandles = new System.Collections.Generic.List<StartHandle>(copy.StartHandles);
		for (startIndex = 0; startIndex < StartHandles.Count; startIndex++)
		{
			copyStartHandles[startIndex].CopySizeFrom(ownStartHandles[startIndex]);
		}
		System.Collections.Generic.List<RefreshTarget> ownEndHandles = new System.Collections.Generic.List<RefreshTarget>(EndHandles);
		System.Collections.Generic.List<RefreshTarget> copyEndHandles = new System.Collections.Generic.List<RefreshTarget>(copy.EndHandles);
		// End handles use CopyFrom, while start handles above use CopySizeFrom, so an end handle
		// takes whatever CopyFrom carries over rather than only its size.
		for (endIndex = 0; endIndex < EndHandles.Count; endIndex++)
		{
			copyEndHandles[endIndex].CopyFrom(ownEndHandles[endIndex]);
		}
		return copy;
	}

	/// <summary>
	/// Follows the same steps as Calculate, except that each node's position goes through
	/// AnnotationToolCommand.OffsetPoint with the given point and distance. The sites come from
	/// TransformCallSites.
	/// </summary>
	internal override SceneObject CalculateAt(devDept.Geometry.Point2D point, double distance, BuildingElement target)
	{
		ConstraintKind copy;
		int startIndex, endIndex;
		// The first Select pairs each node with its new point, so the second Select can still read
		// that node's cached head and level.
		WeightedEntry[] entries = System.Linq.Enumerable.ToArray<WeightedEntry>(System.Linq.Enumerable.Cast<WeightedEntry>(System.Linq.Enumerable.Select<System.ValueTuple<PlacementCalcer, devDept.Geometry.Point2D>, WeightedEntry>(System.Linq.Enumerable.Select<PlacementCalcer, System.ValueTuple<PlacementCalcer, devDept.Geometry.Point2D>>(Nodes, (PlacementCalcer node) =>
		{
			return new System.ValueTuple<PlacementCalcer, devDept.Geometry.Point2D>(node, AnnotationToolCommand.OffsetPoint(node.GetX(), node.GetY(), point, distance));
		}), (System.ValueTuple<PlacementCalcer, devDept.Geometry.Point2D> pair) =>
		{
			return new WeightedEntry(pair.Item2.X, pair.Item2.Y, pair.Item1.GetCachedHead(), pair.Item1.GetCachedLevel());
		})));
		// Created on the first call and shared with no other method.
		if (TransformCallSites.ConvertSite == null)
		{
			TransformCallSites.ConvertSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, ConstraintKind>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(ConstraintKind), typeof(ConstraintKind)));
		}
		System.Func<System.Runtime.CompilerServices.CallSite, object, ConstraintKind> convertTarget = TransformCallSites.ConvertSite.Target;
		System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, ConstraintKind>> convertSite = TransformCallSites.ConvertSite;
		if (TransformCallSites.InvokeTransformSite == null)
		{
			// Bound at runtime by the name given here, against target, with the same argument
			// layout as in Calculate.
			TransformCallSites.InvokeTransformSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, BuildingElement, object, object, object, ProfileSourceKind, double, object, WeightedEntry[], object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, StringDecoder.GetString(994616400), null, typeof(ConstraintKind), new Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo[] { Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType | Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.Constant, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType, null) }));
		}
		System.Func<System.Runtime.CompilerServices.CallSite, BuildingElement, object, object, object, ProfileSourceKind, double, object, WeightedEntry[], object> invokeTarget = TransformCallSites.InvokeTransformSite.Target;
		System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, BuildingElement, object, object, object, ProfileSourceKind, double, object, WeightedEntry[], object>> invokeSite = TransformCallSites.InvokeTransformSite;
		BuildingElement element = target;
		object parentLink = GetValue(ITagged.ParentLinkProperty);
		object secondLink = GetValue(ITagged.ChildLinkProperty);
		object thirdLink = GetValue(ITagged.RecordProperty);
		if (TransformCallSites.ExplicitConvertSite == null)
		{
			TransformCallSites.ExplicitConvertSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, ProfileSourceType>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.ConvertExplicit, typeof(ProfileSourceType), typeof(ConstraintKind)));
		}
		// The copy is null if the member returns null. In that case MergeFrom and the handle loops
		// below do not run.
		copy = convertTarget(convertSite, invokeTarget(invokeSite, element, parentLink, secondLink, thirdLink, TransformCallSites.ExplicitConvertSite.Target(TransformCallSites.ExplicitConvertSite, GetValue(ITagged.EntryProperty)).Kind, 120.0, GetValue(IsClosed), entries));
		if (copy == null)
		{
			return null;
		}
		if (copy != null && this != copy)
		{
			// Pushes this marker's base state and its seven values into the copy, as in Calculate.
			MergeFrom(copy);
		}
		System.Collections.Generic.List<StartHandle> ownStartHandles = new System.Collections.Generic.List<StartHandle>(StartHandles);
		System.Collections.Generic.List<StartHandle> copyStartHandles = new System.Collections.Generic.List<StartHandle>(copy.StartHandles);
		// The loop bound is this marker's start-handle count. A copy with fewer handles throws
		// ArgumentOutOfRangeException at the list index.
		for (startIndex = 0; startIndex < StartHandles.Count; startIndex++)
		{
			copyStartHandles[startIndex].CopySizeFrom(ownStartHandles[startIndex]);
		}
		System.Collections.Generic.List<RefreshTarget> ownEndHandles = new System.Collections.Generic.List<RefreshTarget>(EndHandles);
		System.Collections.Generic.List<RefreshTarget> copyEndHandles = new System.Collections.Generic.List<RefreshTarget>(copy.EndHandles);
		// Pairs end handles by position with CopyFrom, as in Calculate.
		for (endIndex = 0; endIndex < EndHandles.Count; endIndex++)
		{
			copyEndHandles[endIndex].CopyFrom(ownEndHandles[endIndex]);
		}
		return copy;
	}

	/// <summary>
	/// Follows the same steps as Calculate, with each node's position replaced by
	/// AnnotationToolCommand.ProjectOntoSegment against the segment. One extra step follows: the
	/// copy's closed flag is set to the opposite of this marker's.
	/// </summary>
	internal override SceneObject CalculateOnSegment(devDept.Geometry.Segment2D segment, BuildingElement target)
	{
		ConstraintKind copy;
		int startIndex, endIndex;
		WeightedEntry[] entries = System.Linq.Enumerable.ToArray<WeightedEntry>(System.Linq.Enumerable.Cast<WeightedEntry>(System.Linq.Enumerable.Select<System.ValueTuple<PlacementCalcer, devDept.Geometry.Point2D>, WeightedEntry>(System.Linq.Enumerable.Select<PlacementCalcer, System.ValueTuple<PlacementCalcer, devDept.Geometry.Point2D>>(Nodes, (PlacementCalcer node) =>
		{
			// The projected point is paired with its node, so the node's cached head and level
			// carry over to the entry.
			return new System.ValueTuple<PlacementCalcer, devDept.Geometry.Point2D>(node, AnnotationToolCommand.ProjectOntoSegment(node.GetX(), node.GetY(), segment));
		}), (System.ValueTuple<PlacementCalcer, devDept.Geometry.Point2D> pair) =>
		{
			return new WeightedEntry(pair.Item2.X, pair.Item2.Y, pair.Item1.GetCachedHead(), pair.Item1.GetCachedLevel());
		})));
		if (ProjectionCallSites.ConvertSite == null)
		{
			ProjectionCallSites.ConvertSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, ConstraintKind>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(ConstraintKind), typeof(ConstraintKind)));
		}
		System.Func<System.Runtime.CompilerServices.CallSite, object, ConstraintKind> convertTarget = ProjectionCallSites.ConvertSite.Target;
		System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, ConstraintKind>> convertSite = ProjectionCallSites.ConvertSite;
		if (ProjectionCallSites.InvokeProjectSite == null)
		{
			ProjectionCallSites.InvokeProjectSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, BuildingElement, object, object, object, ProfileSourceKind, double, object, WeightedEntry[], object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, StringDecoder.GetString(994616421), null, typeof(ConstraintKind), new Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo[] { Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType | Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.Constant, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null), Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType, null) }));
		}
		System.Func<System.Runtime.CompilerServices.CallSite, BuildingElement, object, object, object, ProfileSourceKind, double, object, WeightedEntry[], object> invokeTarget = ProjectionCallSites.InvokeProjectSite.Target;
		System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, BuildingElement, object, object, object, ProfileSourceKind, double, object, WeightedEntry[], object>> invokeSite = ProjectionCallSites.InvokeProjectSite;
		BuildingElement element = target;
		object parentLink = GetValue(ITagged.ParentLinkProperty);
		object secondLink = GetValue(ITagged.ChildLinkProperty);
		object thirdLink = GetValue(ITagged.RecordProperty);
		if (ProjectionCallSites.ExplicitConvertSite == null)
		{
			ProjectionCallSites.ExplicitConvertSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, ProfileSourceType>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.ConvertExplicit, typeof(ProfileSourceType), typeof(ConstraintKind)));
		}
		// Bound at runtime against target with the same argument layout as the other two methods,
		// but through the ProjectionCallSites sites.
		copy = convertTarget(convertSite, invokeTarget(invokeSite, element, parentLink, secondLink, thirdLink, ProjectionCallSites.ExplicitConvertSite.Target(ProjectionCallSites.ExplicitConvertSite, GetValue(ITagged.EntryProperty)).Kind, 120.0, GetValue(IsClosed), entries));
		if (copy == null)
		{
			return null;
		}
		if (copy != null && this != copy)
		{
			// MergeFrom copies IsClosed into the copy as well, so the inversion below must come
			// after it or it would be overwritten.
			MergeFrom(copy);
		}
		System.Collections.Generic.List<StartHandle> ownStartHandles = new System.Collections.Generic.List<StartHandle>(StartHandles);
		System.Collections.Generic.List<StartHandle> copyStartHandles = new System.Collections.Generic.List<StartHandle>(copy.StartHandles);
		for (startIndex = 0; startIndex < StartHandles.Count; startIndex++)
		{
			copyStartHandles[startIndex].CopySizeFrom(ownStartHandles[startIndex]);
		}
		System.Collections.Generic.List<RefreshTarget> ownEndHandles = new System.Collections.Generic.List<RefreshTarget>(EndHandles);
		System.Collections.Generic.List<RefreshTarget> copyEndHandles = new System.Collections.Generic.List<RefreshTarget>(copy.EndHandles);
		for (endIndex = 0; endIndex < EndHandles.Count; endIndex++)
		{
			copyEndHandles[endIndex].CopyFrom(ownEndHandles[endIndex]);
		}
		if (ProjectionCallSites.BoolConvertSite == null)
		{
			// Reads IsClosed back as a bool through a runtime conversion. A null or non-bool
			// stored value throws here.
			ProjectionCallSites.BoolConvertSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, bool>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(bool), typeof(ConstraintKind)));
		}
		bool wasClosed = ProjectionCallSites.BoolConvertSite.Target(ProjectionCallSites.BoolConvertSite, GetValue(IsClosed));
		// For example, if this marker is closed (true), the copy ends with IsClosed false. This
		// marker itself is not changed.
		copy.SetCalcerLiteral(IsClosed, false, !wasClosed);
		return copy;
	}

	/// <summary>
	/// A null source gets nothing, not even the base merge. Any other source gets the base merge,
	/// but only a ConstraintKind also receives the seven values. Nodes and handle sets are not
	/// touched, which is why the Calculate methods copy handle data themselves.
	/// </summary>
	internal override void MergeFrom(SceneObject source)
	{
		if (source == null)
		{
			return;
		}
		base.MergeFrom(source);
		if (!(source is ConstraintKind))
		{
			return;
		}
		CopyValueTo(IsClosed, source);
		CopyValueTo(StartStyle, source);
		CopyValueTo(EndStyle, source);
		CopyValueTo(Label, source);
		CopyValueTo(InnerRatio, source);
		CopyValueTo(MiddleRatio, source);
		CopyValueTo(OuterRatio, source);
	}

	/// <summary>
	/// Base items are added first. This marker's nine items follow in a fixed sequence: closed
	/// flag, both handle sets, both styles, label, then the three ratios.
	/// </summary>
	protected override void CollectState(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> state)
	{
		base.CollectState(state);
		AddPropertyItem(CreateClosedProperty());
		AddPropertyItem(CreateStartHandlesProperty());
		AddPropertyItem(CreateEndHandlesProperty());
		AddPropertyItem(CreateStartStyleProperty());
		AddPropertyItem(CreateEndStyleProperty());
		AddPropertyItem(CreateLabelProperty());
		AddPropertyItem(CreateInnerRatioProperty());
		AddPropertyItem(CreateMiddleRatioProperty());
		AddPropertyItem(CreateOuterRatioProperty());
	}

	/// <summary>
	/// Wraps the StartHandles set in a list-view item. The same decoded string fills both of the
	/// descriptor's second and third fields.
	/// </summary>
	public SortedObservableList<StartHandle> CreateStartHandlesProperty()
	{
		return SortedObservableList<StartHandle>.GetOrCreate(new CalcerDescriptor(new ResourceKey(0b1, StringDecoder.GetString(994616446)), StringDecoder.GetString(994768641), StringDecoder.GetString(994768641), StringDecoder.GetString(994615719), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), StartHandles, true, CaseTextSource, false, false, ViewMode.List, null, null, null, null, false);
	}

	/// <summary>
	/// Mirrors the start-handle item for EndHandles, with its own resource string.
	/// </summary>
	public SortedObservableList<RefreshTarget> CreateEndHandlesProperty()
	{
		return SortedObservableList<RefreshTarget>.GetOrCreate(new CalcerDescriptor(new ResourceKey(0b1, StringDecoder.GetString(994616339)), StringDecoder.GetString(994616516), StringDecoder.GetString(994616516), StringDecoder.GetString(994615719), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), EndHandles, true, CaseTextSource, false, false, ViewMode.List, null, null, null, null, false);
	}

	/// <summary>
	/// The IsClosed key is passed both as the item key and as the value key.
	/// </summary>
	internal AlignmentProperty CreateClosedProperty()
	{
		return AlignmentProperty.GetOrCreate(IsClosed, IsClosed, this, false, true, ColumnMode.Wide, false, true, true, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Small, null, false, null, false, System.Windows.HorizontalAlignment.Left);
	}

	/// <summary>
	/// Choices come from the command's columns by code, with rows from a RowQueryBuilder over the
	/// same command. The end-style item below uses identical settings apart from its key.
	/// </summary>
	internal CalcItem<NamedItem3> CreateStartStyleProperty()
	{
		return CalcItem<NamedItem3>.GetOrCreate(false, StartStyle, StartStyle, this, false, true, GetCommand().ResultColumnsByCode(), ColumnMode.Wide, false, true, true, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Small, null, false, new AnnotationToolCommand.RowQueryBuilder(GetCommand()));
	}

	internal CalcItem<NamedItem3> CreateEndStyleProperty()
	{
		return CalcItem<NamedItem3>.GetOrCreate(false, EndStyle, EndStyle, this, false, true, GetCommand().ResultColumnsByCode(), ColumnMode.Wide, false, true, true, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Small, null, false, new AnnotationToolCommand.RowQueryBuilder(GetCommand()));
	}

	/// <summary>
	/// Unlike the other items, the key is a pair of Label and typeof(ArcEntity). Choices come from
	/// CreateSecondCaseTable, with no row query builder.
	/// </summary>
	internal CalcItem<BeamLoad> CreateLabelProperty()
	{
		return CalcItem<BeamLoad>.GetOrCreate(false, new System.ValueTuple<CalcerKey, System.Type>(Label, typeof(ArcEntity)), Label, this, false, true, GetCommand().CreateSecondCaseTable(), ColumnMode.Wide, false, true, true, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Small, null, false, null);
	}

	/// <summary>
	/// The three ratio items differ only in their key.
	/// </summary>
	internal DoublePropertyItem CreateInnerRatioProperty()
	{
		return DoublePropertyItem.GetOrCreate(InnerRatio, InnerRatio, this, false, true, ColumnMode.Wide, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Small, null, false, null);
	}

	internal DoublePropertyItem CreateMiddleRatioProperty()
	{
		return DoublePropertyItem.GetOrCreate(MiddleRatio, MiddleRatio, this, false, true, ColumnMode.Wide, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Small, null, false, null);
	}

	internal DoublePropertyItem CreateOuterRatioProperty()
	{
		return DoublePropertyItem.GetOrCreate(OuterRatio, OuterRatio, this, false, true, ColumnMode.Wide, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Small, null, false, null);
	}

	/// <summary>
	/// Returns true only when other is a ConstraintKind with the same node count and each node
	/// matches the node at the same position by IsSameGeometry. Order counts: nodes A, B against B,
	/// A fail unless A and B match each other. Two markers with no nodes would match.
	/// </summary>
	internal override bool MatchesOther(SceneObject other)
	{
		ConstraintKind kind = other as ConstraintKind;
		if (kind != null)
		{
			// Checking the count first keeps the loop below from indexing past the end of
			// kind.Nodes.
			if (Nodes.Count != kind.Nodes.Count)
			{
				return false;
			}
			bool allMatch = true;
			for (int count = Nodes.Count, index = 0; index < count; index++)
			{
				if (!Nodes[index].IsSameGeometry(kind.Nodes[index]))
				{
					allMatch = false;
					// The first mismatch stops the scan, and the method falls through to false.
					break;
				}
			}
			if (allMatch)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Writes validation results into options. Fewer than two nodes, or two distinct nodes with the
	/// same geometry, adds one error message, sets the error flag and stops. A valid marker leaves
	/// options unchanged.
	/// </summary>
	internal override void ApplyContext(BuildOptions options)
	{
		// This check runs before the duplicate scan, so a marker with one node reports only this
		// error.
		if (System.Linq.Enumerable.Count<PlacementCalcer>(Nodes) < 2)
		{
			options.GetErrors().Add(StringDecoder.GetString(994616559));
			options.SetHasErrors(true);
			return;
		}
		foreach (PlacementCalcer node in Nodes)
		{
			// For each node, looks for another node that is not Equals to it but has the same
			// geometry. The check is quadratic: four nodes mean up to sixteen pairings. With nodes
			// A, B, C where C matches A, the first pass, for A, already finds C.
			if (System.Linq.Enumerable.Any(System.Linq.Enumerable.Where(Nodes, (PlacementCalcer other) => !other.Equals(node) && other.IsSameGeometry(node))))
			{
				options.GetErrors().Add(StringDecoder.GetString(994616462));
				options.SetHasErrors(true);
				// Returns after the first duplicate, so only one such error is added however many
				// duplicates exist.
				return;
			}
		}
	}
}
