using devDept.Geometry;

namespace devDept.Eyeshot.Translators
{
    /// <summary>
    ///     What <see cref="WriteAutodesk"/> writes from a model, and how.
    /// </summary>
    public class WriteAutodeskParams
    {
        /// <param name="model">The model whose entities and tables are written.</param>
        /// <param name="xrefFolder">Where blocks written as external references go; null for the drawing's folder.</param>
        /// <param name="splinesAsFitPoints">Curves are written as fit-point splines.</param>
        /// <param name="explodeViews">Views are written as block references rather than viewports.</param>
        /// <param name="dimensionScale">The drawing's overall dimension scale.</param>
        public WriteAutodeskParams(Model model, string xrefFolder, bool splinesAsFitPoints, bool explodeViews, double dimensionScale)
        {
            Model = model;
            XrefFolder = xrefFolder;
            SplinesAsFitPoints = splinesAsFitPoints;
            ExplodeViews = explodeViews;
            DimensionScale = dimensionScale;
        }

        public Model Model { get; }

        public string XrefFolder { get; set; }

        public bool SplinesAsFitPoints { get; set; }

        public bool ExplodeViews { get; set; }

        public double DimensionScale { get; set; }

        public WriteAutodesk.versionType Version { get; set; } = WriteAutodesk.versionType.Ac1027;

        public lineWeightUnitsType LineWeightUnits { get; set; } = lineWeightUnitsType.Millimeters;

        /// <summary>
        /// Only the layers, line types, text styles and blocks the entities use are written.
        /// </summary>
        public bool Purge { get; set; }
    }
}
