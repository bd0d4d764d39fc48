/*
 * Builds the property-grid items for a sensitivity measure set and registers them. GetColumns
 * returns the base items followed by this set's own items, and RegisterColumns passes the same
 * items to AddItem after the base registration, both in one fixed sequence. Each Build method
 * pairs one descriptor of the set with an item type suited to its value: a number, a choice from
 * an option list, or an alignment item.
 */
using System;
using System.Collections.Generic;
using System.Windows;

[Serializable]
internal sealed partial class SensitivityMeasureSet : MeasureSetBase
{
	/// <summary>
	/// Items appear in the order they are added, base items first; keep this sequence the same as
	/// the one in RegisterColumns when adding or moving a column.
	/// </summary>
	internal override IEnumerable<Dialogs.IPropertyItem> GetColumns()
	{
		List<Dialogs.IPropertyItem> list = new List<Dialogs.IPropertyItem>();
		list.AddRange(base.GetColumns());
		list.Add(BuildFrequencyColumn());
		list.Add(BuildMeasureRow());
		list.Add(BuildTenorColumn());
		list.Add(BuildMaturityColumn());
		list.Add(BuildShiftColumn());
		list.Add(BuildBucketColumn());
		list.Add(BuildEnabledColumn());
		list.Add(BuildToleranceRow());
		list.Add(BuildOwnerColumn());
		list.Add(BuildRegionColumn());
		list.Add(BuildResultColumn());
		return list;
	}

	protected override void RegisterColumns(Dictionary<object, Dialogs.IPropertyItem> ditDict)
	{
		// Base registration runs first, which matches the base-first order of GetColumns.
		base.RegisterColumns(ditDict);
		AddItem(BuildFrequencyColumn());
		AddItem(BuildMeasureRow());
		AddItem(BuildTenorColumn());
		AddItem(BuildMaturityColumn());
		AddItem(BuildShiftColumn());
		AddItem(BuildBucketColumn());
		AddItem(BuildEnabledColumn());
		AddItem(BuildToleranceRow());
		AddItem(BuildOwnerColumn());
		AddItem(BuildRegionColumn());
		AddItem(BuildResultColumn());
	}

	internal DoublePropertyItem BuildMeasureRow()
	{
		// Passes true where the other editable builders pass GetEditMode() != 0, so this item's
		// setting does not follow the edit mode.
		return DoublePropertyItem.GetOrCreate(ScaleKey, ScaleKey, this, true, true, ColumnMode.Stretch, false, false, false, false, true, GetDisplayGroup(), CaseTexts, ButtonStyle.Flat, null, false, null);
	}

	internal CalcItem<ChoiceValue> BuildTenorColumn()
	{
		return CalcItem<ChoiceValue>.GetOrCreate(false, InfoKey, InfoKey, this, GetEditMode() != 0, true, ChoiceValue.GetOptions(), ColumnMode.Stretch, false, false, false, false, true, GetDisplayGroup(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
	}

	internal CalcItem<ItemSlot> BuildMaturityColumn()
	{
		return CalcItem<ItemSlot>.GetOrCreate(false, MaturityDescriptor, MaturityDescriptor, this, GetEditMode() != 0, true, ItemSlot.GetOptions(), ColumnMode.Stretch, false, false, false, false, true, GetDisplayGroup(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
	}

	internal CalcItem<double> BuildShiftColumn()
	{
		// This is the fixed option list for the shift, and the constructor's default of 0.3 is one
		// of these four values, so the default shows up as a listed choice.
		return CalcItem<double>.GetOrCreate(false, ShiftDescriptor, ShiftDescriptor, this, GetEditMode() != 0, true, new double[4] { 0.2, 0.25, 0.3, 0.35 }, ColumnMode.Stretch, false, false, false, false, true, GetDisplayGroup(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
	}

	internal CalcItem<BucketItem> BuildBucketColumn()
	{
		return CalcItem<BucketItem>.GetOrCreate(false, BucketDescriptor, BucketDescriptor, this, GetEditMode() != 0, true, BucketCatalog.GetOptions(), ColumnMode.Stretch, false, false, false, false, true, GetDisplayGroup(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
	}

	internal AlignmentProperty BuildEnabledColumn()
	{
		return AlignmentProperty.GetOrCreate(EnabledDescriptor, EnabledDescriptor, this, GetEditMode() != 0, true, ColumnMode.Stretch, false, false, false, false, true, GetDisplayGroup(), CaseTexts, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);
	}

	internal DoublePropertyItem BuildToleranceRow()
	{
		return DoublePropertyItem.GetOrCreate(ValueKey, ValueKey, this, GetEditMode() != 0, true, ColumnMode.Stretch, false, false, false, false, true, GetDisplayGroup(), CaseTexts, ButtonStyle.Flat, null, false, null);
	}

	internal CalcItem<Coordinate2> BuildFrequencyColumn()
	{
		// Passes false where the others pass GetEditMode() != 0, so this flag stays off whatever
		// the edit mode is; the frequency value itself is set from the anchor in the constructor.
		return CalcItem<Coordinate2>.GetOrCreate(false, FrequencyDescriptor, FrequencyDescriptor, this, false, true, Coordinate2.GetOptions(), ColumnMode.Stretch, false, false, false, false, true, GetDisplayGroup(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
	}
}
