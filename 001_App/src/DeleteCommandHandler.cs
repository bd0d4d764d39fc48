/*
 * A tool for the delete command that accepts either one model object or a collection of objects.
 * For a single object, CanExecuteCommand runs a trial delete and then reverts the context. For a
 * collection, the tool records where each affected annotation sits, deletes the objects in passes
 * until a pass adds no steps, and re-anchors those annotations with a split anchor once their
 * connection is gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;

internal sealed class DeleteCommandHandler : ToolBase
{
	internal DeleteCommandHandler(ToolContext toolContext)
		: base(toolContext, toolContext.GetContext())
	{
	}

	public sealed override string ToString()
	{
		return StringDecoder.GetString(994835995);
	}

	internal sealed override IEnumerable<ICommand> GetCommands()
	{
		return new ICommand[1] { BuildingDB.Commands.Scenarios.ComDelete.Delete };
	}

	internal sealed override bool CanExecuteCommand(CommandState state)
	{
		if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComDelete.Delete)
		{
			if (state.GetCommandParameter() is ModelObject modelObject)
			{
				// The step count is recorded so the trial Delete below can be reverted whatever
				// its outcome.
				int num = (GetHost() as StopLayout).GetContext().GetStepCount();
				if (modelObject.Delete())
				{
					(GetHost() as StopLayout).GetContext().RevertTo(num);
					return true;
				}
				(GetHost() as StopLayout).GetContext().RevertTo(num);
				return false;
			}
			// Any non-empty collection is reported as executable without a trial delete.
			if (state.GetCommandParameter() is IEnumerable<object> enumerable && enumerable.Any())
			{
				return true;
			}
		}
		return false;
	}

	internal sealed override void UpdateCommandState(CommandState state)
	{
		if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComDelete.Delete)
		{
			state.SetEnabled(true);
			state.SetKeepOpen(true);
		}
	}

	internal sealed override CommandResult ExecuteCommand(CommandState state)
	{
		if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComDelete.Delete)
		{
			// A single Placement is never deleted directly; filters are removed through the model
			// rather than deleted. (Placement read as the annotation's anchor, AnnotationAnchor: it has the
			// story offsets, head and level index SetSplitAnchor matches; ModelObject is any model node, so
			// a single non-anchor object reaches the delete.)
			if (state.GetCommandParameter() is ModelObject modelObject && !(modelObject is AnnotationAnchor))
			{
				if (modelObject is FilterContext filter)
				{
					GetModel().RemoveFilter(filter);
				}
				else
				{
					modelObject.Delete();
				}
			}
			else if (state.GetCommandParameter() is IEnumerable<object> source && source.Any())
			{
				// These are the unverified scene objects in the selection; IsEligibleSibling uses
				// them to find anchors on surviving owners whose connection leads to an owner
				// being removed.
				object[] removed = source.Where((object entry) => entry is SceneObject sceneObject && !sceneObject.IsVerified()).ToArray();
				AnnotationAnchor[] array = (from owner in (GetHost() as StopLayout).GetDrawing().GetObjects()
						from child in owner.GetChildren()
						where IsEligibleSibling(child, removed)
						select child).Cast<AnnotationAnchor>().Distinct().ToArray();
				Dictionary<Annotation, (BuildingElement, double, double, BuildingLevel, int)> dictionary = new Dictionary<Annotation, (BuildingElement, double, double, BuildingLevel, int)>();
				// Positions are captured before anything is deleted, while each anchor still
				// resolves its offsets, cached level and effective head against its story.
				foreach (Annotation item in array.Where((AnnotationAnchor placement) => placement.GetOwner() is Annotation).Select((AnnotationAnchor placement) => placement.GetOwner())
					.Cast<Annotation>())
				{
					BuildingElement item2 = item.GetSourceInfo();
					StoryInfo story = item2.GetBuilding().GetCommand().ElementRules.FirstOrDefault((StoryInfo s) => s.GetChildrenCache().Contains<object>(item2));
					double item3 = item.GetAnchor().ComputeOffsetX(story, false);
					double item4 = item.GetAnchor().ComputeOffsetY(story, false);
					int item5 = item.GetAnchor().GetCachedLevel();
					BuildingLevel item6 = item.GetAnchor().GetEffectiveHead();
					dictionary[item] = (item2, item3, item4, item6, item5);
				}
				int num;
				// Deleting one object can remove others, so passes repeat until one leaves the
				// step count unchanged; example: a pass from 10 to 13 triggers another pass, and a
				// pass that starts and ends at 13 stops the loop.
				do
				{
					num = GetContext().GetStepCount();
					// Objects already removed by an earlier pass are skipped, and anchors are
					// excluded from the deletions.
					object[] array2 = source.Where((object entry) => entry is ModelObject candidate && !candidate.IsRemoved() && !(entry is AnnotationAnchor)).ToArray();
					foreach (ModelObject obj2 in array2)
					{
						if (obj2 is FilterContext filterContext)
						{
							GetModel().RemoveFilter(filterContext);
						}
						else
						{
							obj2.Delete();
						}
					}
					foreach (KeyValuePair<Annotation, (BuildingElement, double, double, BuildingLevel, int)> item7 in dictionary.ToArray())
					{
						AnnotationAnchor attached = item7.Key.GetAnchor();
						// An annotation is re-anchored only after its anchor has lost its
						// connection or the far end; the others wait for a later pass.
						if (attached.Connection == null || attached.Connection.GetOppositePlacement() == null)
						{
							item7.Key.SetSplitAnchor(item7.Value.Item1, item7.Value.Item1, item7.Value.Item2, item7.Value.Item3, item7.Value.Item4, item7.Value.Item5);
							dictionary.Remove(item7.Key);
						}
					}
				}
				while (num < GetContext().GetStepCount());
			}
			ResetCore();
			state.SetEnabled(true);
			return CommandResult.Finished;
		}
		return CommandResult.Finished;
	}

	private static bool IsEligibleSibling(object item, object[] removed)
	{
		// This is true only for a live anchor whose own owner survives while the owner at the
		// other end of its connection is being removed.
		if (item is AnnotationAnchor placement && !placement.IsRemoved() && placement.Connection != null && placement.GetOwner() != null && !placement.GetOwner().IsRemoved() && !removed.Contains(placement.GetOwner()))
		{
			AnnotationAnchor opposite = placement.Connection.GetOppositePlacement();
			if (opposite != null && opposite.GetOwner() != null)
			{
				return removed.Contains(opposite.GetOwner());
			}
		}
		return false;
	}
}
