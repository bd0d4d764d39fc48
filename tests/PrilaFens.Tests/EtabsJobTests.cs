using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using CSiAPIv1;
using devDept.Geometry;
using Xunit;

namespace PrilaFens.Tests
{
    /// <summary>
    /// The ETABS jobs through the CSI API stand-in (stubs/CSiAPI), from the first call of each handler that needs
    /// no window.
    /// </summary>
    public class EtabsJobTests
    {
        // ExAPI and ExGrids: the factors every coordinate is scaled by come from the model's
        // database units, toward centimetres and kilogram-force.
        [Fact]
        public void ExportScalesReadFromModelUnits()
        {
            var model = new cSapModel();
            model.SetPresentUnits_2(eForce.kN, eLength.m, eTemperature.C);

            Assert.True(ArgumentPairReader.GetUnitConversionFactors(model, out double length, out double force));

            Assert.Equal(100.0, length);
            Assert.Equal(100000.0 / 980.665, force, 9);
        }

        // The same read when the model's units cannot be read (no model attached): the factors stay at 1 and the read
        // says it failed, so they are not taken for the model's own.
        [Fact]
        public void ExportScalesReportUnreadableModelUnits()
        {
            Assert.False(ArgumentPairReader.GetUnitConversionFactors(null, out double length, out double force));

            Assert.Equal(1.0, length);
            Assert.Equal(1.0, force);
        }

        // ExAPI: the storeys above the base go to ETABS with the heights they are built with, in ETABS's length
        // unit, so the elevations read back are the ones the export checks (the base plus each storey's height).
        [Fact]
        public void ExportSendsTheStoreyHeights()
        {
            var model = new cSapModel();
            model.SetPresentUnits_2(eForce.kN, eLength.m, eTemperature.C);
            var set = new PrilaFens.ScaleNormalizer();
            ArgumentPairReader.GetUnitConversionFactors(model, out set.Scale2, out double force);
            string[] names = { "S1", "S2" };
            double[] heights = new[] { Storey(300), Storey(350) }.Select(set.NormalizeY).ToArray();
            var master = new bool[2]; var similar = new string[2]; var splice = new bool[2]; var spliceHeight = new double[2]; var color = new int[2];

            Assert.Equal(0, model.Story.SetStories_2(-100 / set.Scale2, 2, ref names, ref heights, ref master, ref similar, ref splice, ref spliceHeight, ref color));

            Assert.True(ArgumentPairReader.ReadStoryLevelsCsi(model, set.Scale2, force, out var levels));
            Assert.Equal(new[] { -100.0, 200, 550 }, levels.Select(level => level.Item4));
        }

        private static FrameAnalysis Storey(double height)
        {
            var storey = (FrameAnalysis)FormatterServices.GetUninitializedObject(typeof(FrameAnalysis));
            typeof(FrameAnalysis).GetField("BaseHeight", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(storey, height);
            return storey;
        }

        // btn_EtabsSelect_Click: a picked area selects the ETABS area whose outline holds it, the other
        // stays unselected. (Picked frames go through AnnotationToolCommand, whose type needs WPF: not under Mono.)
        [Fact]
        public void SelectMarksAreaHoldingPickedArea()
        {
            var model = new cSapModel();
            foreach (var name in new[] { "A1", "A2" }) model.Store.Areas[name] = new StoredArea();
            var data = new EtabsData2();
            data.Routes.Add(("A1", Square(0, 0, 3, 4), "Slab", 0, "", ""));
            data.Routes.Add(("A2", Square(10, 0, 3, 4), "Slab", 0, "", ""));

            NamedGuid.SelectFramesAndAreas(
                new List<Segment3D>(),
                new List<List<Point3D>> { Square(1, 1, 3, 1) },
                SelectMode.Select, model, data);

            Assert.True(model.Store.Areas["A1"].Selected);
            Assert.False(model.Store.Areas["A2"].Selected);
        }

        private static List<Point3D> Square(double x, double y, double z, double size) => new List<Point3D>
        {
            new Point3D(x, y, z), new Point3D(x + size, y, z), new Point3D(x + size, y + size, z), new Point3D(x, y + size, z)
        };
    }
}
