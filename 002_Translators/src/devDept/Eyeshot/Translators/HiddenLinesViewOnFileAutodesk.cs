using System.Collections.Generic;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

namespace devDept.Eyeshot.Translators
{
    /// <summary>
    ///     Writes the view of a viewport to an Autodesk® AutoCAD® file as a flat drawing: the model's entities as the
    ///     viewport's camera sees them, laid on the XY plane and scaled by <see cref="Scale"/>.
    /// </summary>
    public class HiddenLinesViewOnFileAutodesk
    {
        private readonly string fileName;
        private readonly WriteAutodesk.versionType version;
        private readonly bool purge;

        public HiddenLinesViewOnFileAutodesk(HiddenLinesViewSettings settings, string fileName, WriteAutodesk.versionType version, bool purge)
        {
            HdlViewSettings = settings;
            this.fileName = fileName;
            this.version = version;
            this.purge = purge;
        }

        public HiddenLinesViewSettings HdlViewSettings { get; }

        public lineWeightUnitsType LineWeightUnits { get; set; } = lineWeightUnitsType.Millimeters;

        public float Scale { get; set; } = 1f;

        public void DoWork()
        {
            Model model = HdlViewSettings.Model;
            Camera camera = HdlViewSettings.Viewport.Camera;
            camera.GetFrame(out Point3D origin, out Vector3D axisX, out Vector3D axisY, out Vector3D direction);

            // Into the camera's frame, then the depth dropped and the drawing scaled.
            var toView = new Transformation();
            toView.Rotation(new Plane(Point3D.Origin, axisX, axisY), Plane.XY);
            var flatten = new Transformation();
            flatten[0, 0] = Scale;
            flatten[1, 1] = Scale;
            flatten[2, 2] = 0;
            Transformation projection = flatten * toView;

            var entities = new List<Entity>();
            foreach (Entity e in model.Entities)
            {
                var copy = (Entity)e.Clone();
                copy.TransformBy(projection);
                if (!HdlViewSettings.KeepEntityColor)
                    copy.ColorMethod = colorMethodType.byLayer;
                entities.Add(copy);
            }

            var writer = new WriteAutodesk(fileName, version, null, 1.0, false, true, LineWeightUnits, purge);
            writer.pz(new Dictionary<string, string>(), null, entities, model.Layers, model.Blocks, model.TextStyles, model.LineTypes, model.Units, default(attributeReferenceVisibilityType), null, null);
        }
    }
}
