using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PrilaFens.DB_SettingsData
{
    /// <summary>
    /// Preset for a floor parametric object: usage type, balcony flag, partition and anti-slip
    /// plate types by GUID, load values, and top and bottom reinforcement cover rows.
    /// </summary>
    [Serializable]
    class FloorCoverData : DBData
    {
        int id_UsageType;
        int id_UsageTypeBase;
        bool __IsBalcony;
        string guid_PartitionsType;
        string guid_RoofSlippyType;
        double __SpecifiedLiveLoad;
        double __SpecifiedPartitionLoad;
        double __MinimumPartitionLoad;
        (int id_Case, int id_MaterialPlate, int id_Bar1, int id_Bar2, double offset, double cover)[] coverTop;
        (int id_Case, int id_MaterialPlate, int id_Bar1, int id_Bar2, double offset, double cover)[] coverBot;

        /// <summary>
        /// Cover arrays are stored by reference, not copied, so later changes by the caller show up
        /// in the preset. A null array makes Apply throw once it reaches that loop.
        /// </summary>
        public FloorCoverData(string name, 
            int id_UsageType, 
            int id_UsageTypeBase, 
            bool isBalcony, 
            string guid_PartitionsType, 
            string guid_RoofSlippyType, 
            double specifiedLiveLoad, 
            double specifiedPartitionLoad, 
            double minimumPartitionLoad, 
            (int id_Case, int id_MaterialPlate, 
            int id_Bar1, int id_Bar2, double offset, 
            double cover)[] coverTop, 
            (int id_Case, int id_MaterialPlate, int id_Bar1, int id_Bar2, double offset, double cover)[] coverBot) : base(name)
        {
            this.id_UsageType = id_UsageType;
            this.id_UsageTypeBase = id_UsageTypeBase;
            this.__IsBalcony = isBalcony;
            this.guid_PartitionsType = guid_PartitionsType;
            this.guid_RoofSlippyType = guid_RoofSlippyType;
            this.__SpecifiedLiveLoad = specifiedLiveLoad;
            this.__SpecifiedPartitionLoad = specifiedPartitionLoad;
            this.__MinimumPartitionLoad = minimumPartitionLoad;
            this.coverTop = coverTop;
            this.coverBot = coverBot;
        }

        /// <summary>
        /// Only acts when obj is the building's floor parametrics collection. Returns false for
        /// anything else, or when a referenced type no longer exists.
        /// </summary>
        internal override bool Apply(object obj)
        {
            if (obj != null && obj == WinMain.Building.stud_FLOORSPARAMETRICS)
            {
                // Usage type and base must both match. The first match wins if several tasks share
                // the pair.
                var t1 = ColorFactory.Tasks_FLOORSPARAMETRICS.FirstOrDefault(x => x.type_UsageType == id_UsageType && x.type_UsageTypeBase == id_UsageTypeBase);

                if (t1 is null) return false;

                // The partition type is matched by the string form of its unique code, so the
                // stored GUID text must use the same formatting.
                var t2 = DynamicResultC.C_PlatesTypes.FirstOrDefault(x => x.__auto__uniCode.Value.ToString() == guid_PartitionsType);

                if (t2 == null) return false;

                // All three lookups run before the object is created, so a missing reference
                // leaves the building unchanged.
                var t3 = SlabTypeAgainstSlipping.C_SlabTypesAgainstSlipping.FirstOrDefault(x => x.__auto__uniCode.Value.ToString() == guid_RoofSlippyType);

                if (t3 == null) return false;

                // The new object is built and attached before its literals are set. No rollback
                // happens if a later step throws.
                var newObj = new ArgSet(WinMain.Building.stud_FLOORSPARAMETRICS, WinMain.Building,
                     AnnotationToolCommand.SetName(WinMain.Building.stud_FLOORSPARAMETRICS,
                     Title, 1, false, true, string.Empty),
                     ColorFactory.GetNewToken(1, 4), DisplayMode.Rendered);

                newObj.SetCalcerLiteral(ArgSet.local_Task, false, t1);
                newObj.SetCalcerLiteral(ArgSet.local_IsBalcony, false, __IsBalcony);
                newObj.SetCalcerLiteral(ArgSet.local_PlateType, false, t2);
                newObj.SetCalcerLiteral(ArgSet.local_SpecifiedLiveLoad, false, __SpecifiedLiveLoad);
                newObj.SetCalcerLiteral(ArgSet.local_SpecifiedPartitionLoad, false, __SpecifiedPartitionLoad);
                newObj.SetCalcerLiteral(ArgSet.local_MinimumPartitionLoad, false, __MinimumPartitionLoad);
                newObj.SetCalcerLiteral(ArgSet.local_SlippyType, false, t3);

                // Each row becomes a top reinforcement cover. The plate material and both bar ids
                // are combined into one case-offset array, and offset and cover are set per row.
                // An empty array adds no covers.
                foreach (var item in coverTop)
                {
                    var q = new ReinforcingCover(newObj.TopReinforcing.Items, newObj.uniCalc_Case,
                        newObj.TopReinforcing, CaseOffset.GetArray(item.id_MaterialPlate, item.id_Bar1, item.id_Bar2), item.offset);
                    q.SetCalcerLiteral(ReinforcingCover.local_Case, false, item.id_Case);
                    q.SetCalcerLiteral(ReinforcingCover.local_Cover, false, item.cover);
                }

                foreach (var item in coverBot)
                {
                    var q = new ReinforcingCover(newObj.BottomReinforcing.Items, newObj.uniCalc_Case,
                        newObj.BottomReinforcing, CaseOffset.GetArray(item.id_MaterialPlate, item.id_Bar1, item.id_Bar2), item.offset);
                    q.SetCalcerLiteral(ReinforcingCover.local_Case, false, item.id_Case);
                    q.SetCalcerLiteral(ReinforcingCover.local_Cover, false, item.cover);
                }

                return true;
            }

            return false;
        }
    }
}
