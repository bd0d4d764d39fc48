/*
 * Sets up a calculator that holds a fixed set of keyed values and exposes each one as an input
 * item. The keyed values are a page size, an item slot, a sort order, two catalog items, an
 * enabled flag, several numeric rates and counts, and a choice. Static descriptors define the
 * keys. The constructor writes a default literal for every key, and ResetDefaults restores two
 * groups of defaults when each group's marker key is absent. RegisterItems lets the base class
 * register first, then adds the input items produced by the Build methods. The numeric defaults
 * appear both in the constructor and in ResetDefaults, so a change to one should be mirrored in
 * the other.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Dialogs;

[System.Serializable]
internal sealed class ItemRateCalcer : CalcerBase {
	/// <summary>
	/// Passes owner and command to the base, then writes one literal per key, with false as the
	/// second argument on every call. keyText becomes the value of the shared item-count key, and
	/// it is the only default supplied by the caller.
	/// </summary>
	internal ItemRateCalcer(CalcerOwner owner, AnnotationToolCommand command, string keyText) : base(owner, command) {
		SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, keyText);
		SetCalcerLiteral(PrimaryKey, false, new PageSize(PageSizeKind.A3));
		SetCalcerLiteral(SecondaryKey, false, new ItemSlot(
			ItemCategory.Frame));
		SetCalcerLiteral(SortKey, false, new SortOrder(SortDirection.Ascending));
		// Picks the catalog entry whose id is 22. First throws InvalidOperationException when no
		// entry matches, so construction fails rather than storing nothing. The catalog is
		// enumerated again for SecondItem, so both keys start on the same item.
		SetCalcerLiteral(FirstItem, false, ((IEnumerable<Item>)ItemCatalog.GetAll()).Where(
			(item) => item.GetId() == 22).First());
		SetCalcerLiteral(SecondItem, false, ((IEnumerable<Item>)ItemCatalog.GetAll()).Where(
			(item) => item.GetId() == 22).First());
		SetCalcerLiteral(IsEnabled, false, false);
		SetCalcerLiteral(ZeroAmount, false, 0d);
		SetCalcerLiteral(ZeroRate, false, 0d);
		SetCalcerLiteral(UnitRate, false, 1d);
		// Same literal as in ResetDefaults; keep the two equal so that a reset yields the value a
		// new instance starts with.
		SetCalcerLiteral(BaseRate, false, 2777.777777777778);
		SetCalcerLiteral(FirstCount, false, 2);
		SetCalcerLiteral(SecondCount, false, 2);
		SetCalcerLiteral(DefaultChoice, false, new ChoiceValue(ChoiceKind.Third));
	}


		#region Properties
		#region Numbered Property Infos
		/// <summary>
		/// Each CalcerProperty pairs this type with a descriptor and the CLR type of the value it
		/// holds. The descriptor is built from a resource key of kind 11 and decoded strings. All
		/// of these entries pass the same trailing null, false and false arguments.
		/// </summary>
		internal static readonly CalcerProperty PrimaryKey = new CalcerProperty(
			typeof(ItemRateCalcer), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995032138)), StringDecoder.GetString(995032191), StringDecoder.GetString(995032108), StringDecoder.GetString(995032103), null),
			typeof(PageSize), null, false, false);

		internal static readonly CalcerProperty SecondaryKey = new CalcerProperty(
			typeof(ItemRateCalcer), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995032262)), StringDecoder.GetString(994596673), StringDecoder.GetString(994596017), StringDecoder.GetString(995032103), null),
			typeof(ItemSlot), null, false, false);

		internal static readonly CalcerProperty SortKey = new CalcerProperty(
			typeof(ItemRateCalcer), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995032315)), StringDecoder.GetString(995032236), StringDecoder.GetString(995032905), StringDecoder.GetString(995032103), null),
			typeof(SortOrder), null, false, false);

		internal static readonly CalcerProperty FirstItem = new CalcerProperty(
			typeof(ItemRateCalcer), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995032896)), StringDecoder.GetString(995032949), StringDecoder.GetString(994812682), StringDecoder.GetString(995032872), null),
			typeof(Item), null, false, false);

		internal static readonly CalcerProperty SecondItem = new CalcerProperty(
			typeof(ItemRateCalcer), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995033035)), StringDecoder.GetString(995033084), StringDecoder.GetString(994812838), StringDecoder.GetString(995032872), null),
			typeof(Item), null, false, false);

		internal static readonly CalcerProperty IsEnabled = new CalcerProperty(
			typeof(ItemRateCalcer), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995032979)), StringDecoder.GetString(995032644), StringDecoder.GetString(995032701), StringDecoder.GetString(995032582), null),
			typeof(bool), null, false, false);

		/// <summary>
		/// TypedValueNode entries use resource key kind 12 and carry an AnnotationToolCommand
		/// instead of a value type. ZeroAmount uses Literal, BaseRate uses Rate, UnitRate uses
		/// Unit, and both counts use Standard.
		/// </summary>
		internal static readonly TypedValueNode ZeroAmount = new TypedValueNode(
			typeof(ItemRateCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995032615)), StringDecoder.GetString(994595634), StringDecoder.GetString(994595607), StringDecoder.GetString(995032582), null),
			AnnotationToolCommand.Literal, null, null);

		public static readonly TypedValueNode BaseRate = new TypedValueNode(
			typeof(ItemRateCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995032792)), StringDecoder.GetString(995032717), StringDecoder.GetString(995032750), StringDecoder.GetString(994736243), null),
			AnnotationToolCommand.Rate, null, null);

		public static readonly TypedValueNode UnitRate = new TypedValueNode(
			typeof(ItemRateCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995032753)), StringDecoder.GetString(995017066), StringDecoder.GetString(995016983), StringDecoder.GetString(994736243), null),
			AnnotationToolCommand.Unit, null, null);

		/// <summary>
		/// ResetDefaults tests for this key before restoring UnitRate, BaseRate and DefaultChoice
		/// along with it.
		/// </summary>
		public static readonly CalcerProperty ZeroRate = new CalcerProperty(
			typeof(ItemRateCalcer), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995017006)), StringDecoder.GetString(995017155), StringDecoder.GetString(995017208), StringDecoder.GetString(994736243), null),
			typeof(StateHolder), null, false, false);

		internal static readonly CalcerProperty DefaultChoice = new CalcerProperty(
			typeof(ItemRateCalcer), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995017092)), StringDecoder.GetString(995030396), StringDecoder.GetString(994673144), StringDecoder.GetString(995030396), null),
			typeof(ChoiceValue), null, false, false);

		/// <summary>
		/// ResetDefaults tests for FirstCount before restoring both counts, so it acts as the
		/// marker for that pair.
		/// </summary>
		internal static readonly TypedValueNode FirstCount = new TypedValueNode(
			typeof(ItemRateCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995017145)), StringDecoder.GetString(995016786), StringDecoder.GetString(995016735), StringDecoder.GetString(995016746), null),
			AnnotationToolCommand.Standard, null, null);

		internal static readonly TypedValueNode SecondCount = new TypedValueNode(
			typeof(ItemRateCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995016757)), StringDecoder.GetString(995016942), StringDecoder.GetString(995016859), StringDecoder.GetString(995016746), null),
			AnnotationToolCommand.Standard, null, null);
		#endregion
		#endregion

		#region Numbered Property Info Getters
		/// <summary>
		/// Each builder calls the matching GetOrCreate with the same key passed twice and this
		/// instance as owner. Selection items take their option list from the value type's GetAll,
		/// and both item builders offer the whole catalog. Every selection builder passes the same
		/// decoded string and ButtonStyle.Compact.
		/// </summary>
		internal CalcItem<PageSize> BuildPrimaryCalc() => CalcItem<PageSize>.GetOrCreate(false, PrimaryKey, PrimaryKey, this, false, true, PageSize.GetAll(), ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
		internal CalcItem<ItemSlot> BuildSecondaryCalc() => CalcItem<ItemSlot>.GetOrCreate(false, SecondaryKey, SecondaryKey, this, false, true, ItemSlot.GetAll(), ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
		internal CalcItem<SortOrder> BuildSortCalc() => CalcItem<SortOrder>.GetOrCreate(false, SortKey, SortKey, this, false, true, SortOrder.GetAll(), ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
		internal CalcItem<Item> BuildFirstItemsCalc() => CalcItem<Item>.GetOrCreate(false, FirstItem, FirstItem, this, false, true, ItemCatalog.GetAll(), ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
		/// <summary>
		/// Identical to BuildFirstItemsCalc except for the fifth argument, which is true here
		/// instead of false.
		/// </summary>
		internal CalcItem<Item> BuildSecondItemsCalc() => CalcItem<Item>.GetOrCreate(false, SecondItem, SecondItem, this, true, true, ItemCatalog.GetAll(), ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
		/// <summary>
		/// AlignmentProperty builders end with HorizontalAlignment.Left. This one keeps the Stretch
		/// column mode and the Compact button style used by the value editors.
		/// </summary>
		internal AlignmentProperty BuildEnabledLabel() => AlignmentProperty.GetOrCreate(IsEnabled, IsEnabled, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, HorizontalAlignment.Left);
		internal DoublePropertyItem BuildZeroAmountCalc() => DoublePropertyItem.GetOrCreate(ZeroAmount, ZeroAmount, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
		internal DoublePropertyItem BuildBaseRateCalc() => DoublePropertyItem.GetOrCreate(BaseRate, BaseRate, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
		internal DoublePropertyItem BuildUnitRateCalc() => DoublePropertyItem.GetOrCreate(UnitRate, UnitRate, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
		/// <summary>
		/// Differs from BuildEnabledLabel in several arguments. It uses ColumnMode.None and
		/// ButtonStyle.None, passes false for all five flags after the column mode, and passes true
		/// in the slot between the two nulls.
		/// </summary>
		internal AlignmentProperty BuildZeroRateLabel() => AlignmentProperty.GetOrCreate(ZeroRate, ZeroRate, this, false, true, ColumnMode.None, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.None, null, true, null, false, HorizontalAlignment.Left);
		internal CalcItem<ChoiceValue> BuildChoiceCalc() => CalcItem<ChoiceValue>.GetOrCreate(false, DefaultChoice, DefaultChoice, this, false, true, ChoiceValue.GetAll(), ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
		internal DoublePropertyItem BuildFirstCountCalc() => DoublePropertyItem.GetOrCreate(FirstCount, FirstCount, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
		internal DoublePropertyItem BuildSecondCountCalc() => DoublePropertyItem.GetOrCreate(SecondCount, SecondCount, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
		/// <summary>
		/// Binds to CalcerKeys2.ItemCountKey, the key the constructor seeds from keyText. Like the
		/// ZeroRate label it uses ColumnMode.None with five false flags, but it keeps
		/// ButtonStyle.Compact.
		/// </summary>
		internal AlignmentProperty BuildKeyLabel() => AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.None, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, HorizontalAlignment.Left);
		#endregion

		/// <summary>
		/// Restores defaults by group rather than by key. The rate group is rewritten only when
		/// ZeroRate is absent, and the count group only when FirstCount is absent. Example: if
		/// ZeroRate is present but UnitRate is missing, UnitRate stays missing. Keys outside these
		/// groups are left to the base implementation.
		/// </summary>
		internal override void ResetDefaults() {
			if (!HasItem(ZeroRate)) {
				SetCalcerLiteral(ZeroRate, false, 0d);
				SetCalcerLiteral(UnitRate, false, 1d);
				SetCalcerLiteral(BaseRate, false, 2777.777777777778);
				SetCalcerLiteral(DefaultChoice, false, new ChoiceValue(ChoiceKind.Third));
			}
			// Example: with FirstCount present and SecondCount absent, neither count is written.
			if (!HasItem(FirstCount)) {
				SetCalcerLiteral(FirstCount, false, 2);
				SetCalcerLiteral(SecondCount, false, 2);
			}
			// The base call runs after the local writes, so anything the base sets for these same
			// keys is applied last.
			base.ResetDefaults();
		}

		#region Input Stuff
		/// <summary>
		/// Passes items only to the base, which registers its own entries first. The thirteen
		/// entries here are then added through AddItem, one per Build call, in the sequence
		/// written.
		/// </summary>
		protected override void RegisterItems(Dictionary<object, IInputItem> items) {
			base.RegisterItems(items);
			AddItem(BuildChoiceCalc());
			AddItem(BuildEnabledLabel());
			AddItem(BuildZeroAmountCalc());
			AddItem(BuildSortCalc());
			AddItem(BuildPrimaryCalc());
			AddItem(BuildSecondaryCalc());
			AddItem(BuildFirstItemsCalc());
			AddItem(BuildSecondItemsCalc());
			AddItem(BuildBaseRateCalc());
			AddItem(BuildZeroRateLabel());
			AddItem(BuildUnitRateCalc());
			AddItem(BuildFirstCountCalc());
			AddItem(BuildSecondCountCalc());
		}
		#endregion
}
