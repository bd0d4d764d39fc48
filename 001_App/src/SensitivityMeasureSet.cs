/*
 * Sets up a sensitivity measure set: its value descriptors, its default settings, its links, and
 * how those settings are bound in each calculation phase. The constructor fills the frequency from
 * the anchor, creates links for owner, region and scale, and writes the defaults. It then picks a
 * phase from isLinked and isPrimary, applies it, and finally links the result.
 * ApplyCalculationPhase either keeps the six settings as literals or, in linked phases, attaches a
 * WrappedValueResolver to each, with the targets for bucket, enabled and ValueKey chosen by
 * Primary versus Secondary.
 */
using System.Linq;

internal sealed partial class SensitivityMeasureSet
{
	internal SensitivityMeasureSet(CalcerParent owner, AnnotationToolCommand command, string name, AnchorPosition anchor, bool isLinked, bool isPrimary, params Dialogs.ICalcerHost[] hosts)
		: base(owner, command, name, isLinked, isPrimary, hosts)
	{
		// Frequency is written first, and the ApplyCalculationPhase override below never touches
		// it, so it stays the literal built from the anchor in every phase.
		SetCalcerLiteral(FrequencyDescriptor, false, new Coordinate2(anchor));
		new PrimaryLink(GetCalcer(MeasureSetBase.OwnerKey, true), MeasureSetBase.OwnerKey, this);
		new SecondaryLink(GetCalcer(MeasureSetBase.RegionKey, true), MeasureSetBase.RegionKey, this);
		new CountLink(GetCalcer(ScaleKey, true), ScaleKey, this);
		CalculationPhase phase;
		// With isLinked false the phase is Literal whatever isPrimary is; with isLinked true it is
		// Primary when isPrimary is true and Secondary otherwise.
		if (!isLinked)
		{
			phase = CalculationPhase.Literal;
		}
		else if (isPrimary)
		{
			phase = CalculationPhase.Primary;
		}
		else
		{
			phase = CalculationPhase.Secondary;
		}
		// The defaults must be written before ApplyCalculationPhase because its Literal branch
		// reads them back with GetLiteral. For example, an unlinked set ends with shift 0.3,
		// enabled false and ValueKey 0.1 as literals.
		SetCalcerLiteral(ShiftDescriptor, false, 0.3);
		SetCalcerLiteral(MaturityDescriptor, false, new ItemSlot(ItemCategory.Standard));
		SetCalcerLiteral(InfoKey, false, new ChoiceValue(ChoiceKind.Third));
		// First throws if no catalog option has kind 17, so the catalog must contain one.
		// (17 is the system's number, BucketItem.GetCode, the default BucketCatalog holds.)
		SetCalcerLiteral(BucketDescriptor, false, BucketCatalog.GetOptions().Where(item => item.GetCode() == 17).First());
		SetCalcerLiteral(EnabledDescriptor, false, false);
		SetCalcerLiteral(ValueKey, false, 0.1);
		ApplyCalculationPhase(phase);
		// The result link is created last, after the phase has been applied to all the settings.
		new TertiaryLink(GetCalcer(MeasureSetBase.ResultKey, true), MeasureSetBase.ResultKey, this);
	}

	/// <summary>
	/// Scale, shift and ValueKey are TypedValueNode descriptors that carry a command style. The
	/// rest are ValueDescriptor instances naming a value type that matches the variable each is
	/// read into, such as typeof(bool) for EnabledDescriptor.
	/// </summary>
	internal static readonly TypedValueNode ScaleKey = new TypedValueNode(typeof(SensitivityMeasureSet), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994595869)), StringDecoder.GetString(994776610), string.Empty, StringDecoder.GetString(994595657), null), AnnotationToolCommand.CountStyle, null, null);

	internal static readonly ValueDescriptor InfoKey = new ValueDescriptor(typeof(SensitivityMeasureSet), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994595894)), StringDecoder.GetString(994673144), StringDecoder.GetString(994596075), StringDecoder.GetString(994594501), null), typeof(ChoiceValue), null, false, false);

	internal static readonly ValueDescriptor MaturityDescriptor = new ValueDescriptor(typeof(SensitivityMeasureSet), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994595996)), StringDecoder.GetString(994596017), StringDecoder.GetString(994596673), StringDecoder.GetString(994594501), null), typeof(ItemSlot), null, false, false);

	internal static readonly TypedValueNode ShiftDescriptor = new TypedValueNode(typeof(SensitivityMeasureSet), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994596716)), StringDecoder.GetString(994831489), StringDecoder.GetString(994596609), StringDecoder.GetString(994594501), null), AnnotationToolCommand.Standard2, null, null);

	internal static readonly ValueDescriptor BucketDescriptor = new ValueDescriptor(typeof(SensitivityMeasureSet), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994596660)), StringDecoder.GetString(994596841), StringDecoder.GetString(994812874), StringDecoder.GetString(994594501), null), typeof(BucketItem), null, false, false);

	internal static readonly ValueDescriptor EnabledDescriptor = new ValueDescriptor(typeof(SensitivityMeasureSet), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994596856)), StringDecoder.GetString(994596781), StringDecoder.GetString(994596795), StringDecoder.GetString(994594501), null), typeof(bool), null, false, false);

	internal static readonly TypedValueNode ValueKey = new TypedValueNode(typeof(SensitivityMeasureSet), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994596478)), StringDecoder.GetString(994596371), StringDecoder.GetString(994830559), StringDecoder.GetString(994594501), null), AnnotationToolCommand.Standard3, null, null);

	internal static readonly ValueDescriptor FrequencyDescriptor = new ValueDescriptor(typeof(SensitivityMeasureSet), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994596411)), StringDecoder.GetString(994810521), StringDecoder.GetString(994596588), StringDecoder.GetString(994592685), null), typeof(Coordinate2), null, false, false);

	protected override void ApplyCalculationPhase(CalculationPhase b)
	{
		base.ApplyCalculationPhase(b);
		// The Literal branch reads all six settings before writing any of them back, so each is
		// written with the value it held after the base call. The return stops any resolvers from
		// being attached in this phase.
		if (b == CalculationPhase.Literal)
		{
			double target = GetLiteral(ShiftDescriptor);
			ItemSlot target2 = GetLiteral(MaturityDescriptor);
			ChoiceValue target3 = GetLiteral(InfoKey);
			BucketItem target4 = GetLiteral(BucketDescriptor);
			bool target5 = GetLiteral(EnabledDescriptor);
			double target6 = GetLiteral(ValueKey);
			SetCalcerLiteral(ShiftDescriptor, false, target);
			SetCalcerLiteral(MaturityDescriptor, false, target2);
			SetCalcerLiteral(InfoKey, false, target3);
			SetCalcerLiteral(BucketDescriptor, false, target4);
			SetCalcerLiteral(EnabledDescriptor, false, target5);
			SetCalcerLiteral(ValueKey, false, target6);
			return;
		}
		// Both Primary and Secondary reach this point: shift and maturity bind to the calc engine,
		// and InfoKey binds to the region under ChoiceField.ChoiceKey.
		new WrappedValueResolver(GetCalcer(ShiftDescriptor, false), ShiftDescriptor, GetToolCommand().GetCalcEngine(), string.Empty, AxisKind.OpacityStepsProperty);
		new WrappedValueResolver(GetCalcer(MaturityDescriptor, false), MaturityDescriptor, GetToolCommand().GetCalcEngine(), string.Empty, AxisKind.SelectedItemProperty);
		new WrappedValueResolver(GetCalcer(InfoKey, false), InfoKey, GetToolCommand().GetRegion(), string.Empty, ChoiceField.ChoiceKey);
		// Primary and Secondary differ only in the properties these three settings bind to; for
		// example, ValueKey binds to StrokeWidthProperty here and to ThicknessProperty below.
		if (b == CalculationPhase.Primary)
		{
			new WrappedValueResolver(GetCalcer(BucketDescriptor, false), BucketDescriptor, GetToolCommand().GetCalcEngine(), string.Empty, AxisKind.ItemsSourceProperty);
			new WrappedValueResolver(GetCalcer(EnabledDescriptor, false), EnabledDescriptor, GetToolCommand().GetCalcEngine(), string.Empty, AxisKind.IsSelectedProperty);
			new WrappedValueResolver(GetCalcer(ValueKey, false), ValueKey, GetToolCommand().GetCalcEngine(), string.Empty, AxisKind.StrokeWidthProperty);
			return;
		}
		// Any phase other than Literal or Primary ends up here, so a new phase value would fall
		// into these Secondary bindings.
		new WrappedValueResolver(GetCalcer(BucketDescriptor, false), BucketDescriptor, GetToolCommand().GetCalcEngine(), string.Empty, AxisKind.ValuesProperty);
		new WrappedValueResolver(GetCalcer(EnabledDescriptor, false), EnabledDescriptor, GetToolCommand().GetCalcEngine(), string.Empty, AxisKind.IsLegendProperty);
		new WrappedValueResolver(GetCalcer(ValueKey, false), ValueKey, GetToolCommand().GetCalcEngine(), string.Empty, AxisKind.ThicknessProperty);
	}
}
