// Stand-in for the CSI API's frame objects (CSiAPIv1.cFrameObj) of ETABS/SAFE/SAP2000, host programs that
// can't run here: frames added or changed through it are kept in the model's store and read back from it.
using System.Linq;

namespace CSiAPIv1
{
    public class cFrameObj : cModelPart
    {
        internal cFrameObj(StandInModel store) : base(store) { }

        public int AddByCoord(double xi, double yi, double zi, double xj, double yj, double zj, ref string name, string propName, string userName, string cSys)
        {
            name = string.IsNullOrEmpty(userName) ? StandInModel.NextName(Store.Frames) : userName;
            if (Store.Frames.ContainsKey(name)) return 1;
            Store.Frames[name] = new StoredFrame { Point1 = Store.PointAt(xi, yi, zi), Point2 = Store.PointAt(xj, yj, zj), Section = propName ?? string.Empty };
            return 0;
        }

        /// <summary>Gives every frame with its section, story, end points and local axis angle; the story is
        /// the one at the frame's upper end. Offsets are not kept and come back as 0, as does the last array.</summary>
        public int GetAllFrames(ref int numberNames, ref string[] names, ref string[] propNames, ref string[] storyNames, ref string[] point1Names, ref string[] point2Names,
            ref double[] x1, ref double[] y1, ref double[] z1, ref double[] x2, ref double[] y2, ref double[] z2, ref double[] angles,
            ref double[] offset1, ref double[] offset2, ref double[] offset3, ref double[] offset4, ref double[] offset5, ref double[] offset6, ref int[] cardinal, string cSys)
        {
            var frames = Store.Frames.ToArray();
            var p1 = frames.Select(f => Store.Points[f.Value.Point1]).ToArray();
            var p2 = frames.Select(f => Store.Points[f.Value.Point2]).ToArray();
            numberNames = frames.Length;
            names = frames.Select(f => f.Key).ToArray();
            propNames = frames.Select(f => f.Value.Section).ToArray();
            storyNames = frames.Select((f, i) => Store.StoryAt(System.Math.Max(p1[i].Z, p2[i].Z))).ToArray();
            point1Names = frames.Select(f => f.Value.Point1).ToArray();
            point2Names = frames.Select(f => f.Value.Point2).ToArray();
            x1 = p1.Select(p => p.X).ToArray();
            y1 = p1.Select(p => p.Y).ToArray();
            z1 = p1.Select(p => p.Z).ToArray();
            x2 = p2.Select(p => p.X).ToArray();
            y2 = p2.Select(p => p.Y).ToArray();
            z2 = p2.Select(p => p.Z).ToArray();
            angles = frames.Select(f => f.Value.Angle).ToArray();
            offset1 = new double[numberNames];
            offset2 = new double[numberNames];
            offset3 = new double[numberNames];
            offset4 = new double[numberNames];
            offset5 = new double[numberNames];
            offset6 = new double[numberNames];
            cardinal = new int[numberNames];
            return 0;
        }

        public int SetSection(string name, string propName, eItemType itemType = eItemType.Objects, double relStart = 0, double totalLength = 0)
        {
            var reached = Store.Reach(Store.Frames, name, itemType).ToArray();
            foreach (var f in reached) Store.Frames[f].Section = propName;
            return reached.Length > 0 ? 0 : 1;
        }

        public int SetPier(string name, string pierName)
        {
            if (!Store.Frames.TryGetValue(name, out var f)) return 1;
            f.Pier = pierName;
            return 0;
        }

        public int GetPier(string name, ref string pierName)
        {
            if (!Store.Frames.TryGetValue(name, out var f)) return 1;
            pierName = f.Pier;
            return 0;
        }

        public int SetSpandrel(string name, string spandrelName)
        {
            if (!Store.Frames.TryGetValue(name, out var f)) return 1;
            f.Spandrel = spandrelName;
            return 0;
        }

        public int GetSpandrel(string name, ref string spandrelName)
        {
            if (!Store.Frames.TryGetValue(name, out var f)) return 1;
            spandrelName = f.Spandrel;
            return 0;
        }

        public int SetLocalAxes(string name, double angle)
        {
            if (!Store.Frames.TryGetValue(name, out var f)) return 1;
            f.Angle = angle;
            return 0;
        }

        public int SetModifiers(string name, ref double[] values, eItemType itemType)
        {
            var reached = Store.Reach(Store.Frames, name, itemType).ToArray();
            foreach (var f in reached) Store.Frames[f].Modifiers = (double[])values.Clone();
            return reached.Length > 0 ? 0 : 1;
        }

        public int SetSelected(string name, bool selected, eItemType itemType = eItemType.Objects)
        {
            var reached = Store.Reach(Store.Frames, name, itemType).ToArray();
            foreach (var f in reached) Store.Frames[f].Selected = selected;
            return reached.Length > 0 ? 0 : 1;
        }

        public int GetSelected(string name, ref bool selected)
        {
            if (!Store.Frames.TryGetValue(name, out var f)) return 1;
            selected = f.Selected;
            return 0;
        }
    }
}
