/*
 * Holds two string literals and one plain-text value, and gives each an editor. The constructor
 * seeds both string keys with empty strings and Text with a plain TextValue. RegisterComponents
 * then adds three editors built with GetOrCreate against this node and its context: left-aligned
 * ones for the string keys and an option-list one for Text. CreateDefault builds the node with no
 * children.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using Dialogs;

[Serializable]
internal sealed class ChildFrame : BaseNode
{
	internal ChildFrame(CalcerOwner owner, AnnotationToolCommand command, BinderBase binder, params ICalcerHost[] children)
		: base(owner, command, binder, children)
	{
		// Seeds each key that the editors below bind to; both string keys start as empty strings
		// rather than null.
		SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, string.Empty);
		SetCalcerLiteral(CalcerKeys2.ItemLabelKey, false, string.Empty);
		SetCalcerLiteral(Text, false, new TextValue(TextKind.Plain));
	}

	internal static BaseNode CreateDefault(CalcerOwner owner, AnnotationToolCommand command, BinderBase binder)
	{
		return new ChildFrame(owner, command, binder);
	}

	protected override void RegisterComponents(System.Collections.Generic.Dictionary<object, RegisteredItem> items)
	{
		// Children are added in this order: the ItemCountKey editor, the Text editor, then the
		// ItemLabelKey editor.
		AddChild(BuildLabel());
		AddChild(BuildTextBinding());
		AddChild(BuildDefaultChild());
	}

	internal CalcItem<TextValue> BuildTextBinding()
	{
		return CalcItem<TextValue>.GetOrCreate(false, Text, Text, this, false, true, TextValue.GetOptions(), ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
	}

	internal AlignmentProperty BuildLabel()
	{
		return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
	}

	/// <summary>
	/// The editor of the label literal, the third of the bound editors the constructor fills.
	/// </summary>
	internal AlignmentProperty BuildDefaultChild()
	{
		return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemLabelKey, CalcerKeys2.ItemLabelKey, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
	}

	/// <summary>
	/// Static key for the node's text value, typed as TextValue to match the constructor's literal
	/// and the CalcItem&lt;TextValue&gt; editor.
	/// </summary>
	internal static readonly CalcerKey Text = new CalcerKey(typeof(ChildFrame), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994698411)), StringDecoder.GetString(994699100), string.Empty, StringDecoder.GetString(994699116), default((bool, byte, byte, byte, byte)?)), typeof(TextValue), null, false, false);
}
