// Stand-in for the CSI API's area sections (CSiAPIv1.cPropArea) of ETABS/SAFE/SAP2000, host programs that
// can't run here: it reads the area sections kept in the model's store (slab, deck or wall by the type held);
// the detail calls read the section's Data ("SlabWaffle", "SlabRibbed", "DeckFilled", "DeckUnfilled",
// "DeckSolidSlab"), in the call's order.
using System.Linq;
using static CSiAPIv1.StandInModel;

namespace CSiAPIv1
{
    public class cPropArea : cModelPart
    {
        internal cPropArea(StandInModel store) : base(store) { }

        /// <summary>Names of the area sections; propType 0 gives all of them.</summary>
        public int GetNameList(ref int numberNames, ref string[] names, int propType)
        {
            names = Store.AreaProps.Keys.ToArray();
            numberNames = names.Length;
            return 0;
        }

        private int Section<TType>(string name, ref TType type, ref eShellType shellType, ref string matProp, ref double thickness, ref int color, ref string notes, ref string guid)
        {
            if (name == null || !Store.AreaProps.TryGetValue(name, out var prop) || !(prop.Type is TType t)) return 1;
            type = t;
            shellType = prop.ShellType;
            matProp = prop.Material;
            thickness = prop.Thickness;
            color = prop.Color;
            notes = prop.Notes;
            guid = prop.Guid;
            return 0;
        }

        public int GetSlab(string name, ref eSlabType slabType, ref eShellType shellType, ref string matProp, ref double thickness, ref int color, ref string notes, ref string guid)
            => Section(name, ref slabType, ref shellType, ref matProp, ref thickness, ref color, ref notes, ref guid);

        public int GetDeck(string name, ref eDeckType deckType, ref eShellType shellType, ref string matProp, ref double thickness, ref int color, ref string notes, ref string guid)
            => Section(name, ref deckType, ref shellType, ref matProp, ref thickness, ref color, ref notes, ref guid);

        public int GetWall(string name, ref eWallPropType wallType, ref eShellType shellType, ref string matProp, ref double thickness, ref int color, ref string notes, ref string guid)
            => Section(name, ref wallType, ref shellType, ref matProp, ref thickness, ref color, ref notes, ref guid);

        public int GetSlabWaffle(string name, ref double overallDepth, ref double slabThickness, ref double stemWidthTop, ref double stemWidthBottom, ref double ribSpacing1, ref double ribSpacing2)
        {
            var v = DataOf(Store.AreaProps, name, "SlabWaffle");
            if (v == null) return 1;
            overallDepth = At<double>(v, 0);
            slabThickness = At<double>(v, 1);
            stemWidthTop = At<double>(v, 2);
            stemWidthBottom = At<double>(v, 3);
            ribSpacing1 = At<double>(v, 4);
            ribSpacing2 = At<double>(v, 5);
            return 0;
        }

        public int GetSlabRibbed(string name, ref double overallDepth, ref double slabThickness, ref double stemWidthTop, ref double stemWidthBottom, ref double ribSpacing, ref int ribsParallelTo)
        {
            var v = DataOf(Store.AreaProps, name, "SlabRibbed");
            if (v == null) return 1;
            overallDepth = At<double>(v, 0);
            slabThickness = At<double>(v, 1);
            stemWidthTop = At<double>(v, 2);
            stemWidthBottom = At<double>(v, 3);
            ribSpacing = At<double>(v, 4);
            ribsParallelTo = At<int>(v, 5);
            return 0;
        }

        public int GetDeckFilled(string name, ref double slabDepth, ref double ribDepth, ref double ribWidthTop, ref double ribWidthBottom, ref double ribSpacing, ref double shearThickness,
            ref double unitWeight, ref double studDiameter, ref double studHeight, ref double studStrength)
        {
            var v = DataOf(Store.AreaProps, name, "DeckFilled");
            if (v == null) return 1;
            slabDepth = At<double>(v, 0);
            ribDepth = At<double>(v, 1);
            ribWidthTop = At<double>(v, 2);
            ribWidthBottom = At<double>(v, 3);
            ribSpacing = At<double>(v, 4);
            shearThickness = At<double>(v, 5);
            unitWeight = At<double>(v, 6);
            studDiameter = At<double>(v, 7);
            studHeight = At<double>(v, 8);
            studStrength = At<double>(v, 9);
            return 0;
        }

        public int GetDeckUnfilled(string name, ref double ribDepth, ref double ribWidthTop, ref double ribWidthBottom, ref double ribSpacing, ref double shearThickness, ref double unitWeight)
        {
            var v = DataOf(Store.AreaProps, name, "DeckUnfilled");
            if (v == null) return 1;
            ribDepth = At<double>(v, 0);
            ribWidthTop = At<double>(v, 1);
            ribWidthBottom = At<double>(v, 2);
            ribSpacing = At<double>(v, 3);
            shearThickness = At<double>(v, 4);
            unitWeight = At<double>(v, 5);
            return 0;
        }

        public int GetDeckSolidSlab(string name, ref double slabDepth, ref double studDiameter, ref double studHeight, ref double studStrength)
        {
            var v = DataOf(Store.AreaProps, name, "DeckSolidSlab");
            if (v == null) return 1;
            slabDepth = At<double>(v, 0);
            studDiameter = At<double>(v, 1);
            studHeight = At<double>(v, 2);
            studStrength = At<double>(v, 3);
            return 0;
        }
    }
}
