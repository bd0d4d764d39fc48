/*
 * Adds shear reinforcement or stair bars to elements picked in a 2D view, as an interactive tool
 * scenario. Either add command resets nine numeric inputs to their defaults and builds
 * reinforcement settings from a level and from WinMain.Building.GetWindow and GetWindowAlt, used
 * as the long and tie rebars. It then takes a document snapshot. GetItems builds the property
 * panel once and caches it in _vl, leaving out several items when the kind is StairBars. Each
 * PointTwoD pick applies the current values to the picked owner nodes and clears the cache; Ok or
 * right-click ends the tool. The file also holds a tolerant segment comparer and two small
 * settings classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using PrilaFens;
using DaDB.UI.Commands;
using Dialogs;
using DaDB.UI.PropertyItemValue;
using BuildingDB.Commands.Scenarios;
using devDept.Geometry;

internal sealed class ShearReinfScenario : ToolBase
{
    /// <summary>
    /// Cached property items; null means GetItems must rebuild them. ResetCore and each pick set it
    /// to null, so a change of ReinfKindValue shows in the panel on the next call.
    /// </summary>
    List<IPropertyItem> _vl;
    /// <summary>The history state when the command started; Cancel goes back to it.</summary>
    Snapshot _lastEleDesTyp;
    /// <summary>
    /// ResetCore replaces this object with a new instance, and the rebar items bind to it by
    /// property name, so _vl must be rebuilt after each replacement to point at the current one.
    /// </summary>
    internal ReinforcementSettings ReinfSettings;
    /// <summary>
    /// Numeric inputs, each with its unit mode; ResetCore writes these same default numbers back
    /// into the existing items rather than creating new ones.
    /// </summary>
    DoubleValueItem _lenBorAlo = new DoubleValueItem(200, AnnotationToolCommand.Standard);
    DoubleValueItem _cutWidFir = new DoubleValueItem(200, AnnotationToolCommand.Standard);
    /// <summary>
    /// The only input using the Factor mode; it starts at 0 while the other width and length inputs
    /// start at 200.
    /// </summary>
    DoubleValueItem _cutWidLas = new DoubleValueItem(0, AnnotationToolCommand.Factor);
    DoubleValueItem _spaPltBetLegLon = new DoubleValueItem(10, AnnotationToolCommand.Standard);
    DoubleValueItem _spaPltBetLegTra = new DoubleValueItem(10, AnnotationToolCommand.Standard);
    /// <summary>
    /// The two inputs in Literal mode, both defaulting to 2.
    /// </summary>
    DoubleValueItem _recTie = new DoubleValueItem(2, AnnotationToolCommand.Literal);
    DoubleValueItem _recLon = new DoubleValueItem(2, AnnotationToolCommand.Literal);
    DoubleValueItem _spaTieSta = new DoubleValueItem(30, AnnotationToolCommand.Standard);
    DoubleValueItem _spaTieEnd = new DoubleValueItem(30, AnnotationToolCommand.Standard);
    internal ShearReinfScenario(ToolContext context)
        : base(context, context.GetDocument())
    {
        // Rebars start null here; ResetCore swaps in settings that carry the building's window
        // rebars.
        ReinfSettings = new ReinforcementSettings(null, null, null);
    }
    public override string ToString()
    {
        return "AddNewShearReinf";
    }
    internal override void ResetCore()
    {
        // Restores the same values the field initialisers use, so every start of the tool begins
        // from them whatever was edited before.
        _lenBorAlo.ValueDouble = 200;
        _cutWidFir.ValueDouble = 200;
        _cutWidLas.ValueDouble = 0;
        _spaPltBetLegLon.ValueDouble = 10;
        _spaPltBetLegTra.ValueDouble = 10;
        _recTie.ValueDouble = 2;
        _recLon.ValueDouble = 2;
        _spaTieSta.ValueDouble = 30;
        _spaTieEnd.ValueDouble = 30;
        // The snapshot is cleared here and taken again by ExecuteCommand right after ResetCore
        // returns.
        _vl = null;
        _lastEleDesTyp = null;

        // The level named ShearReinfNameText is preferred. Failing that, the first
        // level is used, and First throws if the drawing has no levels.
        var frame = ((GetView() as StopLayout).GetDrawing().Levels.FirstOrDefault(b => b.GetName() == ComEleShearReinf.ShearReinfNameText));
        if (frame == null)
        {
            frame = ((GetView() as StopLayout).GetDrawing().Levels.First());
        }

        // A new settings object always starts with ReinfKindValue set to ShearReinf, which is why
        // the stair-bars command sets the kind only after calling ResetCore.
        ReinfSettings = new ReinforcementSettings(frame, WinMain.Building.GetWindow(), WinMain.Building.GetWindowAlt());
        Refresh();
    }

    internal override IEnumerable<ICommand> GetCommands()
    {
        // Of these six commands, CanExecuteCommand reports only the two add commands as
        // executable; UpdateCommandState enables and keeps open the other four.
        return new ICommand[] {
            ComEleShearReinf.AddNewShearReinf,
            ComEleShearReinf.AddNewStairBars,
            BuildingCommands.PointTwoD,
            CommonCommandsDa.Ok,
            CommonCommandsDa.Cancel,
            CommonCommandsDa.RightClick
        };
    }

    internal override IEnumerable<IPropertyItem> GetItems()
    {
        if (_vl == null)
        {
            // Items appear in the order added. For ShearReinf the panel has 14 items; for
            // StairBars, Rebar Type, Rebar Long, Cut Wid Fir, Rec Lon and Spa Tie End are left
            // out, leaving 9.
            _vl = new List<IPropertyItem>();
            _vl.Add(new PropertyItem2(DrawMode.Draw));
            if (ReinfSettings.ReinfKindValue.Kind != ReinfKind.StairBars)
            {
                // Bound to ReinforcementSettings.ReinfType by name, offering HatchMode.GetValues
                // as the choices.
                _vl.Add(new KeyedPropertyItem("Rebar Type", new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994766918)), "Rebar Type", "Rebar Type", StringDecoder.GetString(994766971), null),
                    ReinfSettings, nameof(ReinforcementSettings.ReinfType), typeof(HatchMode), false, true, HatchMode.GetValues(), false, "DesignArea", false));
            }

            if (ReinfSettings.ReinfKindValue.Kind != ReinfKind.StairBars)
            {
                // The long and tie rebar items both offer the drawing's RebarSizes list and write
                // through the RebarLong and RebarTie setters.
                _vl.Add(new KeyedPropertyItem("Rebar Long", new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994766892)), "Rebar Long", "Rebar Long", StringDecoder.GetString(994766971), null),
                    ReinfSettings, nameof(ReinforcementSettings.RebarLong), typeof(Rebar), false, true, (GetView() as StopLayout).GetDrawing().RebarSizes, false,
                    "DesignArea", false));
            }
            _vl.Add(new KeyedPropertyItem("Rebar Tie", new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994767081)), "Rebar Tie", "Rebar Tie", StringDecoder.GetString(994766971), null),
                    ReinfSettings, nameof(ReinforcementSettings.RebarTie), typeof(Rebar), false, true, (GetView() as StopLayout).GetDrawing().RebarSizes, false,
                    "DesignArea", false));
            // Numeric items edit the DoubleValueItem fields directly, so ExecuteCommand reads the
            // user's values from those same fields when a point is picked.
            _vl.Add(new PropertyItem("Spa Plt Bet Leg Lon", new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994767017)), StringDecoder.GetString(994801154), StringDecoder.GetString(994801154), StringDecoder.GetString(994766971), null), _spaPltBetLegLon, string.Empty, typeof(IDoubleForUI), false, true));
            _vl.Add(new PropertyItem("Cut Wid Las", new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994767682)), "Cut Wid Las", "Cut Wid Las", StringDecoder.GetString(994766971), null), _cutWidLas, string.Empty, typeof(IDoubleForUI), false, true));
            _vl.Add(new PropertyItem("Len Bor Alo", new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994767620)), StringDecoder.GetString(994810879), StringDecoder.GetString(994810879), StringDecoder.GetString(994767673), null), _lenBorAlo, string.Empty, typeof(IDoubleForUI), false, true));
            if (ReinfSettings.ReinfKindValue.Kind != ReinfKind.StairBars)
            {
                _vl.Add(new PropertyItem("Cut Wid Fir", new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994767832)), StringDecoder.GetString(994810879), StringDecoder.GetString(994810879), StringDecoder.GetString(994767757), null), _cutWidFir, string.Empty, typeof(IDoubleForUI), false, true));
            }

            _vl.Add(new PropertyItem("Rec Tie", new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994767787)), StringDecoder.GetString(994767452), StringDecoder.GetString(994767452), StringDecoder.GetString(994767673), null), _recTie, string.Empty, typeof(IDoubleForUI), false, true));
            if (ReinfSettings.ReinfKindValue.Kind != ReinfKind.StairBars)
            {
                _vl.Add(new PropertyItem("Rec Lon", new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994767473)), StringDecoder.GetString(994767452), StringDecoder.GetString(994767452), StringDecoder.GetString(994767757), null), _recLon, string.Empty, typeof(IDoubleForUI), false, true));
            }

            _vl.Add(new PropertyItem("Spa Tie Sta", new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994767567)), StringDecoder.GetString(994767584), StringDecoder.GetString(994767584), StringDecoder.GetString(994767673), null), _spaTieSta, string.Empty, typeof(IDoubleForUI), false, true));
            if (ReinfSettings.ReinfKindValue.Kind != ReinfKind.StairBars)
            {
                _vl.Add(new PropertyItem("Spa Tie End", new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994767532)), StringDecoder.GetString(994767584), StringDecoder.GetString(994767584), StringDecoder.GetString(994767757), null), _spaTieEnd, string.Empty, typeof(IDoubleForUI), false, true));
            }

            // Panel buttons wired to the Ok and Cancel commands that ExecuteCommand handles.
            _vl.Add(new ActionItem2(StringDecoder.GetString(994777250), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)), StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), null), false, CommonCommandsDa.Ok, null, ButtonStyle.NeedButton, StringDecoder.GetString(994777250)));
            _vl.Add(new ActionItem2(StringDecoder.GetString(994777867), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null), false, CommonCommandsDa.Cancel, null, ButtonStyle.NeedButton, StringDecoder.GetString(994777867)));

        }
        return _vl;
    }

    internal override bool CanExecuteCommand(CommandState mes)
    {
        // Only the two add commands with a StoryInfo parameter count as executable; every other
        // command, Ok and Cancel included, gets false here.
        if (mes.GetCommand() == ComEleShearReinf.AddNewShearReinf || mes.GetCommand() == ComEleShearReinf.AddNewStairBars)
        {
            if (mes.GetCommandParameter() is StoryInfo)
            {
                return true;
            }
        }
        return false;
    }
    internal override void UpdateCommandState(CommandState mes)
    {
        // Only these four are touched; commands outside the list keep whatever state they had.
        if (mes.GetCommand() == BuildingCommands.PointTwoD || mes.GetCommand() == CommonCommandsDa.Ok || mes.GetCommand() == CommonCommandsDa.Cancel || mes.GetCommand() == CommonCommandsDa.RightClick)
        {
            mes.SetEnabled(true);
            mes.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState mes)
    {
        if (mes.GetCommand() == ComEleShearReinf.AddNewShearReinf && mes.GetCommandParameter() is StoryInfo)
        {
            // Order matters: ResetCore clears _lastEleDesTyp, so the snapshot has to be taken
            // after it or Cancel would have nothing to restore.
            ResetCore();
            _lastEleDesTyp = GetDocument().TakeSnapshot();
            mes.SetEnabled(true);
            return CommandResult.Continue;
        }
        if (mes.GetCommand() == ComEleShearReinf.AddNewStairBars && mes.GetCommandParameter() is StoryInfo)
        {
            ResetCore();
            // Set after ResetCore because ResetCore's new settings default to ShearReinf; _vl is
            // null at this point, so the next GetItems builds the stair-bars layout.
            ReinfSettings.ReinfKindValue = new HatchMode(ReinfKind.StairBars);
            _lastEleDesTyp = GetDocument().TakeSnapshot();
            mes.SetEnabled(true);
            return CommandResult.Continue;
        }
        if (mes.GetCommand() == BuildingCommands.PointTwoD)
        {
            if (mes.GetCommandParameter() is ProfileSpec vall)
            {
                // When the first item is among the picked items, each distinct owner node gets one
                // call, so several items on one node add reinforcement once. For example, items a
                // and b on node N and c on node M, with first item a, give two calls: N and M.
                // Otherwise only the first item's owner is used.
                if (vall.GetItems() != null && vall.GetItems().Contains(vall.GetFirstKind()))
                {
                    var allPar = vall.GetItems().Select(p => p.GetOwnerNode()).Distinct();
                    foreach (var element in allPar)
                    {
                        // Each call gets the chosen kind, the pick's width and height, the current
                        // level, the numeric inputs and both rebars from the settings.
                        element.AddNewShearReinf(ReinfSettings.ReinfType.Kind, vall.GetWidth(), vall.GetHeight(),
                        WinMain.CurrentLevel, _lenBorAlo.ValueDouble, _cutWidFir.ValueDouble, _cutWidLas.ValueDouble,
                        _spaPltBetLegLon.ValueDouble, _recTie.ValueDouble, _recLon.ValueDouble, _spaTieSta.ValueDouble, _spaTieEnd.ValueDouble, ReinfSettings.RebarLong, ReinfSettings.RebarTie);
                    }
                }
                else
                {
                    vall.GetFirstKind().GetOwnerNode().AddNewShearReinf(ReinfSettings.ReinfType.Kind, vall.GetWidth(), vall.GetHeight(),
                    WinMain.CurrentLevel, _lenBorAlo.ValueDouble, _cutWidFir.ValueDouble, _cutWidLas.ValueDouble,
                    _spaPltBetLegLon.ValueDouble, _recTie.ValueDouble, _recLon.ValueDouble, _spaTieSta.ValueDouble, _spaTieEnd.ValueDouble, ReinfSettings.RebarLong, ReinfSettings.RebarTie);

                }

                mes.SetEnabled(true);
                // The tool stays active with Continue for further picks, and clearing the cache
                // makes the next GetItems rebuild the panel.
                _vl = null;
                return CommandResult.Continue;
            }
        }
        // Ok and right-click end the tool and keep every placement made since it started.
        if (mes.GetCommand() == CommonCommandsDa.Ok)
        {
            mes.SetEnabled(true);
            return CommandResult.Finished;
        }
        if (mes.GetCommand() == CommonCommandsDa.RightClick)
        {
            mes.SetEnabled(true);
            return CommandResult.Finished;
        }
        if (mes.GetCommand() == CommonCommandsDa.Cancel)
        {
            // Rolls the document back to the snapshot, undoing all placements made during this run
            // of the tool.
            GetDocument().RestoreSnapshot(_lastEleDesTyp);

            mes.SetEnabled(true);
            return CommandResult.Finished;
        }
        // Any other command, and PointTwoD without a ProfileSpec parameter, ends the tool without
        // restoring the snapshot.
        return CommandResult.Finished;
    }


}

/// <summary>
/// Two segments are equal when P0 matches P0 and P1 matches P1 within 1e-7; the same segment with
/// its ends swapped compares unequal.
/// </summary>
internal sealed class SegmentComparer : IEqualityComparer<Segment3D>
{
    public bool Equals(Segment3D x, Segment3D y)
    {
        return AnnotationToolCommand.AreEqual3D(x.P0, y.P0, 0.0000001) && AnnotationToolCommand.AreEqual3D(x.P1, y.P1, 0.0000001);
    }

    /// <summary>
    /// Equality allows a tolerance of 1e-7, so the hash is the same for every segment: segments
    /// that are close but not identical share a hash bucket and are compared with Equals.
    /// </summary>
    public int GetHashCode(Segment3D obj)
    {
        return 17;
    }

}

/// <summary>
/// X and Y offsets held as length-mode inputs, both starting at 0.
/// </summary>
internal sealed class OffsetSettings : ItemBase
{
    internal DoubleValueItem OffsetX;
    internal DoubleValueItem OffsetY;
    internal OffsetSettings() : base(true, true)
    {
        OffsetX = new DoubleValueItem(0, AnnotationToolCommand.Length);
        OffsetY = new DoubleValueItem(0, AnnotationToolCommand.Length);

    }
}

/// <summary>
/// Binding target for the panel's rebar items; each setter raises a change notification only when
/// the stored value changes.
/// </summary>
internal sealed class ReinforcementSettings : ItemBase
{
    internal HatchMode ReinfKindValue;
    internal Rebar RebarLongValue;
    internal Rebar RebarTieValue;

    /// <summary>
    /// The level argument is accepted but not kept; only the two rebars are stored, and the kind
    /// always starts as ShearReinf.
    /// </summary>
    internal ReinforcementSettings(BuildingLevel level, Rebar rebarLong, Rebar rebarTie) : base(true, true)
    {
        ReinfKindValue = new HatchMode(ReinfKind.ShearReinf);
        RebarLongValue = rebarLong;
        RebarTieValue = rebarTie;
    }

    public HatchMode ReinfType
    {
        get { return ReinfKindValue; }
        set
        {
            if (ReinfKindValue != value)
            {
                ReinfKindValue = value;
                // Listeners are notified under this literal text, so anything observing the change
                // must match the exact string.
                OnPropertyChanged("Rebar TYpe");
            }
        }
    }

    public Rebar RebarLong
    {
        get { return RebarLongValue; }
        set
        {
            // The comparison is by reference, so assigning an equal but distinct Rebar instance
            // still counts as a change and raises the notification.
            if (!ReferenceEquals(RebarLongValue, value))
            {
                RebarLongValue = value;
                OnPropertyChanged("Rebar Long");
            }
        }
    }

    public Rebar RebarTie
    {
        get { return RebarTieValue; }
        set
        {
            // Same reference rule as RebarLong; assigning null when the value is already null
            // raises nothing.
            if (!ReferenceEquals(RebarTieValue, value))
            {
                RebarTieValue = value;
                OnPropertyChanged("Rebar Tie");
            }
        }
    }
}
