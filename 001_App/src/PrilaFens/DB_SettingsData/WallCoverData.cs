using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PrilaFens.DB_SettingsData
{
    /// <summary>
    /// Preset for a wall parametric object with left and right reinforcement cover rows.
    /// </summary>
    [Serializable]
    class WallCoverData : DBData
    {
        (int id_Case, int id_MaterialPlate, int id_Bar1, int id_Bar2, double offset, double cover)[] coverLeft;
        (int id_Case, int id_MaterialPlate, int id_Bar1, int id_Bar2, double offset, double cover)[] coverRight;

        public WallCoverData(string name, 
            (int id_Case, int id_MaterialPlate, int id_Bar1, int id_Bar2, double offset, double cover)[] coverLeft, 
            (int id_Case, int id_MaterialPlate, int id_Bar1, int id_Bar2, double offset, double cover)[] coverRight) : base (name)
        {
            this.coverLeft = coverLeft;
            this.coverRight = coverRight;
        }

        /// <summary>
        /// Only acts on the building's wall parametrics collection. There is no lookup step, so for
        /// that target it always succeeds unless a constructor throws.
        /// </summary>
        internal override bool Apply(object obj)
        {
            if (obj != null && obj == WinMain.Building.stud_WALLSPARAMETRICS)
            {
                var newObj = new BandPlot(WinMain.Building.stud_WALLSPARAMETRICS, WinMain.Building,
                     AnnotationToolCommand.SetName(WinMain.Building.stud_WALLSPARAMETRICS,
                     Title, 1, false, true, string.Empty));

                // Left rows go to General and right rows go to GeneralB. For walls only the case
                // is set per row; the cover value in each tuple is not applied here.
                // General and GeneralB are the start and end sides BandPlot.WriteData writes as
                // coverLeft and coverRight; a row is made as SortableRow.InsertAfter makes one.
                foreach (var item in coverLeft)
                {
                    var q = new ScaledValueRow(newObj.StartSide.Items, newObj.GetCommand(),
                        newObj.StartSide, CaseOffset.GetArray(item.id_MaterialPlate, item.id_Bar1, item.id_Bar2), item.offset);
                    q.SetCalcerLiteral(ScaledValueRow.Index, false, item.id_Case);
                }
                foreach (var item in coverRight)
                {
                    var q = new ScaledValueRow(newObj.EndSide.Items, newObj.GetCommand(),
                        newObj.EndSide, CaseOffset.GetArray(item.id_MaterialPlate, item.id_Bar1, item.id_Bar2), item.offset);
                    q.SetCalcerLiteral(ScaledValueRow.Index, false, item.id_Case);
                }
                return true;
            }

            return false;
        }
    }
}
