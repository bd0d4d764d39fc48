/*
 * Exposes four load-case actions (edit, rename, duplicate and delete) as a sorted list property in
 * the design members. Each action's handler calls a matching Create method. That method builds a
 * command object from the first column of the tool command, or returns null when there are no
 * columns. A handler sets a status message and refreshes the context only when the result is
 * non-null, so with no columns an action does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;

[System.Serializable]
internal sealed class CommandMenu : CommandBase
{
	internal CommandMenu(CommandOwner owner, AnnotationToolCommand command, string name, params Dialogs.ICalcerHost[] hosts) : base(owner, command, name, hosts)
	{
	}

	protected override void AddDesignMembers(Dictionary<object, Dialogs.IPropertyItem> members)
	{
		base.AddDesignMembers(members);
		// Base members are added first, then the action list from BuildQuery is appended as one
		// more property.
		AddProperty(BuildQuery());
	}

	[SpecialName]
	internal override SortedObservableList<ChildItem2> BuildQuery()
	{
		// GetOrCreate receives the records and CaseTextSource plus four ItemCommand entries, each
		// pairing a descriptor with its handler; the duplicate entry uses an inline delegate
		// instead of a named method.
		return SortedObservableList<ChildItem2>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994651371)), StringDecoder.GetString(994745018), StringDecoder.GetString(994745018), StringDecoder.GetString(994818859), null), records, true, CaseTextSource, false, true, default(ViewMode), new ItemCommand[]
		{
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994651292)), StringDecoder.GetString(994651313), string.Empty, string.Empty, null), RunEdit, StringDecoder.GetString(994774351), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994651968)), StringDecoder.GetString(994738548), string.Empty, string.Empty, null), RunRename, StringDecoder.GetString(994774351), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994652021)), StringDecoder.GetString(994651950), string.Empty, string.Empty, null), delegate
			{
				// Same pattern as the named handlers: status and refresh follow only when a load
				// case exists.
				if (CreateDuplicateCommand(string.Empty) != null)
				{
					GetContext().SetStatus(StringDecoder.GetString(994740445));
					GetContext().Refresh();
				}
			}, StringDecoder.GetString(994774351), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994651959)), StringDecoder.GetString(994652136), string.Empty, string.Empty, null), RunDelete, StringDecoder.GetString(994774351), null, string.Empty)
		}, null, null, null, false);
	}

	private void RunEdit(IEnumerable items)
	{
		if (CreateEditCommand(string.Empty) != null)
		{
			GetContext().SetStatus(StringDecoder.GetString(994740445));
			GetContext().Refresh();
		}
	}

	/// <summary>
	/// Only the first element of Columns is used; with empty Columns the result is null and the
	/// caller skips its status update.
	/// </summary>
	internal EditCommand CreateEditCommand(string name)
	{
		LoadCaseElement loadCase = GetToolCommand().Columns.FirstOrDefault();
		if (loadCase != null)
		{
			return new EditCommand(Context, GetToolCommand(), name, loadCase, EditTarget.LoadCase, Array.Empty<Dialogs.ICalcerHost>());
		}
		return null;
	}

	/// <summary>
	/// Builds a ComparisonLoadCase for the duplicate action, targeting the same first column as the
	/// other Create methods.
	/// </summary>
	internal ComparisonLoadCase CreateDuplicateCommand(string name)
	{
		LoadCaseElement loadCase = GetToolCommand().Columns.FirstOrDefault();
		if (loadCase != null)
		{
			return new ComparisonLoadCase(Context, GetToolCommand(), name, loadCase, EditTarget.LoadCase, Array.Empty<Dialogs.ICalcerHost>());
		}
		return null;
	}

	private void RunDelete(IEnumerable items)
	{
		if (CreateDeleteCommand(string.Empty) != null)
		{
			GetContext().SetStatus(StringDecoder.GetString(994740445));
			GetContext().Refresh();
		}
	}

	/// <summary>
	/// Unlike the other builders, DeleteCommand is created without an EditTarget argument.
	/// </summary>
	internal DeleteCommand CreateDeleteCommand(string name)
	{
		LoadCaseElement loadCase = GetToolCommand().Columns.FirstOrDefault();
		if (loadCase != null)
		{
			return new DeleteCommand(Context, GetToolCommand(), name, loadCase, Array.Empty<Dialogs.ICalcerHost>());
		}
		return null;
	}

	private void RunRename(IEnumerable items)
	{
		if (CreateRenameCommand(string.Empty) != null)
		{
			GetContext().SetStatus(StringDecoder.GetString(994740445));
			GetContext().Refresh();
		}
	}

	/// <summary>
	/// The handlers in this class always pass an empty name.
	/// </summary>
	internal RenameCommand CreateRenameCommand(string name)
	{
		LoadCaseElement loadCase = GetToolCommand().Columns.FirstOrDefault();
		if (loadCase != null)
		{
			return new RenameCommand(Context, GetToolCommand(), name, loadCase, EditTarget.LoadCase, Array.Empty<Dialogs.ICalcerHost>());
		}
		return null;
	}
}
