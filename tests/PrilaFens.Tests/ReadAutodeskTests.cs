using System.Collections.Generic;
using System.IO;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Translators;
using devDept.Geometry;
using Xunit;

namespace PrilaFens.Tests
{
    /// <summary>
    /// The rules the drawing reader (004) and writer (005) apply to what they carry.
    /// </summary>
    public class ReadAutodeskTests
    {
        [Fact]
        public void CleanMTextDecodesTheSpecialCharacters()
        {
            Assert.Equal("45\u00B0 \u00B10.5 \u220520", ReadAutodesk.CleanMText("45%%d %%p0.5 %%c20"));
            Assert.Equal("90\u00B0 \u00B1 \u2205", ReadAutodesk.CleanMText("90%%D %%P %%C"));
            Assert.Equal("Under and over", ReadAutodesk.CleanMText("%%uUnder%%U and %%Oover%%o"));
            Assert.Equal("100%", ReadAutodesk.CleanMText("100%%%"));
            Assert.Equal("Brand\u00AE x \u00AE.", ReadAutodesk.CleanMText("Brand%%131 x %%131."));
            Assert.Equal("5\u00B5m", ReadAutodesk.CleanMText("5%%223m"));
            Assert.Equal("plain text", ReadAutodesk.CleanMText("plain text"));
        }

        [Fact]
        public void ApplyDimensionTextSplitsPrefixAndSuffixAroundTheMeasuredValue()
        {
            LinearDim dim = NewDim();
            ReadAutodesk.ApplyDimensionText(dim, "12.5", "L=<> mm");
            Assert.Equal("L=", dim.TextPrefix);
            Assert.Equal(" mm", dim.TextSuffix);
            Assert.Equal("12.5", dim.TextOverride);

            // Only the first "<>" splits; special characters of the parts are decoded.
            dim = NewDim();
            ReadAutodesk.ApplyDimensionText(dim, string.Empty, "%%c<>x<>y");
            Assert.Equal("\u2205", dim.TextPrefix);
            Assert.Equal("x<>y", dim.TextSuffix);
            Assert.Null(dim.TextOverride);

            // Without "<>" the override text sets neither prefix nor suffix.
            dim = NewDim();
            ReadAutodesk.ApplyDimensionText(dim, "7", "no marker");
            Assert.Equal(string.Empty, dim.TextPrefix);
            Assert.Equal(string.Empty, dim.TextSuffix);
            Assert.Equal("7", dim.TextOverride);
        }

        [Fact]
        public void ApplyDimensionTextStripsFormattingAndTakesTheWidthFactor()
        {
            LinearDim dim = NewDim();
            ReadAutodesk.ApplyDimensionText(dim, "{\\W0.8;%%c12}", null);
            Assert.Equal("\u220512", dim.TextOverride);
            Assert.Equal(0.8, dim.WidthFactor, 6);
        }

        [Fact]
        public void ReadingADrawingHandsOverWhatWasRead()
        {
            // The reading program's job: read the file, then put what was read into XPFData.
            var importer = new ReadAutodesk(Path.Combine(Path.GetTempPath(), "empty.dwg"), null, false, default(ReadAutodesk.hatchImportType));
            importer.DoWork();

            var data = XpfHandOverTests.RoundTrip(new XPF.XPFData(importer.Layers.ToArray(), importer.TextStyles.ToArray(), importer.LineTypes.ToArray(), importer.Entities, importer.Blocks.ToArray()));

            // The engine stand-in reads every drawing as empty.
            Assert.Empty(data.Layers);
            Assert.Empty(data.Entities);
            Assert.Empty(data.Blocks);
            Assert.False(data.IsFlatShot);
            ReadAutodesk.OnApplicationExit(null, null);
        }

        [Fact]
        public void WritingWritesEachExternalReferenceBlockToItsOwnFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "prilafens-write") + Path.DirectorySeparatorChar;
            var door = new BlockEx("Door") { ExportMode = WriteAutodesk.blockExportType.ExternalReferenceOverwrite };
            door.Entities.Add(new Line(new Point3D(0, 0, 0), new Point3D(1, 0, 0)) { LayerName = "0" });
            var window = new BlockEx("Window");
            window.Entities.Add(new Circle(Plane.XY, new Point3D(0, 0, 0), 0.5) { LayerName = "0" });

            var blocks = new BlockKeyedCollection { door, window };
            var layers = new LayerKeyedCollection { new Layer("0") };
            var textStyles = new TextStyleKeyedCollection { new TextStyle("Standard", "Arial") };
            var entities = new List<Entity>
            {
                new BlockReference(2, 0, 0, "Door", 1, 1, 1, 0) { LayerName = "0" },
                new BlockReference(5, 0, 0, "Window", 1, 1, 1, 0) { LayerName = "0" },
                new Line(new Point3D(0, 0, 0), new Point3D(10, 0, 0)) { LayerName = "0" }
            };

            var xrefPaths = new Dictionary<string, string>();
            var writer = new WriteAutodesk(folder + "plan.dwg", WriteAutodesk.versionType.Ac1027, folder, 1.0, false, false, lineWeightUnitsType.Millimeters, false);
            writer.pz(xrefPaths, null, entities, layers, blocks, textStyles, new LineTypeKeyedCollection(), linearUnitsType.Meters, default(attributeReferenceVisibilityType), null, null);

            Assert.Equal(new[] { "Door" }, new List<string>(xrefPaths.Keys));
            Assert.Equal(folder + "Door.dwg", xrefPaths["Door"]);
            ReadAutodesk.OnApplicationExit(null, null);
        }

        private static LinearDim NewDim()
        {
            return new LinearDim(Plane.XY, new Point3D(0, 0, 0), new Point3D(10, 0, 0), new Point3D(5, 2, 0), 1.0);
        }
    }
}
