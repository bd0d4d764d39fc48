/*
 * ScoreCalculator is a command descriptor with ten static typed value nodes that act as keys for
 * its settings. The constructor can seed each node with a literal default. ApplyOverrides later
 * adds one property item per node, and each item comes from a matching Create method that calls
 * DoublePropertyItem.GetOrCreate with the same flags, context and text source. C# initializes the
 * static node fields before any instance constructor runs, so the constructor and the item
 * builders can always use them.
 */
using Dialogs;
using static StringDecoder;

[global::System.Serializable]
internal sealed class ScoreCalculator : CommandDescriptor
{
	internal ScoreCalculator(
		CalcerDatabase database,
		AnnotationToolCommand command,
		string name,
		ColumnDefinitions columns,
		bool setDefaults,
		params ICalcerHost[] hosts)
		: base(database, command, name, columns, hosts)
	{
		new CalcerReference(FindCalcer(CommandDescriptor.ResultKey, false), CommandDescriptor.ResultKey);
		// When setDefaults is false, no literal is written here, and the nodes are left as the
		// base constructor set them.
		if (setDefaults)
		{
			SetCalcerLiteral(PrimaryScale, false, 1d);
			SetCalcerLiteral(PrimaryOffset, false, 0d);
			SetCalcerLiteral(SecondaryScale, false, 1d);
			SetCalcerLiteral(SecondaryOffset, false, 0d);
			SetCalcerLiteral(TertiaryScale, false, 1d);
			// The defaults keep Threshold (40) between LowerBound (25) and UpperBound (100).
			// Change them together to keep that ordering.
			SetCalcerLiteral(LowerBound, false, 25d);
			SetCalcerLiteral(UpperBound, false, 100d);
			SetCalcerLiteral(Threshold, false, 40d);
			SetCalcerLiteral(Multiplier, false, 1d);
			// The value is passed as a double (5000d) even though the MaxIterations node is tagged
			// AnnotationToolCommand.Integer.
			SetCalcerLiteral(MaxIterations, false, 5000d);
		}
	}
	/// <summary>
	/// Every node uses ResourceKey group 12 and this type as its owner. The last argument sets the
	/// command kind: Standard2 for the first seven nodes, Standard for Threshold, Literal for
	/// Multiplier and Integer for MaxIterations.
	/// </summary>
	internal static readonly TypedValueNode PrimaryScale =
		new(typeof(ScoreCalculator), new(new ResourceKey(12, GetString(994694131)), GetString(994694052), string.Empty, GetString(994800715)), AnnotationToolCommand.Standard2);
	internal static readonly TypedValueNode PrimaryOffset =
		new(typeof(ScoreCalculator), new(new ResourceKey(12, GetString(994693703)), GetString(994693752), string.Empty, GetString(994693636)), AnnotationToolCommand.Standard2);
	internal static readonly TypedValueNode SecondaryScale =
		new(typeof(ScoreCalculator), new(new ResourceKey(12, GetString(994693654)), GetString(994693835), string.Empty, GetString(994693636)), AnnotationToolCommand.Standard2);
	internal static readonly TypedValueNode SecondaryOffset =
		new(typeof(ScoreCalculator), new(new ResourceKey(12, GetString(994693863)), GetString(994693784), string.Empty, GetString(994693796)), AnnotationToolCommand.Standard2);
	internal static readonly TypedValueNode TertiaryScale =
		new(typeof(ScoreCalculator), new(new ResourceKey(12, GetString(994693814)), GetString(994694507), string.Empty, GetString(994693796)), AnnotationToolCommand.Standard2);
	/// <summary>
	/// Unlike the scale and offset nodes, which pass string.Empty as the third string, LowerBound
	/// and the nodes after it repeat their second string in that position.
	/// </summary>
	internal static readonly TypedValueNode LowerBound =
		new(typeof(ScoreCalculator), new(new ResourceKey(12, GetString(994694407)), GetString(994692279), GetString(994692279), GetString(994692931)), AnnotationToolCommand.Standard2);
	internal static readonly TypedValueNode UpperBound =
		new(typeof(ScoreCalculator), new(new ResourceKey(12, GetString(994694456)), GetString(994692870), GetString(994692870), GetString(994692931)), AnnotationToolCommand.Standard2);
	internal static readonly TypedValueNode Threshold =
		new(typeof(ScoreCalculator), new(new ResourceKey(12, GetString(994694637)), GetString(994694534), GetString(994694534), GetString(994692931)), AnnotationToolCommand.Standard);
	internal static readonly TypedValueNode Multiplier =
		new(typeof(ScoreCalculator), new(new ResourceKey(12, GetString(994694572)), GetString(994692831), GetString(994692831), GetString(994692931)), AnnotationToolCommand.Literal);
	internal static readonly TypedValueNode MaxIterations =
		new(typeof(ScoreCalculator), new(new ResourceKey(12, GetString(994694209)), GetString(994694266), GetString(994694266), GetString(994692931)), AnnotationToolCommand.Integer);
	/// <summary>
	/// Base overrides are applied first. The AddItem calls then add the items in the same order as
	/// the static node fields, so reordering these lines changes only the order of the items.
	/// </summary>
	protected override void ApplyOverrides(global::System.Collections.Generic.Dictionary<object, PropertyState> states)
	{
		base.ApplyOverrides(states);
		AddItem(CreatePrimaryScaleItem());
		AddItem(CreatePrimaryOffsetItem());
		AddItem(CreateSecondaryScaleItem());
		AddItem(CreateSecondaryOffsetItem());
		AddItem(CreateTertiaryScaleItem());
		AddItem(CreateLowerBoundItem());
		AddItem(CreateUpperBoundItem());
		AddItem(CreateThresholdItem());
		AddItem(CreateMultiplierItem());
		AddItem(CreateMaxIterationsItem());
	}

	/// <summary>
	/// The node is passed as both key arguments, with this descriptor as owner and spin buttons.
	/// Edit one method alone to change one item, because all ten calls share the same flag
	/// sequence.
	/// </summary>
	internal DoublePropertyItem CreatePrimaryScaleItem()
	{
		return DoublePropertyItem.GetOrCreate(
			PrimaryScale, PrimaryScale,
			this, false, true, ColumnMode.Fill, true, true, false, false, true,
			GetContext(),
			CaseTextSource, ButtonStyle.Spin, null, false, null);
	}
	internal DoublePropertyItem CreatePrimaryOffsetItem()
	{
		return DoublePropertyItem.GetOrCreate(
			PrimaryOffset, PrimaryOffset,
			this, false, true, ColumnMode.Fill, true, true, false, false, true,
			GetContext(),
			CaseTextSource, ButtonStyle.Spin, null, false, null);
	}
	internal DoublePropertyItem CreateSecondaryScaleItem()
	{
		return DoublePropertyItem.GetOrCreate(
			SecondaryScale, SecondaryScale,
			this, false, true, ColumnMode.Fill, true, true, false, false, true,
			GetContext(),
			CaseTextSource, ButtonStyle.Spin, null, false, null);
	}
	internal DoublePropertyItem CreateSecondaryOffsetItem()
	{
		return DoublePropertyItem.GetOrCreate(
			SecondaryOffset, SecondaryOffset,
			this, false, true, ColumnMode.Fill, true, true, false, false, true,
			GetContext(),
			CaseTextSource, ButtonStyle.Spin, null, false, null);
	}
	internal DoublePropertyItem CreateTertiaryScaleItem()
	{
		return DoublePropertyItem.GetOrCreate(
			TertiaryScale, TertiaryScale,
			this, false, true, ColumnMode.Fill, true, true, false, false, true,
			GetContext(),
			CaseTextSource, ButtonStyle.Spin, null, false, null);
	}
	internal DoublePropertyItem CreateLowerBoundItem()
	{
		return DoublePropertyItem.GetOrCreate(
			LowerBound, LowerBound,
			this, false, true, ColumnMode.Fill, true, true, false, false, true,
			GetContext(),
			CaseTextSource, ButtonStyle.Spin, null, false, null);
	}
	internal DoublePropertyItem CreateUpperBoundItem()
	{
		return DoublePropertyItem.GetOrCreate(
			UpperBound, UpperBound,
			this, false, true, ColumnMode.Fill, true, true, false, false, true,
			GetContext(),
			CaseTextSource, ButtonStyle.Spin, null, false, null);
	}
	internal DoublePropertyItem CreateThresholdItem()
	{
		return DoublePropertyItem.GetOrCreate(
			Threshold, Threshold,
			this, false, true, ColumnMode.Fill, true, true, false, false, true,
			GetContext(),
			CaseTextSource, ButtonStyle.Spin, null, false, null);
	}
	internal DoublePropertyItem CreateMultiplierItem()
	{
		return DoublePropertyItem.GetOrCreate(
			Multiplier, Multiplier,
			this, false, true, ColumnMode.Fill, true, true, false, false, true,
			GetContext(),
			CaseTextSource, ButtonStyle.Spin, null, false, null);
	}
	/// <summary>
	/// MaxIterations is built through the same DoublePropertyItem path as the other nodes, even
	/// though its node is tagged AnnotationToolCommand.Integer.
	/// </summary>
	internal DoublePropertyItem CreateMaxIterationsItem()
	{
		return DoublePropertyItem.GetOrCreate(
			MaxIterations, MaxIterations,
			this, false, true, ColumnMode.Fill, true, true, false, false, true,
			GetContext(),
			CaseTextSource, ButtonStyle.Spin, null, false, null);
	}
}
