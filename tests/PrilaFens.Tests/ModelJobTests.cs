using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using CSiAPIv1;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Xunit;

// One test at a time: Mono's loader has crashed the test host when test classes loaded the program's references on
// several threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrilaFens.Tests
{
    /// <summary>
    /// The model's tools, dialogs and ribbon handlers dispatch on WPF routed commands and
    /// read the building model (AnnotationToolCommand), neither of which loads under Mono; what runs here is the plan
    /// view's snap index, the static selection set's save and apply and the named sets' read-back.
    /// </summary>
    public class ModelJobTests
    {
        // UC_Plan_D2 (Draw, Model1_MouseLeftButtonDown, ResetObjectSnaps): the plan view saves its snap index
        // after drawing, adds the construction lines, then each drawn segment as a temporary snap line; a reset rolls
        // back to the saved state and adds the construction lines again.
        [Fact]
        public void PlanViewSnapsToDrawnSegmentsUntilReset()
        {
            var snaps = new SnapIndex(true);
            snaps.SaveState();
            snaps.AddLine(new Line(0, 0, 0, 10, 10, 0), null, false, DrawMode2.Temporary);

            snaps.AddLine(new Line(0, 10, 0, 10, 0, 0), null, false, DrawMode2.Temporary);

            Assert.Equal(new[] { new Point3D(5, 5, 0) }, snaps.GetIntersectionPoints().Select(p => p.Item1));
            Assert.Contains(snaps.GetEndPoints(), p => p.Item1.Equals(new Point3D(0, 10, 0)));

            snaps.RestoreState();
            snaps.AddLine(new Line(0, 0, 0, 10, 10, 0), null, false, DrawMode2.Temporary);

            Assert.Empty(snaps.GetIntersectionPoints());
            Assert.Equal(new[] { new Point3D(0, 0, 0), new Point3D(10, 10, 0) }, snaps.GetEndPoints().Select(p => p.Item1).OrderBy(p => p.X));
        }

        // The snap rules the views rest on (AnalysisDrawing.DrawGridLayer, DrawMemberAnalysis): member outlines go
        // in without end snaps but still cross, parallel lines do not cross, a crossing carries both sources' tags,
        // and clearing the level's snaps drops its lines, ends and every crossing it took part in.
        [Fact]
        public void SnapRulesForMembersLevelsAndParallels()
        {
            var snaps = new SnapIndex(false);
            snaps.AddLine(new Line(0, 0, 0, 10, 0, 0), null, true, DrawMode2.Member);
            snaps.AddLine(new Line(0, 5, 0, 10, 5, 0), null, false, DrawMode2.Level);
            snaps.AddLine(new Line(5, -5, 0, 5, 10, 0), null, false, DrawMode2.Level);

            Assert.DoesNotContain(snaps.GetEndPoints(), p => p.Item2 == DrawMode2.Member);
            Assert.Equal(new[] { (new Point3D(5, 0, 0), DrawMode2.Member | DrawMode2.Level), (new Point3D(5, 5, 0), DrawMode2.Level) },
                snaps.GetIntersectionPoints().OrderBy(p => p.Item1.Y));
            Assert.Equal(new[] { (new Point3D(3, 0, 0), false) }, snaps.GetPerpendicularSnaps(new Point3D(3, 2, 0), DrawMode2.Member));

            snaps.RemoveFlagged(DrawMode2.Level);

            Assert.Empty(snaps.GetIntersectionPoints());
            Assert.Empty(snaps.GetEndPoints());
            Assert.Single(snaps.GetPerpendicularSnaps(new Point3D(3, 2, 0), DrawMode2.Member | DrawMode2.Level));
        }

        // btn_Select_SaveStatic_Click, then SelectedObjectItem.CreateInEtabs: the static set keeps the
        // outlines of the picked areas, goes through the project's file (Serializer.SerializeToFile) and, applied,
        // selects in ETABS the area under the outline it kept. The file is read back with ReadFromBytes, the reader of
        // the same layout: ReadFromFile names the WPF ErrorDialog in its catch, so it cannot compile under Mono.
        [Fact]
        public void StaticSelectionSetSurvivesTheFileAndSelectsItsArea()
        {
            var set = new GeometryContainer("0") { Label = "Core slabs" };
            set.PointGroups = new List<List<Point3D>> { Square(1, 1, 3, 1) };
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".set");
            GeometryContainer read;
            try
            {
                Serializer.SerializeToFile(file, set, 3);
                read = Serializer.ReadFromBytes<GeometryContainer>(File.ReadAllBytes(file), out byte type, out _, out _, out _);
                Assert.Equal(3, type);
            }
            finally { File.Delete(file); }
            var model = new cSapModel();
            foreach (var name in new[] { "A1", "A2" }) model.Store.Areas[name] = new StoredArea();
            var data = new EtabsData2();
            data.Routes.Add(("A1", Square(0, 0, 3, 4), "Slab", 0, "", ""));
            data.Routes.Add(("A2", Square(10, 0, 3, 4), "Slab", 0, "", ""));

            read.ApplySelection(SelectMode.Select, model, data);

            Assert.Equal("Core slabs", read.Label);
            Assert.Equal(set.Id, read.Id);
            Assert.True(model.Store.Areas["A1"].Selected);
            Assert.False(model.Store.Areas["A2"].Selected);
        }

        // btn_Save_SelectionSet, then the model's NamedGroups (which the sets' box lists): a named set that Save
        // writes into the sets' folder comes back, by its name and with its conditions' picks, when the model
        // reads the saved sets; a file of another kind in the folder is passed over, as Delete passes it over.
        [Fact]
        public void SavedNamedSetsReadBackFromTheirFolder()
        {
            var set = new ItemGroup(null, "Cores");
            set.SetItems(new List<ItemState> { new ItemState("Story", true, false, new[] { "S1", "S2" }) });
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            ItemGroup[] read;
            try
            {
                Serializer.SerializeToFile(Path.Combine(folder, "Cores.set"), set, 3, 1, 0, 0);
                File.WriteAllText(Path.Combine(folder, "Cores.txt"), string.Empty);

                read = ItemGroup.ReadSaved(folder, ".set");
            }
            finally { Directory.Delete(folder, true); }

            ItemGroup back = Assert.Single(read);
            Assert.Equal("Cores", back.Name);
            Assert.Equal(new[] { "S1", "S2" }, back.GetNames());
        }

        private static List<Point3D> Square(double x, double y, double z, double size) => new List<Point3D>
        {
            new Point3D(x, y, z), new Point3D(x + size, y, z), new Point3D(x + size, y + size, z), new Point3D(x, y + size, z)
        };

        private sealed class ToolHost : ToolContext
        {
            internal ToolHost(CalcerContext history) : base(history) { }
            internal void Add(ScenarioCommandBase tool) => AddCommand(tool);
        }

        /// <summary>A placement tool's shape: each pick records a step and keeps the tool running; the third throws.</summary>
        private sealed class PickTool : ScenarioCommandBase
        {
            private readonly CalcerContext history;
            private int picks;
            internal PickTool(ToolContext host, CalcerContext history) : base(host, history) { this.history = history; }
            internal override bool CanExecuteCommand(CommandState state) => true;
            internal override void UpdateCommandState(CommandState state) { }
            internal override IEnumerable<System.Windows.Input.ICommand> GetCommands() => new System.Windows.Input.ICommand[0];
            internal override CommandResult ExecuteCommand(CommandState state)
            {
                history.Record(() => { }, () => { });
                if (++picks == 3) throw new InvalidOperationException();
                return CommandResult.Continue;
            }
        }

        // The placement tools through ToolContext.OnExecuteCommand: each pick of a running tool tells the
        // history's watchers, so the main window draws it; a tool that throws is dropped, its last pick rolled back and
        // its earlier picks closed as one undo step.
        [Fact]
        public void RunningToolIsDrawnEachPickAndClosedWhenItThrows()
        {
            var history = new CalcerContext();
            history.Commit();
            int changes = 0;
            history.Changed += (s, e) => changes++;
            var host = new ToolHost(history);
            host.Add(new PickTool(host, history));

            host.OnExecuteCommand(new CommandState(null, null, null, false));
            host.OnExecuteCommand(new CommandState(null, null, null, false));
            Assert.Equal(2, changes);
            host.OnExecuteCommand(new CommandState(null, null, null, false));

            Assert.Null(host.GetActiveCommand());
            Assert.Equal(2, history.GetCurrentIndex());
            Assert.Contains(history.StopPoints, p => p.Id == 2);
        }

        // The building model's views (FrameAnalysis, RegionBuilder2 over ChangeNotifyingCalcerWrapper) present their
        // inner host as their own: each is the same host as itself and its inner host, and not as an unrelated one.
        [Fact]
        public void WrappedHostIsSameOnlyAsItselfAndItsInnerHost()
        {
            var view = (FrameAnalysis)FormatterServices.GetUninitializedObject(typeof(FrameAnalysis));
            var inner = new EmptyDataSource(new Dialogs.ICalcerHost[0]);
            typeof(ChangeNotifyingCalcerWrapper).GetField("inner", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(view, inner);
            Dialogs.ICalcerHost host = view;

            Assert.False(host.IsSameHost(new EmptyDataSource(new Dialogs.ICalcerHost[0])));
            Assert.True(host.IsSameHost(inner));
            Assert.True(host.IsSameHost(view));
        }

        // The building model's units (AnnotationToolCommand.Units): a mass given in kN-sec2/mm or kip-sec2/in converts by
        // its size in the registry's own N-sec2/cm unit (1 kip is 4448.2216152605 N, 1 in is 2.54 cm).
        [Fact]
        public void MassUnitsConvertByTheirSizeInNewtonUnits()
        {
            var units = new UnitRegistry();

            Assert.Equal(units.Hectopond.Weight * 1e4, units.Kilopond.Weight, 9);
            Assert.Equal(units.Hectopond.Weight * 4448.2216152605 / 2.54, units.TonneForce.Weight, 9);
        }

        // The model's radian unit (AnnotationToolCommand.Paired, over Units.Radian) shows the radian's own name, not the
        // revolution's "rev".
        [Fact]
        public void RadianUnitIsShownByItsOwnName()
        {
            var units = new UnitRegistry();

            Assert.Equal("radian", units.CreateFromFactorUnit("angle", units.Radian).GetText());
        }

        // The views' region dimension (RegionDimensionGraphic): graphics with the same fields and the same segments in
        // two lists are equal, so they hash alike and a view's cache finds the one already drawn.
        [Fact]
        public void RegionDimensionsWithTheSameSegmentsHashAlike()
        {
            var region = new Region(new LinearPath(new[] { new Point3D(0, 0, 0), new Point3D(4, 0, 0), new Point3D(4, 3, 0), new Point3D(0, 0, 0) }));
            var segment = (new Segment2D(0, 0, 4, 0), 4.0, false);
            var first = new RegionDimensionGraphic("area", null, region, 0, true, 2, 1, 1, 6, "b", "", "t", new List<(Segment2D, double, bool)> { segment }, System.Drawing.Color.Red);
            var second = new RegionDimensionGraphic("area", null, region, 0, true, 2, 1, 1, 6, "b", "", "t", new List<(Segment2D, double, bool)> { segment }, System.Drawing.Color.Red);

            Assert.Equal(first.GetHashCode(), second.GetHashCode());
        }

        // The drawn surfaces' end and wall segments (SegmentComparer): segments matched within 1e-7 hash alike, so a
        // hash set or Distinct compares them and keeps one.
        [Fact]
        public void SegmentsWithinTheToleranceHashAlike()
        {
            var comparer = new SegmentComparer();

            Assert.Equal(comparer.GetHashCode(new Segment3D(0, 0, 0, 4, 0, 0)), comparer.GetHashCode(new Segment3D(0, 0, 0, 4 + 1e-9, 0, 0)));
        }
    }
}
