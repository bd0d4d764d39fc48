/*
 * Builds a calculator whose state holds an item-count text, a list of story items and a numeric
 * count. The constructor seeds all three values, and ApplyDefaults puts the item list back when it
 * is no longer valid. AddDefaultElements builds the editor from three parts: a title element bound
 * to the item-count key, the base class's elements, and an items list taken from the command's
 * element rules. That list is sorted by descending order, using a sort delegate that is created
 * once and then kept in a static field.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System;
[System.Serializable]
internal partial class ItemCalcer : CalcerBase {
	/// <summary>
	/// The host array holds only the command's GetKey06 result. The literals set the items column
	/// to an empty array and the count column to zero, so both have a value before any editing.
	/// </summary>
	internal ItemCalcer(CalcerOwner owner, AnnotationToolCommand command, string itemCount) : base(owner, command, new Dialogs.ICalcerHost[] {command.GetKey06()}) {
		SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, itemCount);
		SetCalcerLiteral(ItemsColumn, false, new StoryInfo[0]);
		SetCalcerLiteral(CountColumn, false, (object) (0d));
	}
	/// <summary>
	/// List-valued column that holds the chosen StoryInfo entries; its type is IList, so either an
	/// array or a list can be stored in it.
	/// </summary>
	internal static readonly ListValueNode ItemsColumn = new ListValueNode(typeof(ItemCalcer), new CalcerDescriptor(new ResourceKey((byte) 11, StringDecoder.GetString(995073282)), StringDecoder.GetString(994804792), StringDecoder.GetString(994804777), StringDecoder.GetString(994670176), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(System.Collections.IList), null, true, true);
	/// <summary>
	/// Numeric column that uses the command's DefaultUnit.
	/// </summary>
	public static readonly TypedValueNode CountColumn = new TypedValueNode(typeof(ItemCalcer), new CalcerDescriptor(new ResourceKey((byte) 12, StringDecoder.GetString(995073335)), StringDecoder.GetString(994811276), StringDecoder.GetString(994666650), StringDecoder.GetString(994670176), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.DefaultUnit, null, null);
	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsRequired() {
		return (true);
	}
	protected override void AddDefaultElements(Dictionary<object, Dialogs.IPropertyItem> elements) {
		base.AddDefaultElements(elements);
		AddElement(CreateTitleElement());
		AddElement(CreateBaseElement());
		AddElement(CreateItemsSource());
	}
	internal override void ApplyDefaults() {
		base.ApplyDefaults();
		// Puts back an empty array when the stored items are not valid, so code that reads this
		// column gets a list.
		if (!IsValid(ItemsColumn)) {
			SetCalcerLiteral(ItemsColumn, false, new StoryInfo[0]);
		}
	}
	internal virtual void ProcessGroup(RegionBuilder2 builder, IGrouping<ItemCalcer, StructuralMember> group, bool refresh) {
	}
	internal AlignmentProperty CreateTitleElement() {
		return (AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left));
	}
	internal CalcItem<StoryInfo> CreateItemsSource() {
		// Sorts in descending order of GetOrder, so rules with orders 1, 3 and 2 are listed as 3,
		// 2, 1. The sort delegate is built on the first call and then reused through
		// SortCache.SortKey.
		return (CalcItem<StoryInfo>.GetOrCreate(true, ItemsColumn, ItemsColumn, this, false, true, System.Linq.Enumerable.OrderByDescending<StoryInfo, int>(GetCommand().ElementRules, ItemCalcer.SortCache.SortKey??(ItemCalcer.SortCache.SortKey = new System.Func<StoryInfo, int>(ItemCalcer.SortCache.Instance.GetSortKey))), ColumnMode.Fill, false, false, false, true, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null));
	}
	internal DoublePropertyItem CreateSummaryElement() {
		return (DoublePropertyItem.GetOrCreate(CountColumn, CountColumn, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null));
	}
	[System.Serializable]
	private sealed class SortCache {
		/// <summary>
		/// Set by the first CreateItemsSource call and shared by every ItemCalcer after that.
		/// </summary>
		public static System.Func<StoryInfo, int> SortKey;
		public static readonly ItemCalcer.SortCache Instance = new ItemCalcer.SortCache();
		public SortCache() {
		}
		internal int GetSortKey(StoryInfo story) {
			return (story.GetOrder());
		}
	}
}
