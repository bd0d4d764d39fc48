/*
 * Interactive tool that places piles on building elements. AddNewPile resets the tool, picks a
 * pile section and level by name (falling back to the first entries), and stores a restore point.
 * Each PointTwoD pick then adds piles at the picked coordinates plus the user offsets, using the
 * chosen section and the current level. Ok and right-click finish, while Cancel rolls the model
 * back to the stored restore point. The property panel list is built lazily and dropped after
 * every placement so that it is rebuilt.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

internal sealed class PileCommandHandler : ToolBase
{
	/// <summary>
	/// Cached panel entries; null means GetItems rebuilds them on its next call.
	/// </summary>
	private List<Dialogs.IPropertyItem> propertyItems;

	/// <summary>
	/// Holds the chosen section and level and is bound to the section selector in the panel.
	/// Placement only happens while its section is not null.
	/// </summary>
	internal SectionCommand PileTarget;

	/// <summary>
	/// Added to the picked X coordinate of every placed pile; offsetY does the same for Y.
	/// </summary>
	private DoubleValueItem offsetX = new DoubleValueItem(0.0, AnnotationToolCommand.Standard);

	private DoubleValueItem offsetY = new DoubleValueItem(0.0, AnnotationToolCommand.Standard);

	/// <summary>
	/// Reset to zero each time ResetCore runs.
	/// </summary>
	private DoubleValueItem extraValue = new DoubleValueItem(0.0, AnnotationToolCommand.DegreeUnit);

	internal PileCommandHandler(ToolContext context)
		: base(context, context.nrt())
	{
		// Starts with no section, so picks do nothing until ResetCore has chosen one.
		PileTarget = new SectionCommand(null, null);
	}

	public override string ToString()
	{
		return StringDecoder.GetString(994766669);
	}

	/// <summary>
	/// Clears the previous session and selects defaults. For the level, First throws
	/// InvalidOperationException when DeflectionRules is empty. For the section, FirstOrDefault can
	/// leave it null, which blocks placement.
	/// </summary>
	internal override void ResetCore()
	{
		extraValue.ValueDouble = 0.0;
		propertyItems = null;
		StartRestorePoint = null;
		// Prefers the entry named by PileNameText; otherwise the first entry of StrutRules is
		// used.
		ModelSheet pileSheet = (from b in (nry() as StopLayout).GetDrawing().StrutRules
			where b.ReadName() == BuildingDB.Commands.Scenarios.ComElePile.PileNameText
			select b).FirstOrDefault() ?? (nry() as StopLayout).GetDrawing().StrutRules.FirstOrDefault();
		BuildingLevel level = (from b in (nry() as StopLayout).GetDrawing().DeflectionRules
			where b.ReadName() == BuildingDB.Commands.Scenarios.ComElePile.PileTitleText
			select b).FirstOrDefault() ?? (nry() as StopLayout).GetDrawing().DeflectionRules.First();
		PileTarget = new SectionCommand(pileSheet, level);
		Refresh();
	}

	[SpecialName]
	internal override IEnumerable<ICommand> GetCommands()
	{
		// The five commands this tool answers while active.
		return new ICommand[5]
		{
			BuildingDB.Commands.Scenarios.ComElePile.AddNewPile,
			BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD,
			DaDB.UI.Commands.CommonCommandsDa.Ok,
			DaDB.UI.Commands.CommonCommandsDa.Cancel,
			DaDB.UI.Commands.CommonCommandsDa.RightClick
		};
	}

	[SpecialName]
	internal override IEnumerable<Dialogs.IPropertyItem> GetItems()
	{
		// Built once per session: draw mode, a section selector over StrutRules sorted by name,
		// the two offset fields, and Ok and Cancel buttons.
		if (propertyItems == null)
		{
			propertyItems = new List<Dialogs.IPropertyItem>();
			propertyItems.Add(new PropertyItem2(DrawMode.Draw));
			propertyItems.Add(new KeyedPropertyItem(StringDecoder.GetString(994795934), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994766685)), StringDecoder.GetString(994795934), StringDecoder.GetString(994795934), StringDecoder.GetString(994766710)), PileTarget, StringDecoder.GetString(994795934), typeof(ModelSheet), false, true, from b in (nry() as StopLayout).GetDrawing().StrutRules
				orderby b.ReadName()
				select b, false, StringDecoder.GetString(994812518), false));
			propertyItems.Add(new PropertyItem(StringDecoder.GetString(994762801), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994766595)), StringDecoder.GetString(994762801), StringDecoder.GetString(994762801), StringDecoder.GetString(994802098)), offsetX, string.Empty, typeof(DaDB.UI.PropertyItemValue.IDoubleForUI), false, true));
			propertyItems.Add(new PropertyItem(StringDecoder.GetString(994763005), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994766644)), StringDecoder.GetString(994763005), StringDecoder.GetString(994763005), StringDecoder.GetString(994802098)), offsetY, string.Empty, typeof(DaDB.UI.PropertyItemValue.IDoubleForUI), false, true));
			propertyItems.Add(new ActionItem2(StringDecoder.GetString(994777250), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)), StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977)), false, DaDB.UI.Commands.CommonCommandsDa.Ok, null, ButtonStyle.Normal, StringDecoder.GetString(994777250)));
			propertyItems.Add(new ActionItem2(StringDecoder.GetString(994777867), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977)), false, DaDB.UI.Commands.CommonCommandsDa.Cancel, null, ButtonStyle.Normal, StringDecoder.GetString(994777867)));
		}
		return propertyItems;
	}

	/// <summary>
	/// Only AddNewPile with a StoryInfo parameter can start the tool.
	/// </summary>
	internal override bool CanExecuteCommand(CommandState state)
	{
		if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComElePile.AddNewPile && state.GetCommandParameter() is StoryInfo)
		{
			return true;
		}
		return false;
	}

	internal override void UpdateCommandState(CommandState state)
	{
		// Keeps the in-tool commands enabled and the tool open between them; AddNewPile is not
		// touched here.
		if (state.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD || state.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok || state.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel || state.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.RightClick)
		{
			state.SetEnabled(true);
			state.SetKeepOpen(true);
		}
	}

	internal override CommandResult ExecuteCommand(CommandState state)
	{
		if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComElePile.AddNewPile && state.GetCommandParameter() is StoryInfo)
		{
			// ResetCore sets StartRestorePoint to null, so the restore point has to be taken after
			// it.
			ResetCore();
			// Stores the value that Cancel later hands back through RestoreSnapshot.
			StartRestorePoint = nrt().TakeRestorePoint();
			state.SetEnabled(true);
			return CommandResult.Continue;
		}
		if (state.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD && state.GetCommandParameter() is ProfileSpec)
		{
			ProfileSpec profile = (ProfileSpec)state.GetCommandParameter();
			// With no section, or a parameter that is not a ProfileSpec, execution falls through
			// the checks below to the final return and ends the tool.
			if (PileTarget.section != null)
			{
				// When the picked items include the first one, every selected item gets a pile on
				// its owner node; otherwise only the first item's owner does. With width 10 and
				// offsetX 2.5 the pile lands at X = 12.5.
				if (profile.GetItems() != null && profile.GetItems().Contains(profile.GetFirstKind()))
				{
					// Distinct places one pile per owner node, even when several selected items
					// share that node.
					foreach (BuildingElement item in profile.GetItems().Select((StoryInfo b) => b.GetOwnerNode()).Distinct())
					{
						item.AddPile(profile.GetWidth() + offsetX.ValueDouble, profile.GetHeight() + offsetY.ValueDouble, PrilaFens.WinMain.CurrentLevel, PileTarget.Section);
					}
				}
				else
				{
					profile.GetFirstKind().GetOwnerNode().AddPile(profile.GetWidth() + offsetX.ValueDouble, profile.GetHeight() + offsetY.ValueDouble, PrilaFens.WinMain.CurrentLevel, PileTarget.Section);
				}
				state.SetEnabled(true);
				// Drops the cached panel entries so the next GetItems call rebuilds them.
				propertyItems = null;
				return CommandResult.Continue;
			}
		}
		if (state.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok)
		{
			state.SetEnabled(true);
			return CommandResult.Done;
		}
		if (state.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.RightClick)
		{
			state.SetEnabled(true);
			return CommandResult.Done;
		}
		if (state.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel)
		{
			// Cancel passes the value stored at start to RestoreSnapshot before finishing. Ok and right-click
			// finish without that call.
			nrt().RestoreSnapshot(StartRestorePoint);
			state.SetEnabled(true);
			return CommandResult.Done;
		}
		// Any other command ends the tool without restoring.
		return CommandResult.Done;
	}
}
