using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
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

        // The DWG export (005 writes what DwgWrite handed over) and import (btn_GhostDwg/btn_ArchDwg -> DwgRead -> 004 reads the
        // file into XPFData).
        [Fact]
        public void ADrawingWrittenByTheWritingProgramReadsBackIntoTheSameDrawing()
        {
            // What the main program hands to the writing program (005): two layers, a text style, a block and a line,
            // a circle, a text and a reference to the block.
            var door = new Block("Door", new Point3D(1, 0, 0));
            door.Entities.Add(new Line(new Point3D(0, 0, 0), new Point3D(0.9, 0, 0)) { LayerName = "0" });
            var handed = XpfHandOverTests.RoundTrip(new XPF.XPFData(
                new[] { new Layer("0"), new Layer("Walls", Color.Red) },
                new[] { new TextStyle("Notes", "Tahoma", FontStyle.Regular, 0.8) },
                new LinePattern[0],
                new Entity[]
                {
                    new Line(new Point3D(0, 0, 0), new Point3D(10, 0, 0)) { LayerName = "Walls" },
                    new Circle(Plane.XY, new Point3D(3, 4, 0), 1.5) { LayerName = "0" },
                    new Text(Plane.XY, new Point3D(1, 1, 0), "Room 1", 0.25) { LayerName = "Walls", StyleName = "Notes" },
                    new BlockReference(5, 2, 0, "Door", 1, 1, 1, Math.PI / 2) { LayerName = "0" }
                },
                new[] { door }));

            // The writing program's job: put what it was handed into its model and write the model with the settings it
            // uses. Its model is a WPF control, which Mono can't load (nor WriteAutodeskParams, which holds it), so the
            // model's collections are filled here as the program fills them, the writer gets the program's settings as
            // WriteAutodeskParams hands them on, and the collections go to the writer as its DoWork hands them on.
            var lineTypes = new LineTypeKeyedCollection();
            lineTypes.AddRange(handed.LinePatterns);
            var textStyles = new TextStyleKeyedCollection();
            textStyles.AddRange(handed.TextStyles);
            var layers = new LayerKeyedCollection();
            layers.AddRange(handed.Layers);
            var blocks = new BlockKeyedCollection();
            blocks.AddRange(handed.Blocks);
            var entities = handed.Entities.Where(entity => (entity as InfiniteLine) == null).ToList();

            string fileName = Path.Combine(Path.GetTempPath(), "prilafens-roundtrip.dwg");
            try
            {
                var writer = new WriteAutodesk(fileName, WriteAutodesk.versionType.Ac1027, null, 1.0, false, true, lineWeightUnitsType.Inches, true);
                writer.pz(new Dictionary<string, string>(), null, entities, layers, blocks, textStyles, lineTypes, default(linearUnitsType), default(attributeReferenceVisibilityType), null, null);
                ReadAutodesk.OnApplicationExit(null, null);

                // The reading program's job: read the file, then put what was read into XPFData for the main program.
                var importer = new ReadAutodesk(fileName, null, false, default(ReadAutodesk.hatchImportType));
                importer.DoWork();
                var data = XpfHandOverTests.RoundTrip(new XPF.XPFData(importer.Layers.ToArray(), importer.TextStyles.ToArray(), importer.LineTypes.ToArray(), importer.Entities, importer.Blocks.ToArray()));
                ReadAutodesk.OnApplicationExit(null, null);

                Assert.False(data.IsFlatShot);
                Assert.Equal(new[] { "0", "Walls" }, data.Layers.Select(l => l.Name));
                Assert.Equal(Color.Red.ToArgb(), data.Layers[1].Color.ToArgb());
                Assert.Equal(new[] { "Notes" }, data.TextStyles.Select(s => s.Name));
                Assert.Equal(0.8, data.TextStyles[0].WidthFactor);

                Assert.Equal(new[] { "Door" }, data.Blocks.Select(b => b.Name));
                AssertPoint(new Point3D(1, 0, 0), data.Blocks[0].BasePoint);
                var doorLine = Assert.IsType<Line>(Assert.Single(data.Blocks[0].Entities));
                AssertPoint(new Point3D(0.9, 0, 0), doorLine.EndPoint);
                Assert.Equal("0", doorLine.LayerName);

                Assert.Equal(4, data.Entities.Length);
                var line = Assert.IsType<Line>(data.Entities[0]);
                Assert.Equal("Walls", line.LayerName);
                AssertPoint(new Point3D(0, 0, 0), line.StartPoint);
                AssertPoint(new Point3D(10, 0, 0), line.EndPoint);

                var circle = Assert.IsType<Circle>(data.Entities[1]);
                Assert.Equal("0", circle.LayerName);
                AssertPoint(new Point3D(3, 4, 0), circle.Center);
                Assert.Equal(1.5, circle.Radius, 9);

                var text = Assert.IsType<Text>(data.Entities[2]);
                Assert.Equal("Walls", text.LayerName);
                Assert.Equal("Room 1", text.TextString);
                Assert.Equal("Notes", text.StyleName);
                AssertPoint(new Point3D(1, 1, 0), text.InsertionPoint);
                Assert.Equal(0.25, text.Height, 9);

                var reference = Assert.IsAssignableFrom<BlockReference>(data.Entities[3]);
                Assert.Equal("0", reference.LayerName);
                Assert.Equal("Door", reference.BlockName);
                AssertPoint(new Point3D(5, 2, 0), reference.InsertionPoint);
                Assert.Equal(Math.PI / 2, reference.Rotation, 9);
            }
            finally
            {
                File.Delete(fileName);
            }
        }

        [Fact]
        public void WritingWritesEachExternalReferenceBlockToItsOwnFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "prilafens-write") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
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
            Directory.Delete(folder, true);
        }

        private static void AssertPoint(Point3D expected, Point3D actual)
        {
            Assert.Equal(expected.X, actual.X, 9);
            Assert.Equal(expected.Y, actual.Y, 9);
            Assert.Equal(expected.Z, actual.Z, 9);
        }

        private static LinearDim NewDim()
        {
            return new LinearDim(Plane.XY, new Point3D(0, 0, 0), new Point3D(10, 0, 0), new Point3D(5, 2, 0), 1.0);
        }
    }
}
