/*
 * Defines a transient converted value that holds four stress figures and a density, and shows each
 * as an editable double row. The main constructor picks the type code and unit system from one
 * flag. It then seeds the label, density and stress literals, and ties the tertiary property to a
 * fixed numeric cell plus whatever the Density key holds. CollectDependencies adds one row per
 * literal after the base rows. Duplicate copies an instance into the same parent under a fresh
 * unique name.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed partial class Dimension : ConvertedValue
{
	/// <summary>
	/// The alternate flag switches the type code and the unit system together, so this constructor
	/// never pairs an Alternate type code with a Default unit system; the four sizes go to the base
	/// unchanged.
	/// </summary>
	internal Dimension(CalcerNode parent, AnnotationToolCommand command, string name, double sizeA, double sizeB, double sizeC, double sizeD, double x, double y, double z, double rotation, bool alternate) : base(parent, command, name, (alternate ? new CalcerTypeCode(CalcerTypeCodeValue.Alternate) : new CalcerTypeCode(CalcerTypeCodeValue.Default)), (alternate ? new CalcerUnitSystem(CalcerUnitSystemValue.Alternate) : new CalcerUnitSystem(CalcerUnitSystemValue.Default)), true, true, sizeA, sizeB, sizeC, sizeD)
	{
		base.SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(995075960));
		// Seeds Density as a literal so the key read by the ValueBase below has a value; with a
		// Density of 0.002 the tertiary total becomes 0.00785 + 0.002 = 0.00985.
		base.SetCalcerLiteral(Dimension.Density, false, 0.0);
		IValueSource densityCell = new NumericCell(this, null, 0.00785);
		IValueSource densityValue = new ValueBase(this, null, string.Empty, new CalcerKey[]
		{
			Dimension.Density
		});
		// The tertiary property takes two sources: the fixed default cell and a value read through
		// the Density key. Keep both in this order when editing.
		// Summed, as DeckFilledSection sums its sources on the same kind of slot (SumAggregator):
		// with the Density literal at its default 0 the weight is the steel default of the cell.
		new SumAggregator(base.GetItem(OperatorKind.TertiaryProperty, false), OperatorKind.TertiaryProperty, new IValueSource[]
		{
			densityCell,
			densityValue
		});
		// The parameters x, y, z and rotation are stored as the four stress literals in that
		// order: x becomes YieldStress, y UltimateStress, z ExpectedYieldStress and rotation
		// ExpectedUltimateStress.
		base.SetCalcerLiteral(Dimension.YieldStress, false, x);
		base.SetCalcerLiteral(Dimension.UltimateStress, false, y);
		base.SetCalcerLiteral(Dimension.ExpectedYieldStress, false, z);
		base.SetCalcerLiteral(Dimension.ExpectedUltimateStress, false, rotation);
	}

	/// <summary>
	/// Used by Duplicate: all state comes from source through the base, and none of the literal or
	/// aggregator setup of the other constructor runs.
	/// </summary>
	internal Dimension(CalcerNode parent, AnnotationToolCommand command, string name, CalcerBase source) : base(parent, command, name, source)
	{
	}

	internal static readonly TypedValueNode YieldStress = new TypedValueNode(typeof(Dimension), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995075871)), StringDecoder.GetString(995075888), string.Empty, StringDecoder.GetString(995076043)), AnnotationToolCommand.Basic, null, null);

	internal static readonly TypedValueNode UltimateStress = new TypedValueNode(typeof(Dimension), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995076094)), StringDecoder.GetString(995075987), string.Empty, StringDecoder.GetString(995076043)), AnnotationToolCommand.Basic, null, null);

	internal static readonly TypedValueNode ExpectedYieldStress = new TypedValueNode(typeof(Dimension), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995076010)), StringDecoder.GetString(995075679), string.Empty, StringDecoder.GetString(995076043)), AnnotationToolCommand.Basic, null, null);

	internal static readonly TypedValueNode ExpectedUltimateStress = new TypedValueNode(typeof(Dimension), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995075665)), StringDecoder.GetString(995075594), string.Empty, StringDecoder.GetString(995076043)), AnnotationToolCommand.Basic, null, null);

	/// <summary>
	/// Unlike the position and rotation nodes, Density is declared against OperatorKind and is
	/// in the unit GramPerCubicMeter, as in DeckSolidSection.
	/// </summary>
	internal static readonly TypedValueNode Density = new TypedValueNode(typeof(OperatorKind), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995075612)), StringDecoder.GetString(995075633), StringDecoder.GetString(995075803), StringDecoder.GetString(995074737)), AnnotationToolCommand.GramPerCubicMeter, null, null);

	internal override bool IsTransient()
	{
		// Every instance reports true, whatever its values.
		return true;
	}

	internal override void Duplicate()
	{
		// The new name is this name plus a fixed suffix, made unique against the parent cast to
		// ItemCollection<ConvertedValue>; a parent of another type makes that cast throw
		// InvalidCastException.
		new Dimension(GetParent(), GetCommand(), AnnotationToolCommand.GetUniqueName((ItemCollection<ConvertedValue>)GetParent(), base.GetName() + StringDecoder.GetString(994823885), 1, false, false, string.Empty), this);
	}

	protected override void CollectDependencies(Dictionary<object, DependencyInfo> b)
	{
		// The base runs first, so its items come before these five; b itself is passed only to the
		// base.
		base.CollectDependencies(b);
		base.AddItem(this.CreateDensityItem());
		base.AddItem(this.CreatePositionXItem());
		base.AddItem(this.CreatePositionYItem());
		base.AddItem(this.CreatePositionZItem());
		base.AddItem(this.CreateRotationItem());
	}

	internal DoublePropertyItem CreatePositionXItem()
	{
		// This row edits YieldStress; the Y, Z and rotation methods below likewise edit
		// UltimateStress, ExpectedYieldStress and ExpectedUltimateStress.
		return DoublePropertyItem.GetOrCreate(Dimension.YieldStress, Dimension.YieldStress, this, false, true, ColumnMode.Fill, false, true, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Standard, null, false, null);
	}

	internal DoublePropertyItem CreatePositionYItem()
	{
		return DoublePropertyItem.GetOrCreate(Dimension.UltimateStress, Dimension.UltimateStress, this, false, true, ColumnMode.Fill, false, true, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Standard, null, false, null);
	}

	internal DoublePropertyItem CreatePositionZItem()
	{
		return DoublePropertyItem.GetOrCreate(Dimension.ExpectedYieldStress, Dimension.ExpectedYieldStress, this, false, true, ColumnMode.Fill, false, true, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Standard, null, false, null);
	}

	internal DoublePropertyItem CreateRotationItem()
	{
		return DoublePropertyItem.GetOrCreate(Dimension.ExpectedUltimateStress, Dimension.ExpectedUltimateStress, this, false, true, ColumnMode.Fill, false, true, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Standard, null, false, null);
	}

	internal override DoublePropertyItem CreateTertiaryElement()
	{
		// Differs from the stress rows in its fourth argument (true here, false there) and its
		// eleventh (false here, true there), and edits the TertiaryProperty slot that the
		// constructor's aggregator feeds.
		return DoublePropertyItem.GetOrCreate(OperatorKind.TertiaryProperty, OperatorKind.TertiaryProperty, this, true, true, ColumnMode.Fill, false, true, false, false, false, this.GetContext(), CaseTextSource, ButtonStyle.Standard, null, false, null);
	}

	internal DoublePropertyItem CreateDensityItem()
	{
		// Like the tertiary row, and unlike the four stress rows, this row passes false as its
		// eleventh argument.
		return DoublePropertyItem.GetOrCreate(Dimension.Density, Dimension.Density, this, false, true, ColumnMode.Fill, false, true, false, false, false, this.GetContext(), CaseTextSource, ButtonStyle.Standard, null, false, null);
	}
}
