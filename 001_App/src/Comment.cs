/*
 * Holds the settings of a comment block: a title whose Mode picks a layout, an enabled flag, five
 * numeric measures and four child binders. The constructor seeds each setting with a literal
 * default and creates the binders. BuildSections reads the title's Mode to decide which pair of
 * binders and which measures appear in the property grid. WriteReportLines reads every value
 * through the region's conversions and writes one labelled text line per value. It then writes one
 * summary line per binder that has matching children, and it does this for all four binders
 * whatever the Mode.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UI.Base.Settings;

[Serializable]
internal sealed partial class Comment : Assignment
{
	/// <summary>
	/// The four binders are created in the constructor and are never reassigned. FirstSeries and
	/// SecondSeries are shown when the title Mode is 0, and ThirdSeries and FourthSeries for any
	/// other Mode.
	/// </summary>
	internal BinderBase FirstSeries;
	internal BinderBase SecondSeries;
	internal BinderBase ThirdSeries;
	internal BinderBase FourthSeries;
	// The binders under the names the importer fills them by (ArgumentPairReader.AnalysisImport.cs: ChildGroupNode into
	// Entries, ArrayEvaluationNode into Evaluations, the products of ChildGroupFactory and ElementBinding2;
	// ItemThresholdNode into Extras and ConcreteBinding into Bindings, those of CalcerNodeFactory and ConcreteBinder).
	internal BinderBase Entries => FirstSeries;
	internal BinderBase Evaluations => ThirdSeries;
	/// <summary>
	/// The ordering is crossed: Extras maps to SecondSeries and Evaluations to ThirdSeries, so the
	/// numbering of the fields does not follow the order of the properties.
	/// </summary>
	internal BinderBase Extras => SecondSeries;
	internal BinderBase Bindings => FourthSeries;
	/// <summary>
	/// The title is stored as a ReadResult, and BuildSections branches on its Mode. The constructor
	/// seeds it from the rowKind argument.
	/// </summary>
	internal static readonly CalcerKey TitleCalcer = new CalcerKey(typeof(Comment), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994604028)), StringDecoder.GetString(994810521), StringDecoder.GetString(994604747), StringDecoder.GetString(994601714)), typeof(ReadResult), null, false, false);
	/// <summary>
	/// The enabled flag is a bool that defaults to true. It is only shown in the grid when the
	/// title Mode is 0, but it is always written to the report.
	/// </summary>
	internal static readonly CalcerKey EnabledCalcer = new CalcerKey(typeof(Comment), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994604754)), StringDecoder.GetString(994604679), string.Empty, StringDecoder.GetString(994601714)), typeof(bool), null, false, false);
	/// <summary>
	/// The first two measures use AnnotationToolCommand.Literal, while the third to fifth use
	/// Standard2. The constructor seeds the five measures with 3, 1, 0, 0 and 1E-09.
	/// </summary>
	internal static readonly TypedValueNode FirstValueCalcer = new TypedValueNode(typeof(Comment), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994604707)), StringDecoder.GetString(994605396), StringDecoder.GetString(994605434), StringDecoder.GetString(994601714)), AnnotationToolCommand.Literal, null, null);
	internal static readonly TypedValueNode SecondValueCalcer = new TypedValueNode(typeof(Comment), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994605359)), StringDecoder.GetString(994605504), StringDecoder.GetString(994605542), StringDecoder.GetString(994601714)), AnnotationToolCommand.Literal, null, null);
	internal static readonly TypedValueNode ThirdValueCalcer = new TypedValueNode(typeof(Comment), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994605465)), StringDecoder.GetString(994605490), string.Empty, StringDecoder.GetString(994601714)), AnnotationToolCommand.Standard2, null, null);
	internal static readonly TypedValueNode FourthValueCalcer = new TypedValueNode(typeof(Comment), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994605137)), StringDecoder.GetString(994605066), string.Empty, StringDecoder.GetString(994601714)), AnnotationToolCommand.Standard2, null, null);
	internal static readonly TypedValueNode FifthValueCalcer = new TypedValueNode(typeof(Comment), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994605096)), StringDecoder.GetString(994605277), string.Empty, StringDecoder.GetString(994601714)), AnnotationToolCommand.Standard2, null, null);
	/// <summary>
	/// Calls GetValue on each use rather than caching, so BuildSections' two checks each see the
	/// title's current value.
	/// </summary>
	ReadResult ReadTitle()
	{
		return GetValue(TitleCalcer);
	}
	/// <summary>
	/// The base always receives BlockKind.Comment. rowKind, flagOption and source only become the
	/// initial literal values of the title, flag and source calcers.
	/// </summary>
	internal Comment(ContextOwner owner, AnnotationToolCommand command, string name, RowKind rowKind, FlagOption flagOption, Assignment source, params CalcerInterop.ICalcerHost[] hosts) : base(owner, command, name, BlockKind.Comment, hosts)
	{
		// Every calcer gets its default before the binders are built, so the block has a value for
		// each key even with empty binders.
		SetCalcerLiteral(EnabledCalcer, false, true);
		SetCalcerLiteral(TitleCalcer, false, new ReadResult(rowKind));
		SetCalcerLiteral(FirstValueCalcer, false, 3);
		SetCalcerLiteral(SecondValueCalcer, false, 1);
		SetCalcerLiteral(ThirdValueCalcer, false, 0);
		SetCalcerLiteral(FourthValueCalcer, false, 0);
		SetCalcerLiteral(FifthValueCalcer, false, 1E-09);
		SetCalcerLiteral(Assignment.FlagCalcer, false, new FlagValue(flagOption));
		SetCalcerLiteral(Assignment.SourceCalcer, false, source);
		// FirstSeries and ThirdSeries share their descriptor text and differ only in the resource
		// key. SecondSeries and FourthSeries share a second pair of texts in the same way. All
		// four binders take this block as owner and the constructor's command.
		FirstSeries = new ChildGroupFactory(this, command, false, false, new CalcerDescriptor(new ResourceKey(7, StringDecoder.GetString(994604836)), StringDecoder.GetString(994605017), StringDecoder.GetString(994635017), StringDecoder.GetString(994601714)), System.Array.Empty<CalcerInterop.ICalcerHost>());
		SecondSeries = new CalcerNodeFactory(this, command, false, false, new CalcerDescriptor(new ResourceKey(7, StringDecoder.GetString(994605050)), StringDecoder.GetString(994604975), StringDecoder.GetString(994604616), StringDecoder.GetString(994601714)), System.Array.Empty<CalcerInterop.ICalcerHost>());
		ThirdSeries = new ElementBinding2(this, command, false, false, new CalcerDescriptor(new ResourceKey(7, StringDecoder.GetString(994604669)), StringDecoder.GetString(994605017), StringDecoder.GetString(994635017), StringDecoder.GetString(994601714)), System.Array.Empty<CalcerInterop.ICalcerHost>());
		FourthSeries = new ConcreteBinder(this, command, false, false, new CalcerDescriptor(new ResourceKey(7, StringDecoder.GetString(994604566)), StringDecoder.GetString(994604975), StringDecoder.GetString(994604616), StringDecoder.GetString(994601714)), System.Array.Empty<CalcerInterop.ICalcerHost>());
		// Runs last, after every literal and binder exists. It passes the LinkCalcer found on this
		// block, the key itself and this block to a new CalcerLink.
		new CalcerLink(FindCalcer(Assignment.LinkCalcer, true), Assignment.LinkCalcer, this);
	}
	/// <summary>
	/// Adds base entries first, then the name, title, flag and source rows. For example, with Mode
	/// 0 it adds 12 rows after the base: those four, the FirstSeries and SecondSeries trees, all
	/// five measures and the enabled toggle. With any other Mode it adds 8: the same four rows, the
	/// ThirdSeries and FourthSeries trees, and only the first two measures.
	/// </summary>
	protected override void BuildSections(Dictionary<object, CalcerInterop.IPropertyItem> entries)
	{
		base.BuildSections(entries);
		AddEntry(NameColumn());
		AddEntry(CreateTitleField());
		AddEntry(CreateFlagField());
		AddEntry(CreateSourceField());
		if (ReadTitle().Mode == 0)
		{
			AddEntry(FirstSeries.CreateTreeView());
			AddEntry(SecondSeries.CreateTreeView());
		}
		else
		{
			AddEntry(ThirdSeries.CreateTreeView());
			AddEntry(FourthSeries.CreateTreeView());
		}
		AddEntry(CreateFirstMeasure());
		AddEntry(CreateSecondMeasure());
		// Repeats the Mode test so the first two measures sit between the trees and the mode-only
		// measures in the same order for both layouts.
		if (ReadTitle().Mode == 0)
		{
			AddEntry(CreateThirdMeasure());
			AddEntry(CreateFourthMeasure());
			AddEntry(CreateFifthMeasure());
			AddEntry(CreateEnabledToggle());
		}
	}
	/// <summary>
	/// Passes EnabledCalcer as both key arguments to GetOrCreate, the same pattern every field
	/// factory below uses with its own key.
	/// </summary>
	internal AlignmentProperty CreateEnabledToggle()
	{
		return AlignmentProperty.GetOrCreate(EnabledCalcer, EnabledCalcer, this, false, true, ColumnMode.Fill, false, false, false, false, true, GetContext(), EditorMap, ButtonStyle.Standard, null, false, null, false, System.Windows.HorizontalAlignment.Left);
	}
	internal CalcItem<ReadResult> CreateTitleField()
	{
		// The title editor draws its choices from ReadResult.GetOptions(), so the modes offered to
		// the user come from ReadResult.
		return CalcItem<ReadResult>.GetOrCreate(false, TitleCalcer, TitleCalcer, this, false, true, ReadResult.GetOptions(), ColumnMode.Fill, false, false, false, false, true, GetContext(), EditorMap, false, StringDecoder.GetString(994812518), ButtonStyle.Standard, null, false, null);
	}
	/// <summary>
	/// The five measure factories differ only in the calcer key they pass.
	/// </summary>
	internal DoublePropertyItem CreateFirstMeasure()
	{
		return DoublePropertyItem.GetOrCreate(FirstValueCalcer, FirstValueCalcer, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), EditorMap, ButtonStyle.Standard, null, false, null);
	}
	internal DoublePropertyItem CreateSecondMeasure()
	{
		return DoublePropertyItem.GetOrCreate(SecondValueCalcer, SecondValueCalcer, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), EditorMap, ButtonStyle.Standard, null, false, null);
	}
	internal DoublePropertyItem CreateThirdMeasure()
	{
		return DoublePropertyItem.GetOrCreate(ThirdValueCalcer, ThirdValueCalcer, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), EditorMap, ButtonStyle.Standard, null, false, null);
	}
	internal DoublePropertyItem CreateFourthMeasure()
	{
		return DoublePropertyItem.GetOrCreate(FourthValueCalcer, FourthValueCalcer, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), EditorMap, ButtonStyle.Standard, null, false, null);
	}
	internal DoublePropertyItem CreateFifthMeasure()
	{
		return DoublePropertyItem.GetOrCreate(FifthValueCalcer, FifthValueCalcer, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), EditorMap, ButtonStyle.Standard, null, false, null);
	}
	/// <summary>
	/// Each value is read by ApplyConversions with a one-key array on this block or on a child
	/// node. Values go into the report as label plus text, with doubles formatted by ToString in
	/// the current culture.
	/// </summary>
	internal override IEnumerable<ChildItem> WriteReportLines(ReportBuilder builder, RegionBuilder2 region, BuildContext context)
	{
		ReadResult title = region.ApplyConversions(this, new CalcerKey[] { TitleCalcer });
		// The title line is skipped when the converted title is null. The same null test guards
		// the first measure's line further down.
		if (title != null)
		{
			builder.AddText(StringDecoder.GetString(994605281) + title.ToString(), context, true, false, 0);
		}
		// The enabled line is always written and chooses between two fixed strings by the flag.
		bool enabled = region.ApplyConversions(this, new CalcerKey[] { EnabledCalcer });
		builder.AddText(StringDecoder.GetString(994605188) + (enabled ? StringDecoder.GetString(994828780) : StringDecoder.GetString(994828774)), context, true, false, 0);
		double firstValue = region.ApplyConversions(this, new CalcerKey[] { FirstValueCalcer });
		if (title != null)
		{
			builder.AddText(StringDecoder.GetString(994605227) + firstValue.ToString(), context, true, false, 0);
		}
		double secondValue = region.ApplyConversions(this, new CalcerKey[] { SecondValueCalcer });
		builder.AddText(StringDecoder.GetString(994605899) + secondValue.ToString(), context, true, false, 0);
		double thirdValue = region.ApplyConversions(this, new CalcerKey[] { ThirdValueCalcer });
		builder.AddText(StringDecoder.GetString(994605931) + thirdValue.ToString(), context, true, false, 0);
		double fourthValue = region.ApplyConversions(this, new CalcerKey[] { FourthValueCalcer });
		builder.AddText(StringDecoder.GetString(994605835) + fourthValue.ToString(), context, true, false, 0);
		double fifthValue = region.ApplyConversions(this, new CalcerKey[] { FifthValueCalcer });
		builder.AddText(StringDecoder.GetString(994605866) + fifthValue.ToString(), context, true, false, 0);
		// For each ChildGroupNode it appends the start element's display name, a separator, the
		// value and a closing string, so n groups give n such runs in one string. Children of
		// other types are skipped.
		string groupText = string.Empty;
		foreach (object node in FirstSeries.Children)
		{
			ChildGroupNode groupNode = node as ChildGroupNode;
			if (groupNode != null)
			{
				LoadCaseElement groupStart = region.ApplyConversions(groupNode, new CalcerKey[] { ChildGroupNode.StartDescriptor });
				double groupValue = region.ApplyConversions(groupNode, new CalcerKey[] { ChildGroupNode.ValueDescriptor });
				groupText += groupStart.GetDisplayName();
				groupText = groupText + StringDecoder.GetString(994606027) + groupValue.ToString() + StringDecoder.GetString(994832696);
			}
		}
		// The line is left out when the text stayed empty, as it does when no child was a
		// ChildGroupNode.
		if (groupText != string.Empty)
		{
			builder.AddText(StringDecoder.GetString(994606057) + groupText, context, true, false, 0);
		}
		string thresholdText = string.Empty;
		// Builds threshold text the same way from ItemThresholdNode children, using the item
		// offset's ToString in place of a display name.
		foreach (object node in SecondSeries.Children)
		{
			ItemThresholdNode thresholdItem = node as ItemThresholdNode;
			if (thresholdItem != null)
			{
				IOffsetItem itemOffset = region.ApplyConversions(thresholdItem, new CalcerKey[] { ItemThresholdNode.ItemLiteral });
				double thresholdValue = region.ApplyConversions(thresholdItem, new CalcerKey[] { ItemThresholdNode.ThresholdLiteral });
				thresholdText += itemOffset.ToString();
				thresholdText = thresholdText + StringDecoder.GetString(994606027) + thresholdValue.ToString() + StringDecoder.GetString(994832696);
			}
		}
		if (thresholdText != string.Empty)
		{
			// Uses a different label from the group line, and the binding line below reuses this
			// same label.
			builder.AddText(StringDecoder.GetString(994606070) + thresholdText, context, true, false, 0);
		}
		string arrayText = string.Empty;
		foreach (object node in ThirdSeries.Children)
		{
			ArrayEvaluationNode arrayNode = node as ArrayEvaluationNode;
			if (arrayNode != null)
			{
				LoadCaseElement pageInfo = region.ApplyConversions(arrayNode, new CalcerKey[] { ArrayEvaluationNode.PageInfo });
				// Minimum is read before maximum, but the text appends maximum first and minimum
				// second, each with its own label and closing string.
				double minimum = region.ApplyConversions(arrayNode, new CalcerKey[] { ArrayEvaluationNode.MinimumLimit });
				double maximum = region.ApplyConversions(arrayNode, new CalcerKey[] { ArrayEvaluationNode.MaximumLimit });
				arrayText += pageInfo.GetDisplayName();
				arrayText = arrayText + StringDecoder.GetString(994605983) + maximum.ToString() + StringDecoder.GetString(994832696);
				arrayText = arrayText + StringDecoder.GetString(994606012) + minimum.ToString() + StringDecoder.GetString(994832696);
			}
		}
		if (arrayText != string.Empty)
		{
			// Reuses the group line's label string, so array text and group text carry the same
			// heading.
			builder.AddText(StringDecoder.GetString(994606057) + arrayText, context, true, false, 0);
		}
		string bindingText = string.Empty;
		foreach (object node in FourthSeries.Children)
		{
			ConcreteBinding binding = node as ConcreteBinding;
			if (binding != null)
			{
				// ConcreteBinding children produce the same maximum-then-minimum layout, keyed by
				// the cache offset's ToString.
				IOffsetItem cacheOffset = region.ApplyConversions(binding, new CalcerKey[] { ConcreteBinding.PageCacheDefinition });
				double maximumValue = region.ApplyConversions(binding, new CalcerKey[] { ConcreteBinding.MaximumValue });
				double minimumValue = region.ApplyConversions(binding, new CalcerKey[] { ConcreteBinding.MinimumValue });
				bindingText += cacheOffset.ToString();
				bindingText = bindingText + StringDecoder.GetString(994605983) + maximumValue.ToString() + StringDecoder.GetString(994832696);
				bindingText = bindingText + StringDecoder.GetString(994606012) + minimumValue.ToString() + StringDecoder.GetString(994832696);
			}
		}
		if (bindingText != string.Empty)
		{
			builder.AddText(StringDecoder.GetString(994606070) + bindingText, context, true, false, 0);
		}
		// Always returns an empty array, because all output goes through builder.AddText and no
		// child items are produced.
		return new ChildItem[0];
	}
}
