// Stand-in for the CSI API's point objects and elements, selection and groups (CSiAPIv1.cPointObj,
// cPointElm, cSelect, cGroupDef) of ETABS/SAFE/SAP2000, host programs that can't run here: they read and
// change the model's store. The stand-in does not mesh, so a point element is the point object of that name.
using System.Collections.Generic;
using System.Linq;

namespace CSiAPIv1
{
    public class cPointObj : cModelPart
    {
        internal cPointObj(StandInModel store) : base(store) { }

        public int GetAllPoints(ref int numberNames, ref string[] names, ref double[] x, ref double[] y, ref double[] z, string cSys)
        {
            var points = Store.Points.ToArray();
            numberNames = points.Length;
            names = points.Select(p => p.Key).ToArray();
            x = points.Select(p => p.Value.X).ToArray();
            y = points.Select(p => p.Value.Y).ToArray();
            z = points.Select(p => p.Value.Z).ToArray();
            return 0;
        }

        public int GetDiaphragm(string name, ref eDiaphragmOption option, ref string diaphragm)
        {
            if (!Store.Points.TryGetValue(name, out var p)) return 1;
            option = p.DiaphragmOption;
            diaphragm = p.Diaphragm;
            return 0;
        }

        public int SetSelected(string name, bool selected)
        {
            if (!Store.Points.TryGetValue(name, out var p)) return 1;
            p.Selected = selected;
            return 0;
        }
    }

    public class cPointElm : cModelPart
    {
        internal cPointElm(StandInModel store) : base(store) { }

        public int GetCoordCartesian(string name, ref double x, ref double y, ref double z, string cSys)
        {
            if (!Store.Points.TryGetValue(name, out var p)) return 1;
            x = p.X;
            y = p.Y;
            z = p.Z;
            return 0;
        }
    }

    /// <summary>Object type numbers as the callers read them: 1 point, 2 frame, 5 area.</summary>
    public class cSelect : cModelPart
    {
        internal cSelect(StandInModel store) : base(store) { }

        public int ClearSelection()
        {
            foreach (var item in Store.Points.Values.Cast<StoredItem>().Concat(Store.Frames.Values).Concat(Store.Areas.Values)) item.Selected = false;
            return 0;
        }

        public int GetSelected(ref int numberItems, ref int[] objectTypes, ref string[] objectNames)
        {
            var selected = Store.Points.Where(p => p.Value.Selected).Select(p => (1, p.Key))
                .Concat(Store.Frames.Where(f => f.Value.Selected).Select(f => (2, f.Key)))
                .Concat(Store.Areas.Where(a => a.Value.Selected).Select(a => (5, a.Key))).ToArray();
            numberItems = selected.Length;
            objectTypes = selected.Select(s => s.Item1).ToArray();
            objectNames = selected.Select(s => s.Key).ToArray();
            return 0;
        }
    }

    public class cGroupDef : cModelPart
    {
        internal cGroupDef(StandInModel store) : base(store) { }

        /// <summary>Adds the group if new; the display and use flags are not kept.</summary>
        public int SetGroup(string name, int color, bool b1, bool b2, bool b3, bool b4, bool b5, bool b6, bool b7, bool b8, bool b9, bool b10, bool b11)
        {
            if (!Store.Groups.ContainsKey(name)) Store.Groups[name] = new HashSet<string>();
            return 0;
        }

        public int GetNameList(ref int numberNames, ref string[] names)
        {
            names = Store.Groups.Keys.ToArray();
            numberNames = names.Length;
            return 0;
        }

        public int Delete(string name) => Store.Groups.Remove(name) ? 0 : 1;
    }
}
