using System;
using System.Linq;
using System.Windows;

internal sealed partial class Comment
{
	// The name, flag and source rows of a comment block, in the form of its other rows (fill column,
	// EditorMap). The flag is the parent mode the importer makes a comment with (none or named) and
	// the source its parent section, so the source row offers the term sections of the command's menu.
	internal AlignmentProperty NameColumn()
	{
		return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Fill, false, false, false, false, true, GetContext(), EditorMap, ButtonStyle.Standard, null, false, null, false, HorizontalAlignment.Left);
	}

	internal CalcItem<FlagValue> CreateFlagField()
	{
		FlagValue[] options = Enum.GetValues(typeof(FlagOption)).Cast<FlagOption>().Select(option => new FlagValue(option)).ToArray();
		return CalcItem<FlagValue>.GetOrCreate(false, Assignment.FlagCalcer, Assignment.FlagCalcer, this, false, true, options, ColumnMode.Fill, false, false, false, false, true, GetContext(), EditorMap, false, StringDecoder.GetString(994812518), ButtonStyle.Standard, null, false, null);
	}

	internal CalcItem<Assignment> CreateSourceField()
	{
		return CalcItem<Assignment>.GetOrCreate(false, Assignment.SourceCalcer, Assignment.SourceCalcer, this, false, true, GetCommand().BuildMenu().Where(block => block is TermSection), ColumnMode.Fill, false, false, false, false, true, GetContext(), EditorMap, true, StringDecoder.GetString(994812518), ButtonStyle.Standard, null, false, null);
	}
}
