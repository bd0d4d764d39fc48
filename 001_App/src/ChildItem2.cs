/*
 * Stores an item text and a load-case value as calcer literals, then exposes them through inline
 * UI elements and a combined string. Populate builds the alignment element for the item text,
 * while CreateTypedElement offers an expanded column set editor bound to the load-case descriptor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Dialogs;

[Serializable]
internal class ChildItem2 : CalcerBase
{
	protected string BaseText;

	/// <summary>
	/// The command's GetKey06 host is placed first among the dependencies, and Union drops any
	/// duplicate of it from the passed-in list.
	/// </summary>
	internal ChildItem2(CalcerContext context, AnnotationToolCommand command, string itemText, LoadCaseElement loadCase, params ICalcerHost[] dependencies) : base(context, command, new ICalcerHost[] { command.GetKey06() }.Union(dependencies).ToArray())
	{
		SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, itemText);
		SetCalcerLiteral(Descriptor, false, loadCase);
	}

	internal static readonly CalcerProperty Descriptor = new CalcerProperty(typeof(ChildItem2), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994655899)), StringDecoder.GetString(994640204), string.Empty, StringDecoder.GetString(994640217), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(LoadCaseElement), null, false, false);

	protected override void Populate(Dictionary<object, DependencyEntry> parent)
	{
		base.Populate(parent);
		// The base entries are populated first, so the alignment element is applied on top of
		// them.
		ApplyAlignment(CreateElement());
	}

	internal AlignmentProperty CreateElement()
	{
		return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.None, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Inline, null, false, null, false, HorizontalAlignment.Left);
	}

	internal CalcItem<ColumnSet> CreateTypedElement()
	{
		return CalcItem<ColumnSet>.GetOrCreate(false, Descriptor, Descriptor, this, false, true, GetCommand().CreateRepeatList(), ColumnMode.Expanded, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Inline, null, false, null);
	}

	internal ColumnSet ResolveValue()
	{
		// The stored descriptor value is read dynamically and converted to ColumnSet only when it
		// is returned.
		dynamic d = GetCalcerValue(Descriptor);
		return d;
	}

	#region ToString()
	public override string ToString()
	{
		string extra = string.Empty;
		ColumnSet d = ResolveValue();
		if (d != null)
		{
			extra = StringDecoder.GetString(994830711) + d.ToString() + StringDecoder.GetString(994832696);
		}

		dynamic itemText = GetCalcerValue(CalcerKeys2.ItemCountKey);
		// Any item text other than empty, null included, selects the base string; otherwise
		// BaseText is used, and the suffix is appended in both cases.
		if (itemText != string.Empty)
		{
			return base.ToString() + extra;
		}
		return BaseText + extra;
	}
	#endregion
}
