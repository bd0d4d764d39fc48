/*
 * Defines an abstract, serializable calculated object tied to a building element and that
 * element's command. The constructor seeds default property values, creates a secondary key set
 * that points back to this object, attaches a condition rule and a display-text binder, and then
 * registers the object in the command's source table. The children list always starts with the
 * command's third entity, and AppendChild restores that entry if it is missing. CollectState
 * builds property rows according to three constructor flags. MergeFrom copies this object's values
 * or bindings onto another instance, and subclasses supply matching and the three Calculate
 * variants.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using devDept.Geometry;

[System.Serializable]
internal abstract partial class SceneObject : CalcerBase
{
	/// <summary>
	/// Created in the constructor once this object's own literals are set; it stores this object
	/// under ObjectKey and is returned by GetContext.
	/// </summary>
	private CalcerKeys2 keys;

	/// <summary>
	/// Element passed to the constructor; its command becomes the base command and supplies the
	/// entities and factories used below.
	/// </summary>
	private BuildingElement element;

	/// <summary>
	/// Set from p. When true, ShowOptions starts false and CollectState adds its column; when
	/// false, ShowOptions starts true.
	/// </summary>
	private bool hasValueColumn;

	private bool hasSecondaryColumn;

	/// <summary>
	/// Set from s. When true, CollectState leaves out the count, editable and dirty rows, and the
	/// column builders receive false in the position that takes !compactMode.
	/// </summary>
	protected bool compactMode;

	[NonSerialized]
	internal string DisplayName = string.Empty;

	[NonSerialized]
	internal Dictionary<string, ReportExportBase> ReportExporters = new Dictionary<string, ReportExportBase>();

	/// <summary>
	/// Each key below belongs to SceneObject and declares the value type stored under it:
	/// NamedItem4 for primary, FinalState for secondary, IList for children, ItemCalcer for parent
	/// and count, and bool for visible, editable and dirty.
	/// </summary>
	internal static readonly CalcerKey PrimaryKeyProperty = new CalcerKey(typeof(SceneObject), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994669725)), StringDecoder.GetString(994797601), string.Empty, StringDecoder.GetString(994669750), default((bool, byte, byte, byte, byte)?)), typeof(NamedItem4), null, false, false);

	internal static readonly CalcerKey SecondaryKeyProperty = new CalcerKey(typeof(SceneObject), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994670401)), StringDecoder.GetString(994670458), string.Empty, StringDecoder.GetString(994669750), default((bool, byte, byte, byte, byte)?)), typeof(FinalState), null, false, false);

	internal static readonly CalcerKey ChildrenProperty = new CalcerKey(typeof(SceneObject), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994670347)), StringDecoder.GetString(994786436), string.Empty, StringDecoder.GetString(994669750), default((bool, byte, byte, byte, byte)?)), typeof(IList), null, true, true);

	internal static readonly CalcerKey ParentProperty = new CalcerKey(typeof(SceneObject), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994670396)), StringDecoder.GetString(994670545), string.Empty, StringDecoder.GetString(994669750), default((bool, byte, byte, byte, byte)?)), typeof(ItemCalcer), null, false, false);

	internal static readonly CalcerKey VisibleProperty = new CalcerKey(typeof(SceneObject), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994670561)), StringDecoder.GetString(994670490), StringDecoder.GetString(994670502), StringDecoder.GetString(994669750), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);

	internal static readonly CalcerKey CountProperty = new CalcerKey(typeof(SceneObject), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994670159)), StringDecoder.GetString(994735499), string.Empty, StringDecoder.GetString(994670176), default((bool, byte, byte, byte, byte)?)), typeof(ItemCalcer), null, false, false);

	internal static readonly CalcerKey IsEditableProperty = new CalcerKey(typeof(SceneObject), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994670089)), StringDecoder.GetString(994670114), StringDecoder.GetString(994670278), StringDecoder.GetString(994670176), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);

	internal static readonly CalcerKey IsDirtyProperty = new CalcerKey(typeof(SceneObject), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994670089)), StringDecoder.GetString(994670215), StringDecoder.GetString(994670251), StringDecoder.GetString(994670176), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);

	/// <summary>
	/// The caller's hosts are combined with the command's GetKey04 host through Union, which drops
	/// duplicates, so passing that host explicitly does not add it twice.
	/// </summary>
	internal SceneObject(CalcerNode b, bool e, BuildingElement i, CalcerContext m, bool p = true, bool r = true, bool s = false, params Dialogs.ICalcerHost[] x)
		: base(b, i.GetCommand(), x.Union(new Dialogs.ICalcerHost[] { i.GetCommand().GetKey04() }).ToArray())
	{
		compactMode = s;
		element = i;
		hasValueColumn = p;
		hasSecondaryColumn = r;
		SetCalcerLiteral(AnnotationToolCommand.KeyNode3, true, i);
		// Example: p = true stores false under ShowOptions, and p = false stores true, so the
		// stored value is always the inverse of p.
		if (p)
		{
			SetCalcerLiteral(CalcerBase.ShowOptions, false, true);
		}
		else
		{
			SetCalcerLiteral(CalcerBase.ShowOptions, true, true);
		}
		// Visible starts false and both keys start null; MergeFrom later skips null keys, so a
		// target keeps its own key values until these are set.
		SetCalcerLiteral(VisibleProperty, false, false);
		SetCalcerLiteral(PrimaryKeyProperty, false, null);
		SetCalcerLiteral(SecondaryKeyProperty, false, null);
		keys = new CalcerKeys2(this, GetPropertyContext());
		keys.SetCalcerLiteral(AnnotationToolCommand.ObjectKey, true, this);
		// Children start as a one-element array holding the third entity; AppendChild relies on
		// this entry to decide whether to add it.
		SetCalcerLiteral(ChildrenProperty, false, new MaterialGroup[] { GetCommand().GetThirdEntity() });
		// Only the constructors' side effects are used here; this class keeps no reference to
		// either object.
		_ = new ConditionRule(CreateCalcerSlot(AnnotationToolCommand.ConditionKey, false), AnnotationToolCommand.ConditionKey, this);
		_ = new TextBinder(CreateCalcerSlot(CalcerBase.DisplayTextKey, false), CalcerBase.DisplayTextKey, this);
		// Registration comes last, so the table receives an object whose literals, key set and
		// binders are already in place.
		GetCommand().GetSourceTable().DoAddValue(this);
	}

	internal CalcerKeys2 GetContext()
	{
		return keys;
	}

	internal BuildingElement GetSourceInfo()
	{
		return element;
	}

	/// <summary>
	/// The base step runs first, then the children list is checked for the command's third entity.
	/// </summary>
	internal override void AppendChild(BuildOptions b)
	{
		base.AppendChild(b);
		List<MaterialGroup> list;
		IList children = GetValue(ChildrenProperty);
		// Nothing happens when the third entity is already a child, so repeated calls add no
		// duplicate and skip Invalidate.
		if (!children.Contains(GetCommand().GetThirdEntity()))
		{
			// The stored value is an array, so the items are copied into a list, extended, and
			// written back as a new array instead of being changed in place.
			list = new List<MaterialGroup>();
			foreach (MaterialGroup item in children)
			{
				list.Add(item);
			}
			list.Add(GetCommand().GetThirdEntity());
			SetCalcerLiteral(ChildrenProperty, false, list.ToArray());
			Invalidate();
		}
	}

	/// <summary>
	/// Base objects have no features; subclasses may return property bags for the given host.
	/// </summary>
	internal virtual IEnumerable<PropertyBag> GetFeatures(Dialogs.ICalcerHost b)
	{
		return Array.Empty<PropertyBag>();
	}

	/// <summary>
	/// In compact UI mode nothing is added beyond the base items. Otherwise rows are added in this
	/// order: value, secondary, count, editable, dirty, children, each subject to its flag.
	/// </summary>
	protected override void CollectState(Dictionary<object, Dialogs.IPropertyItem> b)
	{
		base.CollectState(b);
		if (!App.Views.UIChanger.IsCompact())
		{
			if (hasValueColumn)
			{
				AddPropertyItem(BuildValueColumn());
			}
			if (hasSecondaryColumn)
			{
				AddPropertyItem(BuildSecondaryColumn());
			}
			if (!compactMode)
			{
				AddPropertyItem(CreateCountLink());
				AddPropertyItem(BuildEditableColumn());
				AddPropertyItem(BuildDirtyColumn());
			}
			AddPropertyItem(CreateChildrenLink());
		}
	}

	/// <summary>
	/// A plain object counts as its own only child, so callers that iterate children still get one
	/// item.
	/// </summary>
	internal virtual IEnumerable<SceneObject> GetChildren()
	{
		return new SceneObject[1] { this };
	}

	internal abstract bool MatchesOther(SceneObject b);

	internal abstract void ApplyContext(BuildOptions b);

	/// <summary>
	/// The three Calculate methods return an object computed from a coordinate pair, from a point
	/// and distance, or from a segment, each for the given element.
	/// </summary>
	internal abstract SceneObject Calculate(double x, double y, BuildingElement b);

	internal abstract SceneObject CalculateAt(Point2D point, double distance, BuildingElement b);

	internal abstract SceneObject CalculateOnSegment(Segment2D segment, BuildingElement b);

	/// <summary>
	/// For each property, a bound reference (FilterContext) is written to the target so the binding
	/// carries over; otherwise the literal value is copied. A null b does nothing.
	/// </summary>
	internal virtual void MergeFrom(SceneObject b)
	{
		if (b != null)
		{
			// The flag checked is the target's, not this object's, so ShowOptions is copied only
			// when b shows a value column.
			if (b.hasValueColumn)
			{
				FilterContext filterContext = GetCalcerRef(CalcerBase.ShowOptions);
				if (filterContext != null)
				{
					filterContext.WriteTo(b, CalcerBase.ShowOptions);
				}
				else
				{
					// The cast relies on ShowOptions holding a bool, which the constructor always
					// sets.
					bool value = (bool)GetValue(CalcerBase.ShowOptions);
					b.SetCalcerLiteral(CalcerBase.ShowOptions, false, value);
				}
			}
			FilterContext filterContext2 = GetCalcerRef(PrimaryKeyProperty);
			if (filterContext2 != null)
			{
				filterContext2.WriteTo(b, PrimaryKeyProperty);
			}
			else
			{
				object obj = GetValue(PrimaryKeyProperty);
				// Null literals are not copied, so the target keeps its existing value.
				if (obj != null)
				{
					b.SetCalcerLiteral(PrimaryKeyProperty, false, obj);
				}
			}
			FilterContext filterContext3 = GetCalcerRef(SecondaryKeyProperty);
			if (filterContext3 != null)
			{
				filterContext3.WriteTo(b, SecondaryKeyProperty);
			}
			else
			{
				object obj2 = GetValue(SecondaryKeyProperty);
				if (obj2 != null)
				{
					b.SetCalcerLiteral(SecondaryKeyProperty, false, obj2);
				}
			}
			FilterContext filterContext4 = GetCalcerRef(ParentProperty);
			if (filterContext4 != null)
			{
				filterContext4.WriteTo(b, ParentProperty);
			}
			else
			{
				object obj3 = GetValue(ParentProperty);
				if (obj3 != null)
				{
					b.SetCalcerLiteral(ParentProperty, false, obj3);
				}
			}
			// Children are always copied as a new array, even when empty, replacing the target's
			// list.
			IList children = GetValue(ChildrenProperty);
			List<MaterialGroup> obj4 = new List<MaterialGroup>();
			foreach (MaterialGroup item in children)
			{
				obj4.Add(item);
			}
			b.SetCalcerLiteral(ChildrenProperty, false, obj4.ToArray());
		}
	}

	/// <summary>
	/// The four column builders differ only in the key they display.
	/// </summary>
	internal AlignmentProperty BuildValueColumn()
	{
		return AlignmentProperty.GetOrCreate(CalcerBase.ShowOptions, CalcerBase.ShowOptions, this, false, true, ColumnMode.Name, false, true, !compactMode, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Standard, null, false, null, false, HorizontalAlignment.Left);
	}

	internal AlignmentProperty BuildSecondaryColumn()
	{
		return AlignmentProperty.GetOrCreate(VisibleProperty, VisibleProperty, this, false, true, ColumnMode.Name, false, true, !compactMode, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Standard, null, false, null, false, HorizontalAlignment.Left);
	}

	internal AlignmentProperty BuildEditableColumn()
	{
		return AlignmentProperty.GetOrCreate(IsEditableProperty, IsEditableProperty, this, false, true, ColumnMode.Name, false, true, !compactMode, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Standard, null, false, null, false, HorizontalAlignment.Left);
	}

	internal AlignmentProperty BuildDirtyColumn()
	{
		return AlignmentProperty.GetOrCreate(IsDirtyProperty, IsDirtyProperty, this, false, true, ColumnMode.Name, false, true, !compactMode, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Standard, null, false, null, false, HorizontalAlignment.Left);
	}

	internal CalcItem<ItemCalcer> CreateParentLink()
	{
		return CalcItem<ItemCalcer>.GetOrCreate(false, ParentProperty, ParentProperty, this, false, true, GetCommand().GetParentOptions(), ColumnMode.Name, false, true, false, false, true, GetPropertyContext(), CaseTextSource, true, StringDecoder.GetString(994670952), ButtonStyle.Standard, null, false, null);
	}

	internal CalcItem<ItemCalcer> CreateCountLink()
	{
		return CalcItem<ItemCalcer>.GetOrCreate(false, CountProperty, CountProperty, this, false, true, GetCommand().SlabWithRebar(), ColumnMode.Name, false, true, false, false, true, GetPropertyContext(), CaseTextSource, true, StringDecoder.GetString(994670952), ButtonStyle.Standard, null, false, null);
	}

	/// <summary>
	/// Shows the key set's ItemCountKey in automatic name-column mode; CollectState does not add
	/// this row.
	/// </summary>
	internal AlignmentProperty BuildSummaryColumn()
	{
		return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.AutomaticInNameColumn, false, false, false, false, false, GetPropertyContext(), CaseTextSource, ButtonStyle.Standard, null, false, null, false, HorizontalAlignment.Left);
	}

	internal CalcItem<NamedItem4> CreatePrimaryKeyLink()
	{
		return CalcItem<NamedItem4>.GetOrCreate(false, PrimaryKeyProperty, PrimaryKeyProperty, this, false, true, GetCommand().CreateFirstEntityFactory(), ColumnMode.Name, true, true, false, false, true, GetPropertyContext(), CaseTextSource, true, StringDecoder.GetString(994670879), ButtonStyle.Standard, null, false, null);
	}

	internal CalcItem<FinalState> CreateSecondaryKeyLink()
	{
		return CalcItem<FinalState>.GetOrCreate(false, SecondaryKeyProperty, SecondaryKeyProperty, this, false, true, GetCommand().CreateSecondEntityFactory(), ColumnMode.Name, true, true, false, false, true, GetPropertyContext(), CaseTextSource, true, StringDecoder.GetString(994670879), ButtonStyle.Standard, null, false, null);
	}

	/// <summary>
	/// Children use the third-entity factory, the same entity that the constructor and AppendChild
	/// keep in the list.
	/// </summary>
	internal CalcItem<MaterialGroup> CreateChildrenLink()
	{
		return CalcItem<MaterialGroup>.GetOrCreate(true, ChildrenProperty, ChildrenProperty, this, false, true, GetCommand().CreateThirdEntityFactory(), ColumnMode.Name, false, false, false, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Standard, null, false, null);
	}

	/// <summary>
	/// Returns this object's own flag, which is separate from the UI-wide compact check in
	/// CollectState.
	/// </summary>
	internal bool IsCompact()
	{
		return compactMode;
	}
}
