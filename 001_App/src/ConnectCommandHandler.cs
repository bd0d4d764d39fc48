using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

internal sealed class ConnectCommandHandler : ToolBase
{
	internal ConnectCommandHandler(ToolContext context) : base(context, context.GetHost())
	{
	}
	public override string ToString()
	{
		return StringDecoder.GetString(994774034);
	}
	internal override IEnumerable<ICommand> GetCommands()
	{
		return new ICommand[]
		{
			global::BuildingDB.Commands.Scenarios.ComConnect.Connect
		};
	}
	internal override bool CanExecuteCommand(CommandState state)
	{
		if (state.GetCommand() == global::BuildingDB.Commands.Scenarios.ComConnect.Connect)
		{
			IEnumerable<object> enumerable = state.GetCommandParameter() as IEnumerable<object>;
			if (enumerable != null && Enumerable.Any(enumerable))
			{
				return true;
			}
		}
		return false;
	}
	internal override void UpdateCommandState(CommandState state)
	{
		if (state.GetCommand() == global::BuildingDB.Commands.Scenarios.ComConnect.Connect)
		{
			state.SetEnabled(true);
			state.SetKeepOpen(true);
		}
	}
	internal override CommandResult ExecuteCommand(CommandState state)
	{
		if (state.GetCommand() == global::BuildingDB.Commands.Scenarios.ComConnect.Connect)
		{
			IEnumerable<object> enumerable = state.GetCommandParameter() as IEnumerable<object>;
			if (enumerable != null && Enumerable.Any(enumerable))
			{
				IEnumerable<NodeMerger> members = Enumerable.Cast<NodeMerger>(Enumerable.Distinct(Enumerable.Where(enumerable, x =>
				{
					NodeMerger merger = x as NodeMerger;
					return merger != null && !merger.IsDeleted() && merger.HasSameKey();
				})));
				List<NodeMerger> list = new List<NodeMerger>();
				using (IEnumerator<StoryInfo> enumerator = GetFaTarget().UIListStories.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						StoryInfo story = enumerator.Current;
						IEnumerable<NodeMerger> pair = Enumerable.Except<NodeMerger>(Enumerable.Where<NodeMerger>(members, x => Enumerable.Contains<SceneObject>(story.GetDescendantItems(), x)), list);
						if (Enumerable.Count<NodeMerger>(pair) == 2)
						{
							NodeMerger first = Enumerable.First<NodeMerger>(pair);
							NodeMerger second = Enumerable.Last<NodeMerger>(pair);
							double projStart;
							double projEnd;
							if (Math.Abs(first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers) - first.GetEnd().GetX(story, PrilaFens.WinMain.ApplyReshapers)) > 1E-05)
							{
								projStart = -(first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers) - second.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers)) * (first.GetEnd().GetX(story, PrilaFens.WinMain.ApplyReshapers) - first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers)) / Math.Pow(first.GetEnd().GetX(story, PrilaFens.WinMain.ApplyReshapers) - first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers), 2.0);
								projEnd = -(first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers) - second.GetEnd().GetX(story, PrilaFens.WinMain.ApplyReshapers)) * (first.GetEnd().GetX(story, PrilaFens.WinMain.ApplyReshapers) - first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers)) / Math.Pow(first.GetEnd().GetX(story, PrilaFens.WinMain.ApplyReshapers) - first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers), 2.0);
							}
							else
							{
								projStart = -(first.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers) - second.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers)) * (first.GetEnd().GetY(story, PrilaFens.WinMain.ApplyReshapers) - first.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers)) / Math.Pow(first.GetEnd().GetY(story, PrilaFens.WinMain.ApplyReshapers) - first.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers), 2.0);
								projEnd = -(first.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers) - second.GetEnd().GetY(story, PrilaFens.WinMain.ApplyReshapers)) * (first.GetEnd().GetY(story, PrilaFens.WinMain.ApplyReshapers) - first.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers)) / Math.Pow(first.GetEnd().GetY(story, PrilaFens.WinMain.ApplyReshapers) - first.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers), 2.0);
							}
							double distStart = Math.Sqrt(Math.Pow(first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers) - second.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers) + (first.GetEnd().GetX(story, PrilaFens.WinMain.ApplyReshapers) - first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers)) * projStart, 2.0) + Math.Pow(first.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers) - second.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers) + (first.GetEnd().GetY(story, PrilaFens.WinMain.ApplyReshapers) - first.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers)) * projStart, 2.0));
							double distEnd = Math.Sqrt(Math.Pow(first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers) - second.GetEnd().GetX(story, PrilaFens.WinMain.ApplyReshapers) + (first.GetEnd().GetX(story, PrilaFens.WinMain.ApplyReshapers) - first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers)) * projEnd, 2.0) + Math.Pow(first.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers) - second.GetEnd().GetY(story, PrilaFens.WinMain.ApplyReshapers) + (first.GetEnd().GetY(story, PrilaFens.WinMain.ApplyReshapers) - first.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers)) * projEnd, 2.0));
							if (distStart < 1E-05 && distEnd < 1E-05)
							{
								break;
							}
							double ratioFirst = ((first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers) - second.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers)) * (second.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers) - second.GetEnd().GetY(story, PrilaFens.WinMain.ApplyReshapers)) - (first.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers) - second.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers)) * (second.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers) - second.GetEnd().GetX(story, PrilaFens.WinMain.ApplyReshapers))) / ((first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers) - first.GetEnd().GetX(story, PrilaFens.WinMain.ApplyReshapers)) * (second.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers) - second.GetEnd().GetY(story, PrilaFens.WinMain.ApplyReshapers)) - (first.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers) - first.GetEnd().GetY(story, PrilaFens.WinMain.ApplyReshapers)) * (second.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers) - second.GetEnd().GetX(story, PrilaFens.WinMain.ApplyReshapers)));
							double ratioSecond = -((first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers) - first.GetEnd().GetX(story, PrilaFens.WinMain.ApplyReshapers)) * (first.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers) - second.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers)) - (first.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers) - first.GetEnd().GetY(story, PrilaFens.WinMain.ApplyReshapers)) * (first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers) - second.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers))) / ((first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers) - first.GetEnd().GetX(story, PrilaFens.WinMain.ApplyReshapers)) * (second.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers) - second.GetEnd().GetY(story, PrilaFens.WinMain.ApplyReshapers)) - (first.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers) - first.GetEnd().GetY(story, PrilaFens.WinMain.ApplyReshapers)) * (second.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers) - second.GetEnd().GetX(story, PrilaFens.WinMain.ApplyReshapers)));
							if (double.IsNaN(ratioFirst) || double.IsInfinity(ratioFirst) || double.IsNaN(ratioSecond) || double.IsInfinity(ratioSecond))
							{
								break;
							}
							list.Add(first);
							list.Add(second);
							if (ratioFirst < 0.5)
							{
								first.GetStart().SetXY(story, first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers) + ratioFirst * (first.GetEnd().GetX(story, PrilaFens.WinMain.ApplyReshapers) - first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers)), first.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers) + ratioFirst * (first.GetEnd().GetY(story, PrilaFens.WinMain.ApplyReshapers) - first.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers)));
							}
							else
							{
								first.GetEnd().SetXY(story, first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers) + ratioFirst * (first.GetEnd().GetX(story, PrilaFens.WinMain.ApplyReshapers) - first.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers)), first.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers) + ratioFirst * (first.GetEnd().GetY(story, PrilaFens.WinMain.ApplyReshapers) - first.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers)));
							}
							if (ratioSecond < 0.5)
							{
								second.GetStart().SetXY(story, second.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers) + ratioSecond * (second.GetEnd().GetX(story, PrilaFens.WinMain.ApplyReshapers) - second.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers)), second.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers) + ratioSecond * (second.GetEnd().GetY(story, PrilaFens.WinMain.ApplyReshapers) - second.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers)));
							}
							else
							{
								second.GetEnd().SetXY(story, second.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers) + ratioSecond * (second.GetEnd().GetX(story, PrilaFens.WinMain.ApplyReshapers) - second.GetStart().GetX(story, PrilaFens.WinMain.ApplyReshapers)), second.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers) + ratioSecond * (second.GetEnd().GetY(story, PrilaFens.WinMain.ApplyReshapers) - second.GetStart().GetY(story, PrilaFens.WinMain.ApplyReshapers)));
							}
						}
					}
				}
			}
			Refresh();
			state.SetEnabled(true);
			return CommandResult.None;
		}
		return CommandResult.None;
	}
}
