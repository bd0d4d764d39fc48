// Stand-in for the CSI API's area objects (CSiAPIv1.cAreaObj) of ETABS/SAFE/SAP2000, host programs that
// can't run here: areas added or changed through it are kept in the model's store and read back from it.
using System.Linq;

namespace CSiAPIv1
{
    public class cAreaObj : cModelPart
    {
        internal cAreaObj(StandInModel store) : base(store) { }

        public int AddByCoord(int numberPoints, ref double[] x, ref double[] y, ref double[] z, ref string name, string propName, string userName, string cSys)
        {
            if (numberPoints < 3 || x.Length < numberPoints || y.Length < numberPoints || z.Length < numberPoints) return 1;
            name = string.IsNullOrEmpty(userName) ? StandInModel.NextName(Store.Areas) : userName;
            if (Store.Areas.ContainsKey(name)) return 1;
            var points = new string[numberPoints];
            for (int i = 0; i < numberPoints; i++) points[i] = Store.PointAt(x[i], y[i], z[i]);
            Store.Areas[name] = new StoredArea { Points = points, Property = propName ?? string.Empty };
            return 0;
        }

        /// <summary>Gives every area with its boundary points in one flat list; delimiters[i] is the index of
        /// area i's last point in it.</summary>
        public int GetAllAreas(ref int numberNames, ref string[] names, ref eAreaDesignOrientation[] designOrientation, ref int numberBoundaryPts, ref int[] pointDelimiter,
            ref string[] pointNames, ref double[] x, ref double[] y, ref double[] z)
        {
            var areas = Store.Areas.ToArray();
            numberNames = areas.Length;
            names = areas.Select(a => a.Key).ToArray();
            designOrientation = new eAreaDesignOrientation[numberNames];
            pointNames = areas.SelectMany(a => a.Value.Points).ToArray();
            numberBoundaryPts = pointNames.Length;
            int last = -1;
            pointDelimiter = areas.Select(a => last += a.Value.Points.Length).ToArray();
            var points = pointNames.Select(p => Store.Points[p]).ToArray();
            x = points.Select(p => p.X).ToArray();
            y = points.Select(p => p.Y).ToArray();
            z = points.Select(p => p.Z).ToArray();
            return 0;
        }

        public int SetProperty(string name, string propName)
        {
            if (!Store.Areas.TryGetValue(name, out var a)) return 1;
            a.Property = propName;
            return 0;
        }

        public int GetProperty(string name, ref string propName)
        {
            if (!Store.Areas.TryGetValue(name, out var a)) return 1;
            propName = a.Property;
            return 0;
        }

        public int SetOpening(string name, bool isOpening)
        {
            if (!Store.Areas.TryGetValue(name, out var a)) return 1;
            a.IsOpening = isOpening;
            return 0;
        }

        public int SetLocalAxes(string name, double angle)
        {
            if (!Store.Areas.TryGetValue(name, out var a)) return 1;
            a.Angle = angle;
            return 0;
        }

        public int GetLocalAxes(string name, ref double angle, ref bool advanced)
        {
            if (!Store.Areas.TryGetValue(name, out var a)) return 1;
            angle = a.Angle;
            advanced = a.AdvancedAxes;
            return 0;
        }

        public int GetDiaphragm(string name, ref string diaphragm)
        {
            if (!Store.Areas.TryGetValue(name, out var a)) return 1;
            diaphragm = a.Diaphragm;
            return 0;
        }

        public int SetPier(string name, string pierName)
        {
            if (!Store.Areas.TryGetValue(name, out var a)) return 1;
            a.Pier = pierName;
            return 0;
        }

        public int GetPier(string name, ref string pierName)
        {
            if (!Store.Areas.TryGetValue(name, out var a)) return 1;
            pierName = a.Pier;
            return 0;
        }

        public int SetSpandrel(string name, string spandrelName)
        {
            if (!Store.Areas.TryGetValue(name, out var a)) return 1;
            a.Spandrel = spandrelName;
            return 0;
        }

        public int GetSpandrel(string name, ref string spandrelName)
        {
            if (!Store.Areas.TryGetValue(name, out var a)) return 1;
            spandrelName = a.Spandrel;
            return 0;
        }

        public int SetModifiers(string name, ref double[] values, eItemType itemType)
        {
            var reached = Store.Reach(Store.Areas, name, itemType).ToArray();
            foreach (var a in reached) Store.Areas[a].Modifiers = (double[])values.Clone();
            return reached.Length > 0 ? 0 : 1;
        }

        public int SetGroupAssign(string name, string groupName, bool remove, eItemType itemType)
        {
            if (!Store.Groups.TryGetValue(groupName, out var members)) return 1;
            foreach (var a in Store.Reach(Store.Areas, name, itemType).ToArray())
            {
                if (remove) members.Remove(a);
                else members.Add(a);
            }
            return 0;
        }

        public int SetSelected(string name, bool selected)
        {
            if (!Store.Areas.TryGetValue(name, out var a)) return 1;
            a.Selected = selected;
            return 0;
        }

        public int GetSelected(string name, ref bool selected)
        {
            if (!Store.Areas.TryGetValue(name, out var a)) return 1;
            selected = a.Selected;
            return 0;
        }
    }
}
