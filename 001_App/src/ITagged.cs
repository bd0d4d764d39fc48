/*
 * Defines an abstract scene object that, when built from a building element, seeds six calcer
 * settings: a label, parent and child links, an entry source, an empty results list and a record
 * value. The static CalcerKey fields identify these settings. MergeFrom copies the UseRaw, record,
 * entry and results settings across to another instance. CollectState registers six property items
 * through the Build methods. Dynamic call sites used by MergeFrom are created on first use and
 * kept in the nested CallSites class, so all instances share them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

[Serializable]
internal abstract class ITagged : SceneObject
{
	/// <summary>
	/// The base receives b's owned elements and a one-element host array taken from b's command.
	/// The settings are then stored as literals with the false flag, so m, p, s and r are kept as
	/// given values.
	/// </summary>
	internal ITagged(BuildingElement b, bool e, CalcerContext i, RequestHandlerBase m, RequestHandlerBase p, AxisKind3 r, ProfileSourceKind s, bool x = false)
		: base(b.GetOwnedElements(), e, b, i, true, false, x, new Dialogs.ICalcerHost[1]
		{
			b.GetCommand().GetTaggedHost()
		})
	{
		SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994615606));
		SetCalcerLiteral(ITagged.ParentLinkProperty, false, m);

		SetCalcerLiteral(ITagged.ChildLinkProperty, false, p);

		// The raw ProfileSourceKind is wrapped in a ProfileSourceType because EntryProperty is
		// declared with that value type.
		SetCalcerLiteral(ITagged.EntryProperty, false, new ProfileSourceType(s));

		// An empty array, not null, is stored, so MergeFrom's loop over RawDesignResults has
		// something to enumerate on a fresh instance.
		SetCalcerLiteral(EntityRelation.RawDesignResults, false, new ChildRef[0]);

		SetCalcerLiteral(ITagged.RecordProperty, false, r);
	}

	/// <summary>
	/// Each key is owned by ITagged and declares the value type its setting holds. The parent and
	/// child links hold RequestHandlerBase, the entry holds ProfileSourceType and the record holds
	/// AxisKind3.
	/// </summary>
	internal static readonly CalcerKey ParentLinkProperty = new CalcerKey(typeof(ITagged), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994615761)), StringDecoder.GetString(994767894), StringDecoder.GetString(994615690), StringDecoder.GetString(994615719), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(RequestHandlerBase), null, false, false);

	internal static readonly CalcerKey ChildLinkProperty = new CalcerKey(typeof(ITagged), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994615374)), StringDecoder.GetString(994766837), StringDecoder.GetString(994630962), StringDecoder.GetString(994615719), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(RequestHandlerBase), null, false, false);

	internal static readonly CalcerKey EntryProperty = new CalcerKey(typeof(ITagged), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994615395)), StringDecoder.GetString(994768778), StringDecoder.GetString(994768457), StringDecoder.GetString(994615719), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(ProfileSourceType), null, false, false);

	internal static readonly CalcerKey RecordProperty = new CalcerKey(typeof(ITagged), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994615316)), StringDecoder.GetString(994763993), StringDecoder.GetString(994739800), StringDecoder.GetString(994644596), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(AxisKind3), null, false, false);

	public override string ToString()
	{
		// Subtracting int.MinValue shifts the serial number so that int.MinValue prints as 0. For
		// example, int.MinValue + 5 prints as 5.
		return StringDecoder.GetString(994615497) + (SerialNumber - int.MinValue).ToString() + StringDecoder.GetString(994836406);
	}

	/// <summary>
	/// Copies settings onto b. For the parent source, record and entry settings, an attached calcer
	/// is written to b when present. Otherwise a non-null literal is passed through a dynamically
	/// bound call.
	/// </summary>
	internal override void MergeFrom(SceneObject b)
	{
		// A null target skips the base merge as well. A non-ITagged target gets only the base
		// merge.
		if (b == null)
			return;
		base.MergeFrom(b);
		if (!(b as ITagged != null))
			return;
		// An attached calcer takes priority. The stored literal is consulted only when no calcer
		// reference exists for the key.
		FilterContext parentFilter = GetCalcerRef(EntityRelation.UseRaw);
		if (parentFilter != null)
			parentFilter.WriteTo(b, EntityRelation.UseRaw);
		else
		{
			object parentValue = GetValue(EntityRelation.UseRaw);
			// The null test is bound at runtime through dynamic, so any equality operator defined
			// on the value's actual type is used.
			if ((dynamic)parentValue != null)
			{
				// The site is built once and reused by every later call. The last argument is
				// bound by its runtime type, so the member overload is chosen from the value's
				// actual type.
				if (CallSites.ParentValueSite == null)
				{
					CallSites.ParentValueSite = CallSite<Action<CallSite, ITagged, CalcerKey, bool, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.InvokeSimpleName | CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(994615511), null, typeof(ITagged), new CSharpArgumentInfo[4]
					{
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
					}));
				}
				CallSites.ParentValueSite.Target(CallSites.ParentValueSite, this, EntityRelation.UseRaw, false, parentValue);
			}
		}
		{
			// Same calcer-or-literal rule as above, applied to the record setting.
			FilterContext recordFilter = GetCalcerRef(RecordProperty);
			if (recordFilter != null)
				recordFilter.WriteTo(b, RecordProperty);
			else
			{
				object recordValue = GetValue(RecordProperty);
				if ((dynamic)recordValue != null)
				{
					if (CallSites.RecordValueSite == null)
					{
						CallSites.RecordValueSite = CallSite<Action<CallSite, ITagged, CalcerKey, bool, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.InvokeSimpleName | CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(994615528), null, typeof(ITagged), new CSharpArgumentInfo[4]
						{
							CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
							CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
							CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
							CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
						}));
					}
					CallSites.RecordValueSite.Target(CallSites.RecordValueSite, this, RecordProperty, false, recordValue);
				}
			}
		}
		// Same calcer-or-literal rule, applied to the entry setting.
		FilterContext entryFilter = GetCalcerRef(EntryProperty);
		if (entryFilter != null)
			entryFilter.WriteTo(b, EntryProperty);
		else
		{
			object entryValue = GetValue(EntryProperty);
			if ((dynamic)entryValue != null)
			{
				if (CallSites.EntryValueSite == null)
				{
					CallSites.EntryValueSite = CallSite<Action<CallSite, ITagged, CalcerKey, bool, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.InvokeSimpleName | CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(994615549), null, typeof(ITagged), new CSharpArgumentInfo[4]
					{
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
					}));
				}
				CallSites.EntryValueSite.Target(CallSites.EntryValueSite, this, EntryProperty, false, entryValue);
			}
		}
		// RawDesignResults is copied whether or not it is bound to a calcer. Each element is cast
		// to ChildItem2 in the loop, so an element of another type throws InvalidCastException. A
		// null value throws when enumerated.
		IList items = (dynamic)GetValue(EntityRelation.RawDesignResults);
		List<ChildItem2> list = new List<ChildItem2>();
		foreach (ChildItem2 item in items)
		{
			list.Add(item);
		}
		// b gets a new array of its own, but it holds the same item references as this object's
		// list.
		b.SetCalcerLiteral(EntityRelation.RawDesignResults, false, list.ToArray());
	}

	protected override void CollectState(Dictionary<object, Dialogs.IPropertyItem> b)
	{
		base.CollectState(b);
		// The six items are added in this fixed sequence after the base items. The dictionary b is
		// passed only to the base call.
		AddPropertyItem(BuildParentCalcer());
		AddPropertyItem(BuildChildCalcer());
		AddPropertyItem(BuildRecordCalcer());
		AddPropertyItem(BuildListCalcer());
		AddPropertyItem(BuildSourceCalcer());
		AddPropertyItem(BuildEntryCalcer());
	}

	internal CalcItem<RequestHandlerBase> BuildParentCalcer()
	{
		// The identity key pairs the property with typeof(IFlaggedElement), while the other
		// builders pass the CalcerKey itself. The choices come from the command's table source.
		return CalcItem<RequestHandlerBase>.GetOrCreate(false, new ValueTuple<CalcerKey, Type>(ParentLinkProperty, typeof(IFlaggedElement)), ParentLinkProperty, this, false, true, GetCommand().GetTableSource(), ColumnMode.ajmh, false, true, true, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.ajqb, null, false, null);
	}

	internal CalcItem<RequestHandlerBase> BuildChildCalcer()
	{
		return CalcItem<RequestHandlerBase>.GetOrCreate(false, new ValueTuple<CalcerKey, Type>(ChildLinkProperty, typeof(IFlaggedElement)), ChildLinkProperty, this, false, true, GetCommand().GetTableSource(), ColumnMode.ajmh, false, true, true, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.ajqb, null, false, null);
	}

	internal CalcItem<DynamicResult24> BuildSourceCalcer()
	{
		// This builder edits the UseRaw setting that MergeFrom copies first, with the command's
		// hinge parameters as its choices.
		return CalcItem<DynamicResult24>.GetOrCreate(false, EntityRelation.UseRaw, EntityRelation.UseRaw, this, false, true, GetCommand().GetHingeParameters(), ColumnMode.ajmh, false, true, true, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.ajqb, null, false, null);
	}

	internal CalcItem<ProfileSourceType> BuildEntryCalcer()
	{
		// The choices are every ProfileSourceType returned by GetAll.
		return CalcItem<ProfileSourceType>.GetOrCreate(false, EntryProperty, EntryProperty, this, false, true, ProfileSourceType.GetAll(), ColumnMode.ajmh, false, true, true, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.ajqb, null, false, null);
	}

	internal CalcItem<ChildItem2> BuildListCalcer()
	{
		// Unlike the other builders, the first argument is true and three of the following flags
		// are false. The choices are the materialized contents of the command's list tool.
		return CalcItem<ChildItem2>.GetOrCreate(true, EntityRelation.RawDesignResults, EntityRelation.RawDesignResults, this, false, true, GetCommand().GetListTool().Materialize(), ColumnMode.ajmh, false, false, false, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.ajqb, null, false, null);
	}

	internal CalcItem<AxisKind3> BuildRecordCalcer()
	{
		// Unlike the other builders, the flag before the string argument is true and a different
		// string is passed. The choices come from the command's Struct_Br_Sections.
		return CalcItem<AxisKind3>.GetOrCreate(false, RecordProperty, RecordProperty, this, false, true, GetCommand().Struct_Br_Sections(), ColumnMode.ajmh, false, true, true, false, true, GetPropertyContext(), CaseTextSource, true, StringDecoder.GetString(994656357), ButtonStyle.ajqb, null, false, null);
	}

	/// <summary>
	/// There is one lazily created site per setting that MergeFrom copies through a dynamic call.
	/// The sites start null and are assigned on first use.
	/// </summary>
	private static class CallSites
	{
		public static CallSite<Action<CallSite, ITagged, CalcerKey, bool, object>> ParentValueSite;
		public static CallSite<Action<CallSite, ITagged, CalcerKey, bool, object>> RecordValueSite;
		public static CallSite<Action<CallSite, ITagged, CalcerKey, bool, object>> EntryValueSite;
	}
}
