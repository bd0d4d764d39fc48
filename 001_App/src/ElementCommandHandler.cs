/*
 * Turns the foundation elements handed to ConvertToMat into mats built from their hatch regions,
 * and can also add design strips. ConvertToMat clears state, takes a restore point and stores the
 * elements from the command parameter. Ok or RightClick then goes through those elements and
 * resolves their cached kind source, contour, width, rebars and dimensions. It builds a mat from
 * each hatch region and, depending on two option flags, design strips along the hatch bands and
 * weights. Cancel hands the stored restore point back to RestoreSnapshot, and the cached property
 * list is rebuilt after each command.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using devDept.Geometry;
using Dialogs;

internal sealed class ElementCommandHandler : ToolBase
{
    #region Fields

    /// <summary>
    /// Elements captured by ConvertToMat; null before that and after ResetState, in which case Ok
    /// and RightClick change nothing.
    /// </summary>
    IEnumerable<FoundationElement> obj;
    /// <summary>
    /// Cached property items; null tells GetItems to build them again.
    /// </summary>
    private List<IPropertyItem> _pr;
    /// <summary>
    /// Target of the two boolean property items and read by the Ok branch; ResetState keeps an
    /// existing instance, so checkbox choices survive a new ConvertToMat.
    /// </summary>
    internal DesignStripOptions options;
    #endregion

    internal ElementCommandHandler(ToolContext b) : base(b, b.nrt())
    {
        options = new DesignStripOptions();
    }

    #region Properties

    public override string ToString()
    {
        return this.GetType().Name;
    }
    #endregion

    /// <summary>
    /// Clears the element selection, the cached items and the restore point, then calls Refresh;
    /// options is only recreated if it is null.
    /// </summary>
    internal override void ResetState()
    {
        obj = null;
        options ??= new();
        _pr = null;
        StartRestorePoint = null;
        this.Refresh();
    }

    /// <summary>
    /// ExecuteCommand and UpdateCommandState compare incoming commands against these instances with
    /// ==.
    /// </summary>
    internal override IEnumerable<ICommand> GetCommands() => [
        BuildingDB.Commands.Scenarios.ComConvertToMat.ConvertToMat
        , BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD
        , MelteRen.UI.Commands.CommonCommandsDa.Ok
        , MelteRen.UI.Commands.CommonCommandsDa.Cancel, MelteRen.UI.Commands.CommonCommandsDa.RightClick
        ];

    /// <summary>
    /// Built once and cached; the two boolean items bind by member name to DesignStripEnabled and
    /// DesignStrip2Enabled on options, and the two action items raise Ok and Cancel.
    /// </summary>
    internal override IEnumerable<IPropertyItem> GetItems()
    {
        if (this._pr is null)
        {
            this._pr = new();
            this._pr.Add(new PropertyItem2(DrawMode.Select));
            this._pr.Add(new PropertyItem("Designate Foundation Contents", new CalcerDescriptor(new ResourceKey(1, "Designate Contents of MAT"), "---PropertyDescription_DesignateContentsOfMat", "Default Group", "Property", default), this.options, nameof(this.options.DesignStripEnabled), typeof(bool), false, true));
            this._pr.Add(new PropertyItem("Force Opening Shrink to Center", new CalcerDescriptor(new ResourceKey(1, "Shrink Opening to Center"), "---PropertyDescription_Shrink", "Default Group", "Property", default), this.options, nameof(this.options.DesignStrip2Enabled), typeof(bool), false, true));
            this._pr.Add(new ActionItem2("Insert Point", new CalcerDescriptor(new ResourceKey(1, "Point Selection"), "Insert Point", "Default Group", "Property", default), false, MelteRen.UI.Commands.CommonCommandsDa.Ok, null, ButtonStyle.Command, "Insert Point"));
            this._pr.Add(new ActionItem2("Empty Points", new CalcerDescriptor(new ResourceKey(1, "Empty Point Selection"), "Empty Points", "Default Group", "Property", default), false, MelteRen.UI.Commands.CommonCommandsDa.Cancel, null, ButtonStyle.Command, "Empty Points"));

        }
        return this._pr;
    }

    #region Methods
    /// <summary>
    /// Only ConvertToMat passes, and only when its parameter is a non-empty sequence whose first
    /// item is a FoundationElement; later items are not checked here.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState b)
    {

        if (b.GetCommandParameter() is IEnumerable<object> kOs && kOs is not null && kOs.Any() && kOs.First() is FoundationElement ob && b.GetCommand() == BuildingDB.Commands.Scenarios.ComConvertToMat.ConvertToMat)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The four follow-up commands are enabled and kept open; ConvertToMat is left as it is.
    /// </summary>
    internal override void UpdateCommandState(CommandState b)
    {
        if (b.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD)
        {
            b.SetEnabled(true);
            b.SetKeepOpen(true);

        }
        else if (b.GetCommand() == MelteRen.UI.Commands.CommonCommandsDa.Ok)
        {
            b.SetEnabled(true);
            b.SetKeepOpen(true);
        }
        else if (b.GetCommand() == MelteRen.UI.Commands.CommonCommandsDa.Cancel)
        {
            b.SetEnabled(true);
            b.SetKeepOpen(true);
        }
        else if (b.GetCommand() == MelteRen.UI.Commands.CommonCommandsDa.RightClick)
        {
            b.SetEnabled(true);
            b.SetKeepOpen(true);
        }
    }
    internal override CommandResult ExecuteCommand(CommandState b)
    {
        if (b.GetCommand() == BuildingDB.Commands.Scenarios.ComConvertToMat.ConvertToMat)
        {
            // ResetState runs first because it nulls StartRestorePoint, so the restore point must
            // be taken after it.
            this.ResetState();
            // The captured value is handed back to RestoreSnapshot on Cancel.
            this.StartRestorePoint = nrt().TakeRestorePoint();
            if ((b.GetCommandParameter() is IEnumerable<object> kOs) && (kOs is not null) && (kOs.Any()) && (kOs.First() is FoundationElement ob))
                this.obj = kOs.Where(o => o is FoundationElement).Cast<FoundationElement>().ToArray();
            b.SetEnabled(true);
            _pr = null;
            return CommandResult.Skp;
        }
        else if (b.GetCommand() == MelteRen.UI.Commands.CommonCommandsDa.Ok || b.GetCommand() == MelteRen.UI.Commands.CommonCommandsDa.RightClick)
        {
            if (obj is not null)
            {
                foreach (var item in obj)
                {
                    var ba1 = item.GetSourceInfo();
                    // Finds the ujj() entry whose Spec owner node is this element's source info,
                    // by reference; First throws if there is none.
                    var baa = PrilaFens.WinMain.MBuilding.ujj().Where(f => (object)f.Spec.GetOwnerNode() == (object)ba1).First();
                    // The hatch is found by reference identity with the element; FirstOrDefault
                    // returns null when none matches, and such an element is skipped.
                    var p = baa.GetElements().Where(w => (object)w.GetPrimaryKey() == (object)item).FirstOrDefault() as HatchFill;
                    if (p is null)
                        continue;
                    // The element's kind source, contour and width, then the contour's upstream
                    // and left rebars and their Operator dimensions; each cast throws if the
                    // cached value has another type.
                    BoundaryOwner css = (BoundaryOwner)baa.ResolveCached(item, new[] { IKindedElement.LabelLiteral });
                    Contour ax = (Contour)baa.ResolveCached(item, new[] { ProfileKey.IdentityLiteral });
                    double j = (double)baa.ResolveCached(item, new[] { FoundationElement.WidthKey });
                    Rebar kx = (Rebar)baa.ResolveCached(ax, new[] { Contour.UpstreamNode });
                    Rebar ky = (Rebar)baa.ResolveCached(ax, new[] { Contour.LeftNode });
                    Dimension sr = (Dimension)baa.ResolveCached(kx, new[] { Rebar.Operator });
                    Dimension sy = (Dimension)baa.ResolveCached(ky, new[] { Rebar.Operator });
                    // Elevation comes from the first corner point, so CornerPoints must not be
                    // empty.
                    var elevation = item.CornerPoints.First().GetCachedHead();

                    foreach (RegionEntry tmr in p.Regions)
                    {

                        // Every region point gets the first corner's elevation as its third value.
                        var pps = tmr.GetRegion().GetPointsForBb().Select(pt => new WeightedEntry(pt.X, pt.Y, item.CornerPoints.First().GetCachedHead(), 0));
                        var mz = ba1.BuildFoundMat(ax, 0, ArgKind.KN, pps.ToArray());
                        // SetMat and Recalculate run once for each region whose BuildFoundMat
                        // result is not null.
                        if (mz is not null)
                        {
                            item.SetMat(mz);
                            item.Recalculate();
                        }
                    }

                    if (options.DesignStripEnabled)
                    {
                        foreach (var (_, list) in p.Bands)
                        {
                            // Polyline from each segment's P0 plus the last segment's P1: segments
                            // A→B and B→C give A, B, C; list.Last throws on an empty band.
                            var labr = new List<Point3D>([.. list.Select(pp => new Point3D(pp.P0.X, pp.P0.Y, 0))]);
                            var ld = list.Last();
                            labr.Add(new Point3D(ld.P1.X, ld.P1.Y, 0));
                            // The width is split evenly, so j = 2.0 passes 1.0 and 1.0.
                            ba1.BuildDesignStripPoly(j / 2, j / 2, sr, css.Kind, StripKind.Mid, [.. labr.Select(pmmr => new WeightedEntry(pmmr.X, pmmr.Y, elevation, 0))]);

                        }
                    }
                    if (options.DesignStrip2Enabled)
                    {
                        foreach (var (ping, iad) in p.Weights)
                        {
                            var pkx = new List<Point3D>([
                                new Point3D(ping.P0.X, ping.P0.Y, 0),
                                new Point3D(ping.P1.X, ping.P1.Y, 0)
                            ]);
                            // Uses the other strip kind: DesignStripB when css.Kind is
                            // DesignStripA, otherwise DesignStripA; iad is split evenly like the
                            // width above.
                            ba1.BuildDesignStripPoly(iad / 2, iad / 2, sy, css.Kind != ElementKind.DesignStripA ? ElementKind.DesignStripA : ElementKind.DesignStripB, StripKind.Mid, [.. pkx.Select(pmmr => new WeightedEntry(pmmr.X, pmmr.Y, elevation, 0))]);
                        }
                    }
                }
            }


            b.SetEnabled(true);
            // Clearing the cache makes the next GetItems call build fresh items.
            _pr = null;

            return CommandResult.Ddef;
        }
        else if (b.GetCommand() == MelteRen.UI.Commands.CommonCommandsDa.Cancel)
        {
            // Cancel passes the value captured when the command started back to RestoreSnapshot.
            nrt().RestoreSnapshot(StartRestorePoint);
            b.SetEnabled(true);
            return CommandResult.Ddef;
        }

        // Any other command is ignored and returns Ddef.
        return CommandResult.Ddef;
    }

    #endregion
}
