/*
 * A calculator class that stores a text literal under the item count key at construction, then
 * lists four property items after those supplied by its base. Its registration ties the class to
 * CommandDescriptor.
 */
using System;

[Serializable]
internal sealed partial class FinalState : CalcerBase
{
	/// <summary>
	/// The base receives the two hosts taken from the command. The literal is then stored under the
	/// item count key.
	/// </summary>
	internal FinalState(CalcerContext context, AnnotationToolCommand command, string literal)
		: base(context, command, new Dialogs.ICalcerHost[] { command.GetKey05(), command.GetKey06() })
	{
		SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, literal);
	}

	/// <summary>
	/// The same registration object is passed twice when the command item is built.
	/// </summary>
	internal static readonly CalcerRegistration Registration = new CalcerRegistration(typeof(FinalState), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995071858)), StringDecoder.GetString(995071783), string.Empty, StringDecoder.GetString(994664357), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(CommandDescriptor), null, false, false);
	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsAvailable() { return true; }
	protected override void BuildGrid(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> entries)
	{
		// The base items are added first, so the four items below follow them in this order.
		base.BuildGrid(entries);
		AddItem(CreateCountItem());
		AddItem(CreateExpressionItem());
		AddItem(CreateDisplayedItem());
		AddItem(CreateCommandItem());
	}
	internal AlignmentProperty CreateCountItem()
	{
		// The count item reads the key the constructor filled, so it shows that literal, aligned
		// left.
		return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.no, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
	}
	internal CalcItem<CommandDescriptor> CreateCommandItem()
	{
		// The command item receives the owner's current items.
		return CalcItem<CommandDescriptor>.CreateItem(false, Registration, Registration, this, false, true, GetOwner().GetItems(), ColumnMode.yes, true, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, true, null);
	}
}
