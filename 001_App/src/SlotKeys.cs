/*
 * Extends a KeyNames node with a title and a subtitle, both of type Rebar, plus two numeric
 * settings, and reports its value kind as Composite. The constructor seeds the title and subtitle
 * from separate GetCommand().GetWindow() calls, sets page size to 15 and sort index to 3, and sets
 * EnabledKey to true. RegisterChildren runs the base registration, then adds the four editors
 * built here, followed by BuildFilterView and GetFilteredItems.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using Dialogs;

[Serializable]
internal sealed class SlotKeys : KeyNames
{
	internal SlotKeys(CalcerOwner owner, AnnotationToolCommand command, string name)
		: base(owner, command, name)
	{
		// Each Rebar-typed key takes its starting value from its own call to
		// GetCommand().GetWindow().
		SetCalcerLiteral(TitleProperty, false, GetCommand().GetWindow());
		SetCalcerLiteral(SubtitleProperty, false, GetCommand().GetWindow());
		// The numeric defaults are 15 for page size and 3 for sort index, and both are edited
		// through DoublePropertyItem selectors.
		SetCalcerLiteral(PageSize, false, 15);
		SetCalcerLiteral(SortIndex, false, 3);
		SetCalcerLiteral(EnabledKey, false, true);
	}

	protected override void RegisterChildren(System.Collections.Generic.Dictionary<object, RegisteredItem> items)
	{
		base.RegisterChildren(items);
		AddChild(BuildTitleColumn());
		AddChild(BuildSubtitleColumn());
		AddChild(BuildPageSizeSelector());
		AddChild(BuildSortSelector());
		// The last two children come from BuildFilterView and GetFilteredItems, and they are added
		// after the four editors built in this class.
		AddChild(BuildFilterView());
		AddChild(GetFilteredItems());
	}

	internal CalcItem<Rebar> BuildTitleColumn()
	{
		// Each of the title and subtitle editors calls GetCommand().CreateLoopList() for its
		// options when it is built.
		return CalcItem<Rebar>.GetOrCreate(false, TitleProperty, TitleProperty, this, false, true, GetCommand().CreateLoopList(), ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
	}

	internal CalcItem<Rebar> BuildSubtitleColumn()
	{
		return CalcItem<Rebar>.GetOrCreate(false, SubtitleProperty, SubtitleProperty, this, false, true, GetCommand().CreateLoopList(), ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
	}

	internal DoublePropertyItem BuildPageSizeSelector()
	{
		return DoublePropertyItem.GetOrCreate(PageSize, PageSize, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
	}

	internal DoublePropertyItem BuildSortSelector()
	{
		return DoublePropertyItem.GetOrCreate(SortIndex, SortIndex, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
	}

	/// <summary>
	/// Reports Composite as this node's value kind, whatever its literals hold.
	/// </summary>
	[SpecialName]
	internal override ValueKind CreateValueNode()
	{
		return ValueKind.Composite;
	}

	internal static readonly CalcerKey TitleProperty = new CalcerKey(typeof(SlotKeys), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994675912)), StringDecoder.GetString(994675965), StringDecoder.GetString(994675850), StringDecoder.GetString(994764356), default((bool, byte, byte, byte, byte)?)), typeof(Rebar), null, false, false);

	internal static readonly CalcerKey SubtitleProperty = new CalcerKey(typeof(SlotKeys), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994675899)), StringDecoder.GetString(994676588), StringDecoder.GetString(994675850), StringDecoder.GetString(994764356), default((bool, byte, byte, byte, byte)?)), typeof(Rebar), null, false, false);

	/// <summary>
	/// PageSize and SortIndex are TypedValueNode keys built with AnnotationToolCommand.Standard,
	/// matching the numeric literals and the editors above.
	/// </summary>
	internal static readonly TypedValueNode PageSize = new TypedValueNode(typeof(SlotKeys), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994676607)), StringDecoder.GetString(994676496), StringDecoder.GetString(994675850), StringDecoder.GetString(994764356), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);

	internal static readonly TypedValueNode SortIndex = new TypedValueNode(typeof(SlotKeys), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994676539)), StringDecoder.GetString(994676716), StringDecoder.GetString(994675850), StringDecoder.GetString(994764356), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);
}
