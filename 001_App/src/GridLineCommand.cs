/*
 * Runs the AutoGridLines command against the first ordered step of the current StopLayout drawing;
 * it is the only command this tool reports, executes or enables. Depending on the command
 * parameter, that step's FirstSeries and DetailRows collections are either cleared and rebuilt
 * from two value arrays, or kept and renamed in ascending GetRateA order. The first flag decides
 * which axis is named with letters and which with numbers. Each name list is reversed unless its
 * own flag is set. Both collections are then rearranged and the view refreshed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;

internal sealed class GridLineCommand : ToolBase
{
    internal GridLineCommand(ToolContext context) : base(context, context.GetCommandHost())
    {
    }

    internal override IEnumerable<ICommand> GetCommands()
    {
        return new ICommand[] { ComGridLine.AutoGridLines };
    }

    internal override bool CanExecuteCommand(CommandState state)
    {
        if (state.GetCommand() == ComGridLine.AutoGridLines)
            return true;
        return false;
    }

    internal override void UpdateCommandState(CommandState state)
    {
        if (state.GetCommand() == ComGridLine.AutoGridLines)
        {
            state.SetEnabled(true);
            state.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState state)
    {
        if (state.GetCommand() == ComGridLine.AutoGridLines)
        {
            // The direct cast throws if the first ordered step is not a DimensionLayout, and the
            // as cast gives null if the view is not a StopLayout.
            var layout = (DimensionLayout)(GetView() as StopLayout).GetDrawing().OrderedSteps.First();
            var optionsWindow = (BoundsState)state.GetCommandParameter();

            // With the second flag set, existing lines are discarded and one line is built per
            // supplied value; otherwise only the names of existing lines change.
            if (optionsWindow.GetSecondFlag())
            {
                layout.FirstSeries.Clear();
                layout.DetailRows.Clear();

                var namesX = new List<string>();
                var namesY = new List<string>();
                // CreateArrayLetters(n - 1) returns exactly n names, so each axis gets one name
                // per value; with 3 first values and 2 second values this gives A, B, C and 1, 2.
                if (!optionsWindow.GetFirstFlag())
                {
                    foreach (var name in CreateArrayLetters(optionsWindow.GetFirstValues().Length - 1))
                    {
                        namesX.Add(name);
                    }
                    for (var i = 1; i <= optionsWindow.GetSecondValues().Length; i++)
                    {
                        namesY.Add(i.ToString());
                    }
                }
                else
                {
                    for (var i = 1; i <= optionsWindow.GetFirstValues().Length; i++)
                    {
                        namesX.Add(i.ToString());
                    }
                    foreach (var name in CreateArrayLetters(optionsWindow.GetSecondValues().Length - 1))
                    {
                        namesY.Add(name);
                    }
                }
                // Reversal puts the last name first, so A, B, C becomes C, B, A when matched
                // against the values in their given order.
                if (!optionsWindow.GetThirdFlag())
                    namesX.Reverse();
                if (!optionsWindow.GetFourthFlag())
                    namesY.Reverse();

                // namesY and namesX are indexed in step with the value arrays, which is why each
                // list was built from the same array length.
                for (var i = 0; i < optionsWindow.GetSecondValues().Length; i++)
                {
                    new Candle(layout.DetailRows, (GetView() as StopLayout).GetDrawing(), layout, namesY[i], optionsWindow.GetSecondValues()[i], 10d, true, AggregateMode.Vertical);
                }
                for (var i = 0; i < optionsWindow.GetFirstValues().Length; i++)
                {
                    new Candle(layout.FirstSeries, (GetView() as StopLayout).GetDrawing(), layout, namesX[i], optionsWindow.GetFirstValues()[i], 10d, true, AggregateMode.Horizontal);
                }
            }
            else
            {
                // Sorting by GetRateA fixes which existing line gets which name, regardless of the
                // order the collection holds them in.
                var arrSpacings = layout.FirstSeries.OrderBy(x => x.GetRateA()).ToArray();
                var arrStories = layout.DetailRows.OrderBy(x => x.GetRateA()).ToArray();
                var namesYY = new List<string>();
                var namesZZ = new List<string>();
                if (!optionsWindow.GetFirstFlag())
                {
                    foreach (var name in CreateArrayLetters(arrSpacings.Length - 1))
                    {
                        namesYY.Add(name);
                    }
                    for (var i = 1; i <= arrStories.Length; i++)
                    {
                        namesZZ.Add(i.ToString());
                    }
                }
                else
                {
                    for (var i = 1; i <= arrSpacings.Length; i++)
                    {
                        namesYY.Add(i.ToString());
                    }
                    foreach (var name in CreateArrayLetters(arrStories.Length - 1))
                    {
                        namesZZ.Add(name);
                    }
                }
                if (!optionsWindow.GetThirdFlag())
                    namesYY.Reverse();
                if (!optionsWindow.GetFourthFlag())
                    namesZZ.Reverse();
                for (var i = 0; i < arrSpacings.Length; i++)
                {
                    arrSpacings[i].SetName(namesYY[i]);
                }
                for (var i = 0; i < arrStories.Length; i++)
                {
                    arrStories[i].SetName(namesZZ[i]);
                }
            }

            // Runs after both branches, so rebuilt and renamed collections alike are rearranged
            // before Refresh.
            layout.ArrangeDescending(layout.FirstSeries, false, false);
            layout.ArrangeDescending(layout.DetailRows, false, false);
            Refresh();
            state.SetEnabled(true);
        }
        return CommandResult.None;
    }

    /// <summary>
    /// Returns length + 1 names: A to Z, then AA to AZ, then BA to BZ and so on; for example,
    /// length 27 yields A through Z, then AA and AB. A negative length, as from an empty value
    /// array, yields none.
    /// </summary>
    private string[] CreateArrayLetters(int length)
    {
        List<string> names = new List<string>();
        string add = string.Empty;
        char letter = 'A';
        for (; length >= 0; length--)
        {
            names.Add(add + letter.ToString());
            letter++;
            if (letter > 'Z')
            {
                if (add == string.Empty)
                {
                    add = "A";
                }
                else
                {
                    var old = add[add.Length - 1];
                    add = add.Remove(add.Length - 1) + ((char)(old + 1)).ToString();
                }
                letter = 'A';
            }
        }
        return names.ToArray();
    }
}
