/*
 * Sizes added top and bottom bars for a set of chosen beams. The AddedBars command, given a
 * non-empty parameter list, resets the tool, takes a restore point and stores the matching frame
 * items in arrAlls. Ok then reads each beam's required top and bottom values at its first and last
 * station from the main window's data, subtracts the area of the bars already held in its 12-slot
 * bar array, and writes back bar counts for four added-bar groups. Cancel rolls the model back to
 * the restore point. Ok relies on AddedBars having run first, because arrAlls is only filled
 * there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PrilaFens;
using DaDB.UI;
using DaDB.UI.Commands;

internal sealed class RebarSizingCommand : ToolBase
{
    /// <summary>
    /// Beams chosen by the last AddedBars command; Ok walks this array, and it stays null until
    /// AddedBars has run.
    /// </summary>
    private FramePlanItem[] arrAlls;
    /// <summary>
    /// Cached property list: GetItems builds it once, and ResetState sets it to null so the next
    /// GetItems call rebuilds it.
    /// </summary>
    private List<Dialogs.IPropertyItem> listPropertyItems;
    /// <summary>
    /// Bound to the bool property item built in GetItems; when true, Ok takes the required values
    /// from Ridges (Item4 and Item9) instead of Pieces (Item4 and Item6).
    /// </summary>
    private ObservableFlag su_Val = new ObservableFlag(false);
    private DoubleValueItem rot = new DoubleValueItem(100.0, AnnotationToolCommand.Standard);

    internal RebarSizingCommand(ToolContext b)
        : base(b, b.nrt())
    {
    }

    /// <inheritdoc />
    public override string ToString()
    {
        return StringDecoder.GetString(994774454);
    }

    /// <inheritdoc />
    internal override void ResetState()
    {
        // Clearing both the cache and the restore point lets a new AddedBars start with a fresh
        // panel and a fresh snapshot.
        listPropertyItems = null;
        StartRestorePoint = null;
        Refresh();
    }

    /// <inheritdoc />
    internal override IEnumerable<ICommand> GetCommands()
    {
        return new ICommand[] { BuildingDB.Commands.Scenarios.ComBeamRebar.AddedBars, CommonCommandsDa.Ok, CommonCommandsDa.Cancel, CommonCommandsDa.RightClick };
    }

    /// <inheritdoc />
    internal override IEnumerable<Dialogs.IPropertyItem> GetItems()
    {
        // Built only on first use after a reset, so repeated calls return the same list instance.
        if (listPropertyItems == null)
        {
            listPropertyItems = new List<Dialogs.IPropertyItem>
            {
                new PropertyItem2(DrawMode.Offset)

                ,new PropertyItem(StringDecoder.GetString(994747687), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994747849)), StringDecoder.GetString(994822593), StringDecoder.GetString(994747687), StringDecoder.GetString(994778409), null), su_Val, StringDecoder.GetString(994777145), typeof(bool), false, true)

                ,new ActionItem2(StringDecoder.GetString(994777250), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)), StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), null), false, CommonCommandsDa.Ok, null, ButtonStyle.Primary, StringDecoder.GetString(994777250))
                ,new ActionItem2(StringDecoder.GetString(994777867), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null), false, CommonCommandsDa.Cancel, null, ButtonStyle.Primary, StringDecoder.GetString(994777867))
            };
        }

        return listPropertyItems;
    }

    /// <inheritdoc />
    internal override bool CanExecuteCommand(CommandState comPar)
    {
        // Only AddedBars is allowed, and only when its parameter is an enumerable with at least
        // one element; every other command gets false here.
        if (comPar.GetCommand() == BuildingDB.Commands.Scenarios.ComBeamRebar.AddedBars)
        {
            IEnumerable<object> elem;
            if ((elem = comPar.GetCommandParameter() as IEnumerable<object>) != null &&
                elem.Any())
            {
                return true;
            }
        }
        return false;
    }

    /// <inheritdoc />
    internal override void UpdateCommandState(CommandState comPar)
    {
        // Ok, Cancel and RightClick are always enabled, and each keeps the tool open after it
        // runs.
        if (comPar.GetCommand() == CommonCommandsDa.Ok || comPar.GetCommand() == CommonCommandsDa.Cancel || comPar.GetCommand() == CommonCommandsDa.RightClick)
        {
            comPar.SetEnabled(true);
            comPar.SetKeepOpen(true);
        }
    }

    /// <inheritdoc />
    internal override CommandResult ExecuteCommand(CommandState comPar)
    {
        object sender;

        if (comPar.GetCommand() == BuildingDB.Commands.Scenarios.ComBeamRebar.AddedBars)
        {
            sender = comPar.GetCommandParameter();
            IEnumerable<object> ds;
            if ((ds = sender as IEnumerable<object>) != null && ds.Any())
            {
                ResetState();
                // Saves the state that Cancel restores through RestoreSnapshot.
                StartRestorePoint = nrt().TakeRestorePoint();
                // Only the chosen beams are kept: frame items whose key is a NodeMerger contained
                // in the command parameter and for which IsColumn() is false.
                arrAlls = WinMain.MBuilding.GetAllItems().Where(pp => pp is FramePlanItem s && !s.IsColumn() && s.GetPrimaryKey() is NodeMerger && ds.Contains(s.GetPrimaryKey())).Cast<FramePlanItem>().ToArray();
                comPar.SetEnabled(true);

                return CommandResult.Reload;
            }
        }
        if (comPar.GetCommand() == CommonCommandsDa.Ok)
        {
            ArrayValue va;
            List<NodeMerger> models = new List<NodeMerger>();
            bool noResults = false;

            // Without data or designed frames no beam is processed, and noResults selects the
            // first message below.
            if (WinMain.winMainThis.EtabsData != null && WinMain.winMainThis.EtabsData.DesignedFrames.Any())
            {
                foreach (FramePlanItem rebar in arrAlls)
                {
                    // Finds the layer entry whose value equals the beam's identity key; a miss
                    // yields a default pair with a null Value, which sets noResults while the loop
                    // goes on with the remaining beams.
                    var df = WinMain.winMainThis.EtabsData.Layers.Where(kv => kv.Value == rebar.GetPrimaryKey().GetIdentityKey()).FirstOrDefault();
                    if (df.Value != null)
                    {
                        // Reads the stored bar array; if none exists, a 12-slot array of nulls is
                        // used, which fails the first int check below, so that beam lands in
                        // models and nothing is written for it.
                        if ((va = WinMain.MBuilding.ukf(rebar.GetPrimaryKey(), new CalcerKey[] { NodeMerger.BarArray })) == null)
                        {
                            va = new ArrayValue(new object[12]);
                        }
                        // Rows for this layer; the smallest and largest station in Item2 give the
                        // beam's start and end.
                        var fl = WinMain.winMainThis.EtabsData.Pieces.Where(sf => sf.Item1 == df.Key).ToArray();
                        if (CollectionHelpers.dnc(fl))
                        {
                            double minStation = fl.Min(t => t.Item2);
                            double maxStation = fl.Max(t => t.Item2);

                            // Where several rows share a station, the largest Item4 (top) and
                            // Item6 (bottom) value is taken.
                            double topStart = WinMain.winMainThis.EtabsData.Pieces.Where(t => t.Item1 == df.Key && t.Item2 == minStation).Max(t => t.Item4);
                            double bottomStart = WinMain.winMainThis.EtabsData.Pieces.Where(t => t.Item1 == df.Key && t.Item2 == minStation).Max(t => t.Item6);
                            double topEnd = WinMain.winMainThis.EtabsData.Pieces.Where(t => t.Item1 == df.Key && t.Item2 == maxStation).Max(t => t.Item4);
                            double bottomEnd = WinMain.winMainThis.EtabsData.Pieces.Where(t => t.Item1 == df.Key && t.Item2 == maxStation).Max(t => t.Item6);

                            if (su_Val.Val)
                            {
                                topStart = WinMain.winMainThis.EtabsData.Ridges.Where(t => t.Item1 == df.Key && t.Item2 == minStation).Max(t => t.Item4);
                                bottomStart = WinMain.winMainThis.EtabsData.Ridges.Where(t => t.Item1 == df.Key && t.Item2 == minStation).Max(t => t.Item9);
                                topEnd = WinMain.winMainThis.EtabsData.Ridges.Where(t => t.Item1 == df.Key && t.Item2 == maxStation).Max(t => t.Item4);
                                bottomEnd = WinMain.winMainThis.EtabsData.Ridges.Where(t => t.Item1 == df.Key && t.Item2 == maxStation).Max(t => t.Item9);
                            }

                            // Slots 0 and 1 hold the count and diameter of the existing top bars;
                            // each bar's area is π·d²/4 divided by 100, written as π·d²/400.
                            // Example: 2 bars of 16 give 2·π·256/400 ≈ 4.02, which is taken off
                            // both topStart and topEnd.
                            if (va.GetValues()[0] is int ver)
                            {
                                if (va.GetValues()[1] is int top1d)
                                {
                                    topStart -= ver * Math.PI * top1d * top1d / 400;
                                    topEnd -= ver * Math.PI * top1d * top1d / 400;
                                }
                                else
                                {
                                    // Whenever a slot is not an int, the beam's key is recorded in
                                    // models and the beam is skipped, so its stored array keeps
                                    // its old values.
                                    models.Add((NodeMerger)rebar.GetPrimaryKey());
                                    continue;
                                }
                            }
                            else
                            {
                                models.Add((NodeMerger)rebar.GetPrimaryKey());
                                continue;
                            }
                            // Slots 2 and 3 hold the existing bottom bars; their area is taken off
                            // bottomStart and bottomEnd in the same way.
                            if (va.GetValues()[2] is int bott1)
                            {
                                if (va.GetValues()[3] is int bott1d)
                                {
                                    bottomStart -= bott1 * Math.PI * bott1d * bott1d / 400;
                                    bottomEnd -= bott1 * Math.PI * bott1d * bott1d / 400;
                                }
                                else
                                {
                                    models.Add((NodeMerger)rebar.GetPrimaryKey());
                                    continue;
                                }
                            }
                            else
                            {
                                models.Add((NodeMerger)rebar.GetPrimaryKey());
                                continue;
                            }
                            // Slots 4, 6, 8 and 10 receive counts for the diameters in slots 5, 7,
                            // 9 and 11, covering top start, bottom start, top end and bottom end.
                            // Each count is the ceiling of 0.97 times the remainder divided by one
                            // bar's area, and never below 0. Example: a remainder of 6.0 with
                            // diameter 12 gives 5.82 / 1.131 ≈ 5.15, rounded up to 6; a negative
                            // remainder gives 0.
                            if (va.GetValues()[5] is int rq6)
                            {
                                va.GetValues()[4] = (int)Math.Max(0, Math.Ceiling(topStart * 0.97 / (Math.PI * rq6 * rq6 / 400)));
                            }
                            else
                            {
                                models.Add((NodeMerger)rebar.GetPrimaryKey());
                                continue;
                            }
                            // Bottom bars at the start: the count goes to slot 6, using the
                            // diameter in slot 7.
                            if (va.GetValues()[7] is int t2d)
                            {
                                va.GetValues()[6] = (int)Math.Max(0, Math.Ceiling(bottomStart * 0.97 / (Math.PI * t2d * t2d / 400)));
                            }
                            else
                            {
                                models.Add((NodeMerger)rebar.GetPrimaryKey());
                                continue;
                            }
                            // Top bars at the end: the count goes to slot 8, using the diameter in
                            // slot 9.
                            if (va.GetValues()[9] is int rq3)
                            {
                                va.GetValues()[8] = (int)Math.Max(0, Math.Ceiling(topEnd * 0.97 / (Math.PI * rq3 * rq3 / 400)));
                            }
                            else
                            {
                                models.Add((NodeMerger)rebar.GetPrimaryKey());
                                continue;
                            }
                            // Bottom bars at the end: the count goes to slot 10, using the
                            // diameter in slot 11.
                            if (va.GetValues()[11] is int b4d)
                            {
                                va.GetValues()[10] = (int)Math.Max(0, Math.Ceiling(bottomEnd * 0.97 / (Math.PI * b4d * b4d / 400)));
                            }
                            else
                            {
                                models.Add((NodeMerger)rebar.GetPrimaryKey());
                                continue;
                            }

                            // Reached only when all eight int checks pass; the values are copied
                            // into a new array (ToArray) before being stored on the key.
                            rebar.GetPrimaryKey().SetCalcerLiteral(NodeMerger.BarArray, false, new ArrayValue(va.GetValues().ToArray()));
                        }
                    }
                    else
                    {
                        noResults = true;
                    }
                }
            }
            else
            {
                noResults = true;
            }
            // noResults takes precedence; the second message appears only when noResults is false
            // and dnb(models) holds.
            if (noResults)
            {
                MessageBox.Show(StringDecoder.GetString(994747874), StringDecoder.GetString(994805244), MessageBoxButton.OK,
                        MessageBoxImage.Hand);
            }
            else if (CollectionHelpers.dnb(models))
            {
                MessageBox.Show(StringDecoder.GetString(994747469), StringDecoder.GetString(994805244), MessageBoxButton.OK,
                        MessageBoxImage.Hand);
            }

            // Ok reports success whether or not a message was shown, and the tool stays open.
            comPar.SetEnabled(true);
            return CommandResult.Succeeded;
        }
        if (comPar.GetCommand() == CommonCommandsDa.Cancel)
        {
            // Rolls back to the snapshot taken when AddedBars ran, discarding any counts written
            // by Ok since then.
            nrt().RestoreSnapshot(StartRestorePoint);
            comPar.SetEnabled(true);
            return CommandResult.Succeeded;
        }
        else if (comPar.GetCommand() == CommonCommandsDa.RightClick)
        {
            // RightClick changes nothing; it only enables the command and reports success.
            comPar.SetEnabled(true);
            return CommandResult.Succeeded;
        }

        // Any other command falls through and reports success without acting.
        return CommandResult.Succeeded;
    }
}
