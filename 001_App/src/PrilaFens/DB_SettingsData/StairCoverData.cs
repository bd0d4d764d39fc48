/*
 * Holds settings for a landing object: a usage-type id pair, five numeric values, three integer
 * triples and four arrays of cover rows. Apply turns these into a new AreaPlot in
 * WinMain.Building, but only when handed the building's stud_LANDINGSPARAMETRICS object. The id
 * pair selects an entry from ColorFactory.CreateAll, and the scalars and triples become literal
 * values on the plot. Every cover tuple becomes one ScaledValueRow in one of the plot's four
 * cells.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PrilaFens.DB_SettingsData
{
    [Serializable]
    class StairCoverData : DBData
    {
        /// <summary>
        /// These values are passed to the plot unchanged; no unit conversion or range check happens
        /// in this class.
        /// </summary>
        double __B;
        double __BAdd;
        double __H;
        double __TB;
        double __TH;
        (int,int,int) __MaterialB;
        (int,int,int) __MaterialH;
        (int,int,int) __MaterialC;
        /// <summary>
        /// The pair is not checked when the record is built. A pair with no catalogue match only
        /// shows up as false from Apply.
        /// </summary>
        int id_UsageType;
        int id_UsageTypeBase;
        (int id_Case, int id_MaterialPlate, int id_Bar1, int id_Bar2, double offset, double cover)[] coverTopLanding;
        (int id_Case, int id_MaterialPlate, int id_Bar1, int id_Bar2, double offset, double cover)[] coverBotLanding;
        (int id_Case, int id_MaterialPlate, int id_Bar1, int id_Bar2, double offset, double cover)[] coverTopRamp;
        (int id_Case, int id_MaterialPlate, int id_Bar1, int id_Bar2, double offset, double cover)[] coverBotRamp;
        /// <summary>
        /// Parameter order differs from field order: the four cover arrays come before the scalars.
        /// The arrays are kept by reference, and a null one is not rejected here; it is only
        /// iterated later in Apply.
        /// </summary>
        public StairCoverData(string name, int id_UsageType, int id_UsageTypeBase,
            (int id_Case, int id_MaterialPlate, int id_Bar1, int id_Bar2, double offset, double cover)[] coverTopLanding, 
            (int id_Case, int id_MaterialPlate, int id_Bar1, int id_Bar2, double offset, double cover)[] coverBotLanding,
            (int id_Case, int id_MaterialPlate, int id_Bar1, int id_Bar2, double offset, double cover)[] coverTopRamp,
            (int id_Case, int id_MaterialPlate, int id_Bar1, int id_Bar2, double offset, double cover)[] coverBotRamp, 
            double __B, 
            double __BAdd, 
            double __H, 
            double __TB, 
            double __TH, 
            (int,int,int) __MaterialB, 
            (int,int,int) __MaterialH, 
            (int,int,int) __MaterialC) : base (name)
        {
            this.__B = __B;
            this.__BAdd = __BAdd;
            this.__H = __H;
            this.__TB = __TB;
            this.__TH = __TH;
            this.__MaterialB = __MaterialB;
            this.__MaterialH = __MaterialH;
            this.__MaterialC = __MaterialC;
            this.id_UsageType = id_UsageType;
            this.id_UsageTypeBase = id_UsageTypeBase;
            this.coverTopLanding = coverTopLanding;
            this.coverBotLanding = coverBotLanding;
            this.coverTopRamp = coverTopRamp;
            this.coverBotRamp = coverBotRamp;
        }

        /// <summary>
        /// Returns true when a plot was built and false otherwise. The new AreaPlot itself is not
        /// handed back to the caller.
        /// </summary>
        internal override bool Apply(object obj)
        {
            // With obj typed as object, this compares references, so only that exact instance
            // qualifies. A null obj fails the first test.
            if (obj != null && obj == WinMain.Building.stud_LANDINGSPARAMETRICS)
            {
                // The usage task is looked up in the floor-parametrics task list, as for floors.
                // If there is no matching pair, nothing is created.
                // AreaPlot writes its bounds' subtype and kind id as these two ids, so the task is the
                // limit of the catalogue with that pair.
                var t1 = ColorFactory.CreateAll().FirstOrDefault(x => x.GetSubtype() == id_UsageType && x.GetKindId() == id_UsageTypeBase);

                if (t1 is null) return false;

                // Title supplies the name text given to AnnotationToolCommand.SetName; every other
                // argument here is fixed.
                var newObj = new AreaPlot(WinMain.Building.stud_LANDINGSPARAMETRICS, WinMain.Building,
                     AnnotationToolCommand.SetName(WinMain.Building.stud_LANDINGSPARAMETRICS,
                     Title, 1, false, true, string.Empty), 
                    
                     ColorFactory.GetNewToken(1, 4));

                // The keys AreaPlot's writer reads these values from, in the same order.
                newObj.SetCalcerLiteral(AxisKind3.BoundsDescriptor, false, t1);
                newObj.SetCalcerLiteral(AreaPlot.PrimaryAxialLoad, false, __B);
                newObj.SetCalcerLiteral(AreaPlot.SecondaryAxialLoad, false, __BAdd);
                newObj.SetCalcerLiteral(AreaPlot.TertiaryAxialLoad, false, __H);
                newObj.SetCalcerLiteral(AreaPlot.ShearYLoad, false, __TB);
                newObj.SetCalcerLiteral(AreaPlot.ShearZLoad, false, __TH);
                // Each triple is unpacked in Item1, Item2, Item3 order into CaseOffset.GetArray,
                // the same call the cover rows use for their plate and bar ids. For example, (2,
                // 5, 7) becomes CaseOffset.GetArray(2, 5, 7).
                newObj.SetCalcerLiteral(AreaPlot.FirstNodeRef, false, CaseOffset.GetArray(__MaterialB.Item1, __MaterialB.Item2, __MaterialB.Item3));
                newObj.SetCalcerLiteral(AreaPlot.SecondNodeRef, false, CaseOffset.GetArray(__MaterialH.Item1, __MaterialH.Item2, __MaterialH.Item3));
                newObj.SetCalcerLiteral(AreaPlot.ThirdNodeRef, false, CaseOffset.GetArray(__MaterialC.Item1, __MaterialC.Item2, __MaterialC.Item3));

                // The four loops fill landing top, landing bottom, ramp top and ramp bottom in
                // turn. Each needs a non-null array, and an empty one adds nothing.
                // They are the left, right, top and bottom cells, the ones AreaPlot writes as these
                // four arrays; a row is made as SortableRow.InsertAfter makes one, and its case and
                // cover are the Index and NominalValue that ScaledValueRow.ReadState gives back.
                foreach (var item in coverTopLanding)
                {
                    // Example: the tuple (3, 10, 20, 21, 0.05, 0.03) yields a row built with
                    // CaseOffset.GetArray(10, 20, 21) and offset 0.05, then given Index 3 and
                    // NominalValue 0.03.
                    var q = new ScaledValueRow(newObj.LeftCell.Items, newObj.GetCommand(),
                        newObj.LeftCell, CaseOffset.GetArray(item.id_MaterialPlate, item.id_Bar1, item.id_Bar2), item.offset);
                    // Case and cover are set after construction, so until these two calls run the
                    // row holds only its array and offset.
                    q.SetCalcerLiteral(ScaledValueRow.Index, false, item.id_Case);
                    q.SetCalcerLiteral(ScaledValueRow.NominalValue, false, item.cover);
                }

                foreach (var item in coverBotLanding)
                {
                    var q = new ScaledValueRow(newObj.RightCell.Items, newObj.GetCommand(),
                        newObj.RightCell, CaseOffset.GetArray(item.id_MaterialPlate, item.id_Bar1, item.id_Bar2), item.offset);
                    q.SetCalcerLiteral(ScaledValueRow.Index, false, item.id_Case);
                    q.SetCalcerLiteral(ScaledValueRow.NominalValue, false, item.cover);
                }
                foreach (var item in coverTopRamp)
                {
                    var q = new ScaledValueRow(newObj.TopCell.Items, newObj.GetCommand(),
                        newObj.TopCell, CaseOffset.GetArray(item.id_MaterialPlate, item.id_Bar1, item.id_Bar2), item.offset);
                    q.SetCalcerLiteral(ScaledValueRow.Index, false, item.id_Case);
                    q.SetCalcerLiteral(ScaledValueRow.NominalValue, false, item.cover);
                }

                foreach (var item in coverBotRamp)
                {
                    var q = new ScaledValueRow(newObj.BottomCell.Items, newObj.GetCommand(),
                        newObj.BottomCell, CaseOffset.GetArray(item.id_MaterialPlate, item.id_Bar1, item.id_Bar2), item.offset);
                    q.SetCalcerLiteral(ScaledValueRow.Index, false, item.id_Case);
                    q.SetCalcerLiteral(ScaledValueRow.NominalValue, false, item.cover);
                }
                // This return is reached only after all four arrays have been walked. A false
                // result therefore always means no plot was made.
                return true;
            }

            return false;
        }
    }
}
