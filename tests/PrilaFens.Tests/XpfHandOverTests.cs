using System;
using System.Drawing;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using XPF;
using Xunit;

namespace PrilaFens.Tests
{
    /// <summary>
    /// The drawing handed between the programs: written into a memory-mapped view with BinaryFormatter (as the main
    /// program and the reading program do) and read back from it (as the main program and the writing program do).
    /// </summary>
    public class XpfHandOverTests
    {
        // btn_SaveAs_Click31 -> DwgWrite: the plain export's hand-over to 005.
        [Fact]
        public void HandOverKeepsTablesBlocksAndEntities()
        {
            var layers = new[] { new Layer("0"), new Layer("Walls", Color.Red, "Dashed") };
            var textStyles = new[] { new TextStyle("Standard", "Arial"), new TextStyle("Notes", "Tahoma", FontStyle.Italic, 0.8) };
            var lineTypes = new[] { new LinePattern("Dashed", new[] { 0.5f, -0.25f }, "Dashed __ __") };
            var door = new Block("Door", new Point3D(1, 2, 0));
            door.Entities.Add(new Line(new Point3D(0, 0, 0), new Point3D(0.9, 0, 0)));
            var entities = new Entity[]
            {
                new Line(new Point3D(0, 0, 0), new Point3D(10, 0, 0)) { LayerName = "Walls" },
                new Arc(Plane.XY, new Point3D(0, 0, 0), 2, 0, System.Math.PI / 2),
                new Circle(Plane.XY, new Point3D(3, 4, 0), 1.5),
                new Text(Plane.XY, new Point3D(1, 1, 0), "Room 1", 0.25) { StyleName = "Notes" },
                new LinearPath(new[] { new Point3D(0, 0, 0), new Point3D(4, 0, 0), new Point3D(4, 3, 0) }),
                new BlockReference(5, 5, 0, "Door", 1, 1, 1, 0)
            };

            XPFData data = RoundTrip(new XPFData(layers, textStyles, lineTypes, entities, new[] { door }));

            Assert.False(data.IsFlatShot);
            Assert.Equal(new[] { "0", "Walls" }, data.Layers.Select(l => l.Name));
            Assert.Equal(Color.Red.ToArgb(), data.Layers[1].Color.ToArgb());
            Assert.Equal("Dashed", data.Layers[1].LineTypeName);
            Assert.Equal(new[] { "Standard", "Notes" }, data.TextStyles.Select(s => s.Name));
            Assert.Equal(0.8, data.TextStyles[1].WidthFactor);
            Assert.Equal(new[] { 0.5f, -0.25f }, data.LinePatterns[0].Segments);
            Assert.Equal("Door", data.Blocks[0].Name);
            Assert.Equal(new Point3D(1, 2, 0), data.Blocks[0].BasePoint);
            Assert.Single(data.Blocks[0].Entities);

            Assert.Equal(entities.Select(e => e.GetType()), data.Entities.Select(e => e.GetType()));
            var line = (Line)data.Entities[0];
            Assert.Equal("Walls", line.LayerName);
            Assert.Equal(new Point3D(10, 0, 0), line.EndPoint);
            Assert.Equal(2, ((Arc)data.Entities[1]).Radius);
            Assert.Equal(new Point3D(3, 4, 0), ((Circle)data.Entities[2]).Center);
            Assert.Equal("Room 1", ((Text)data.Entities[3]).TextString);
            Assert.Equal("Notes", ((Text)data.Entities[3]).StyleName);
            Assert.Equal(3, ((LinearPath)data.Entities[4]).Vertices.Length);
            Assert.Equal("Door", ((BlockReference)data.Entities[5]).BlockName);
        }

        // btn_SaveAs_Click31_HiddenLine -> DwgWrite (flat shot): the camera goes with the drawing.
        [Fact]
        public void FlatShotHandOverKeepsTheProjection()
        {
            var data = new XPFData(new[] { new Layer("0") }, new TextStyle[0], new LinePattern[0], new Entity[] { new Line(new Point3D(0, 0, 0), new Point3D(1, 1, 0)) }, new Block[0],
                devDept.Graphics.projectionType.Perspective, new Point3D(10, 20, 30), new Size(800, 600), 800, 600, true, false, 50,
                120, new Quaternion(new Vector3D(0, 0, 1), 30), 1.5, new Point3D(1, 2, 3), System.Windows.FlowDirection.RightToLeft, new Size2D(4, 3));

            XPFData back = RoundTrip(data);

            Assert.True(back.IsFlatShot);
            Assert.Equal(devDept.Graphics.projectionType.Perspective, back.ProjectionMode);
            Assert.Equal(new Point3D(10, 20, 30), back.Location);
            Assert.Equal(new Size(800, 600), back.Size);
            Assert.True(back.ClipToBounds);
            Assert.Equal(50, back.FocalLength);
            Assert.Equal(120, back.Distance);
            Assert.Equal(1.5, back.ZoomFactor);
            Assert.Equal(new Point3D(1, 2, 3), back.Target);
            Assert.Equal(System.Windows.FlowDirection.RightToLeft, back.FlowDirection);
            Assert.Equal(4, back.Frame.Width);
            Assert.Equal(3, back.Frame.Height);
            Assert.Equal(data.Rotation.ToString(), back.Rotation.ToString());
        }

        /// <summary>
        /// Hands the data over as the programs do: one side makes the named map and the other opens it and writes
        /// the data into a view with BinaryFormatter; the first side reads it back from its own view.
        /// </summary>
        internal static XPFData RoundTrip(XPFData data)
        {
            string mapName = "PrilaFens.Tests." + Guid.NewGuid().ToString("N");
            using (MemoryMappedFile map = MemoryMappedFile.CreateOrOpen(mapName, 50000000L, MemoryMappedFileAccess.ReadWrite))
            {
                using (MemoryMappedFile opened = MemoryMappedFile.OpenExisting(mapName))
                using (MemoryMappedViewStream view = opened.CreateViewStream())
                    new BinaryFormatter().Serialize(view, data);
                using (MemoryMappedViewStream view = map.CreateViewStream())
                    return (XPFData)new BinaryFormatter { Binder = new KnownTypesBinder() }.Deserialize(view);
            }
        }
    }
}
