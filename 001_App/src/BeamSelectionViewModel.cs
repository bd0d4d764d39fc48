/*
 * Drives an interactive placement tool. A story-level add command resets the tool and records the
 * document's current selection. Each picked 2D point then builds sections on the picked elements'
 * owner nodes, using the chosen section, the two offsets and the rotation angle. The fields are
 * shared between the property panel that GetItems builds and ExecuteCommand, so edits made in the
 * panel are read when the next point arrives. Ok and right-click end the tool, while Cancel first
 * restores the selection recorded at start.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Input;

using App.Views;

using BuildingDB.Commands.Scenarios;

using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;

using Dialogs;

internal sealed class BeamSelectionViewModel : ToolBase
{
    #region Fields
    /// <summary>
    /// Cached panel items; null means the next GetItems call rebuilds them, which ResetCore and
    /// each handled point both force.
    /// </summary>
    List<IComponentViewModel> _properties;
    internal BeamSectionState selection;
    /// <summary>
    /// Selection captured when the tool starts and written back on Cancel; it stays null until the
    /// start command has run.
    /// </summary>
    int? RealtimeModel;
    /// <summary>
    /// Starts from the compact-UI flag, and in compact mode GetItems shows no editor for it, so it
    /// keeps that value.
    /// </summary>
    ObservableFlag _isPoint = new ObservableFlag(UIChanger.IsCompact());
    ObservableFlag _ignoreIntersect = new ObservableFlag(false);
    /// <summary>
    /// Added to the picked point's GetWidth value before building: with a width of 1200 and an
    /// offset of 50 the build call receives 1250.
    /// </summary>
    DoubleValueItem _xAdditionPosition = new DoubleValueItem(0, AnnotationToolCommand.LengthMm);
    DoubleValueItem _yAdditionPosition = new DoubleValueItem(0, AnnotationToolCommand.LengthMm);
    DoubleValueItem _rotationZangle = new DoubleValueItem(0, AnnotationToolCommand.Angle);
    #endregion
    #region Constructors
    internal BeamSelectionViewModel(ToolContext revitModel) : base(revitModel, revitModel.GetDocument())
    {
        // Starts without a section; ResetCore replaces it with one looked up in the drawing.
        selection = new BeamSectionState(null);
    }
    public override string ToString()
    {
        return "铰接杆构建";
    }
    #endregion
    #region Methods
    /// <summary>
    /// Returns the tool to its defaults and picks the default section: the first result column
    /// whose name matches the beam name text, or else the first connection rule.
    /// </summary>
    internal override void ResetCore()
    {
        _isPoint.Val = UIChanger.IsCompact();

        _xAdditionPosition.ValueDouble = 0;
        _yAdditionPosition.ValueDouble = 0;
        _rotationZangle.ValueDouble = 0;

        _properties = null;

        RealtimeModel = null;

        string targetName = ComEleBeam.BeamNameText;

        NamedItem3 structurene = (GetLayout() as StopLayout).GetDrawing().ResultColumnsByCode().FirstOrDefault(x => x.GetName() == targetName);

        if (structurene == null)
        {
            // First throws InvalidOperationException when ConnectionRules is empty, so the drawing
            // must hold at least one rule whenever no name matches.
            structurene = (GetLayout() as StopLayout).GetDrawing().ConnectionRules.First();
        }

        BuildingLevel strandene = (GetLayout() as StopLayout).GetDrawing().DeflectionRules.FirstOrDefault(x => x.GetName() == ComEleBeam.BeamBraceNameText);

        if (strandene == null)
        {
            // This lookup also needs at least one deflection rule when no name matches, or First
            // throws.
            strandene = (GetLayout() as StopLayout).GetDrawing().DeflectionRules.First();
        }

        selection = new BeamSectionState(structurene);

        // Refresh comes after the selection is replaced, so it sees the new section.
        Refresh();
    }
    internal override IEnumerable<ICommand> GetCommands()
    {
        // Lists the commands the tool reacts to; CanExecuteCommand and UpdateCommandState then
        // decide for each one.
        return new ICommand[]
        {
            ComEleColumn.AddNewColumn,
            BuildingCommands.PointTwoD,
            CommonCommandsDa.Ok,
            CommonCommandsDa.Cancel,
            CommonCommandsDa.RightClick,
        };
    }

    internal override IEnumerable<IComponentViewModel> GetItems()
    {
        if (_properties == null)
        {
            _properties = new List<IComponentViewModel>();

            // Compact mode leaves out the add-point toggle, so the list holds eight items in
            // compact mode and nine otherwise.
            _properties.Add(new PropertyItem2(DrawMode.Draw));

            if (!UIChanger.IsCompact())
                _properties.Add(new PropertyItem("默认添加点", new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994763064)), "默认添加点", StringDecoder.GetString(994763245), StringDecoder.GetString(994763162), null), _isPoint, StringDecoder.GetString(994777145), typeof(bool), false, true));
            _properties.Add(new PropertyItem("忽略板交点", new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994763171)), "忽略板交点", StringDecoder.GetString(994762836), StringDecoder.GetString(994763162), null), _ignoreIntersect, StringDecoder.GetString(994777145), typeof(bool), false, true));
            // The choices are CalcerSource and ConnectionRules joined and sorted by name, and the
            // picked item is stored through selection.
            _properties.Add(new KeyedPropertyItem("选择区域", new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994762865)), "选择区域", "选择区域", StringDecoder.GetString(994762794), null), selection, "选择区域", typeof(NamedItem3), false, true, (GetLayout() as StopLayout).GetDrawing().CalcerSource.Concat<NamedItem3>((GetLayout() as StopLayout).GetDrawing().ConnectionRules).OrderBy(x => x.GetName()), false, StringDecoder.GetString(994812518), false));
            _properties.Add(new PropertyItem("横向偏移", new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994762952)), "横向偏移", "横向偏移", StringDecoder.GetString(994802098), null), _xAdditionPosition, string.Empty, typeof(IDoubleForUI), false, true));
            _properties.Add(new PropertyItem("纵向偏移", new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994762996)), "纵向偏移", "纵向偏移", StringDecoder.GetString(994802098), null), _yAdditionPosition, string.Empty, typeof(IDoubleForUI), false, true));
            _properties.Add(new PropertyItem("对截面弯曲", new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994762921)), "对截面弯曲", "对截面弯曲", StringDecoder.GetString(994762794), null), _rotationZangle, string.Empty, typeof(IDoubleForUI), false, true));
            _properties.Add(new ActionItem2("确定", new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)), "确定", StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), null), false, CommonCommandsDa.Ok, null, ButtonStyle.Primary, "确定"));
            _properties.Add(new ActionItem2("取消", new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), "取消", StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null), false, CommonCommandsDa.Cancel, null, ButtonStyle.Primary, "取消"));
        }

        return _properties;
    }
    /// <summary>
    /// Only AddNewColumn with a StoryInfo parameter passes here; every other command returns false.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState command)
    {
        if (command.GetCommand() == ComEleColumn.AddNewColumn && command.GetCommandParameter() is StoryInfo)
            return true;

        return false;
    }
    /// <summary>
    /// Enables the point, Ok, Cancel and right-click commands and keeps them open; other commands
    /// are left unchanged.
    /// </summary>
    internal override void UpdateCommandState(CommandState command)
    {
        if (command.GetCommand() == BuildingCommands.PointTwoD || command.GetCommand() == CommonCommandsDa.Ok || command.GetCommand() == CommonCommandsDa.Cancel || command.GetCommand() == CommonCommandsDa.RightClick)
        {
            command.SetEnabled(true);
            command.SetKeepOpen(true);
        }
    }
    internal override CommandResult ExecuteCommand(CommandState command)
    {
        _ = _xAdditionPosition.ValueDouble;
        // Order matters here: ResetCore clears RealtimeModel, so the selection is recorded only
        // after the reset.
        if (command.GetCommand() == ComEleColumn.AddNewColumn && command.GetCommandParameter() is StoryInfo)
        {
            ResetCore();

            this.RealtimeModel = this.GetDocument().GetSelection();
            command.SetEnabled(true);

            return CommandResult.Continue;
        }
        else if (command.GetCommand() == BuildingCommands.PointTwoD)
        {

            // A point that is not a ProfileSpec, or one that arrives with no section data, falls
            // through to the final Done.
            if (command.GetCommandParameter() is ProfileSpec realpoint)
            {
                if (selection.sectionData != null)
                {
                    // When the picked items include the first kind, every item is handled, not
                    // just the first.
                    if (realpoint.GetItems() != null && realpoint.GetItems().Contains(realpoint.GetFirstKind()))
                    {
                        // Warns once if any item has no foundations while add-point is off; those
                        // items are then skipped by the filter below.
                        if (realpoint.GetItems().Any(p => p.FoundationCount() == 0) && !_isPoint.Val)
                        {
                            _ = System.Windows.MessageBox.Show(StringDecoder.GetString(994763586), StringDecoder.GetString(994804196), MessageBoxButton.OK, MessageBoxImage.Warning);
                        }

                        // Distinct makes each owner node build only once, even when several picked
                        // items share it.
                        foreach (BuildingElement bounded in realpoint.GetItems().Where(p => p.FoundationCount() > 0 || _isPoint.Val).Select(p => p.GetOwnerNode()).Distinct())
                        {
                            bounded.CreateByHoleStrandSection(null, realpoint.GetWidth() + this._xAdditionPosition.ValueDouble, realpoint.GetHeight() + this._yAdditionPosition.ValueDouble, PrilaFens.WinMain.CurrentLevel, PrilaFens.WinMain.CurrentLevel, selection.Section, _rotationZangle.ValueDouble, _isPoint.Val, _ignoreIntersect.Val);
                        }

                    }
                    else if (realpoint.GetFirstKind().FoundationCount() > 0 || _isPoint.Val)
                    {
                        // Single-item path: builds only when the first kind has foundations or
                        // add-point is on, and otherwise warns.
                        realpoint.GetFirstKind().GetOwnerNode().CreateByHoleStrandSection(null, realpoint.GetWidth() + this._xAdditionPosition.ValueDouble, realpoint.GetHeight() + this._yAdditionPosition.ValueDouble, PrilaFens.WinMain.CurrentLevel, PrilaFens.WinMain.CurrentLevel, selection.Section, _rotationZangle.ValueDouble, _isPoint.Val, _ignoreIntersect.Val);
                    }
                    else
                    {
                        _ = System.Windows.MessageBox.Show(StringDecoder.GetString(994763586), StringDecoder.GetString(994804196), MessageBoxButton.OK, MessageBoxImage.Warning);
                    }

                    command.SetEnabled(true);
                    // Drop the cached property list so the next GetItems call rebuilds it.
                    _properties = null;
                    // Returning Continue rather than Done keeps the tool open for more points.
                    return CommandResult.Continue;
                }
            }

        }
        else if (command.GetCommand() == CommonCommandsDa.Ok)
        {
            command.SetEnabled(true);
            // Ok and right-click both end with Done and leave the current selection as it is,
            // unlike Cancel.
            return CommandResult.Done;
        }
        else if (command.GetCommand() == CommonCommandsDa.RightClick)
        {
            command.SetEnabled(true);

            return CommandResult.Done;
        }
        else if (command.GetCommand() == CommonCommandsDa.Cancel)
        {
            // Restores the selection captured at start; if the start command never ran, this
            // passes null.
            this.GetDocument().SetSelection(this.RealtimeModel);
            command.SetEnabled(true);
            return CommandResult.Done;
        }
        // Any other command also ends with Done.
        return CommandResult.Done;
    }
    #endregion
}
