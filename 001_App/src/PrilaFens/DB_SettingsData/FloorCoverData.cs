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
                // ArgSet.CollectResults writes the section's subtype and kind id as these two ids, so the
                // task is the limit of the catalogue with that pair.
                var t1 = ColorFactory.CreateAll().FirstOrDefault(x => x.GetSubtype() == id_UsageType && x.GetKindId() == id_UsageTypeBase);

                if (t1 is null) return false;

                // The partition type is matched by the string form of its unique code, so the
                // stored GUID text must use the same formatting.
                // Written by ArgSet.CollectResults as material.Resolve().GetResult().ToString().
                var t2 = DynamicResultC.GetAll().FirstOrDefault(x => x.Resolve().GetResult().ToString() == guid_PartitionsType);

                if (t2 == null) return false;

                // All three lookups run before the object is created, so a missing reference
                // leaves the building unchanged.
                // Written by ArgSet.CollectResults as scale.Resolve().GetResult().ToString().
                var t3 = OrientationResult.GetItemSource().FirstOrDefault(x => x.Resolve().GetResult().ToString() == guid_RoofSlippyType);

                if (t3 == null) return false;

                // The new object is built and attached before its literals are set. No rollback
                // happens if a later step throws.
                var newObj = new ArgSet(WinMain.Building.stud_FLOORSPARAMETRICS, WinMain.Building,
                     AnnotationToolCommand.SetName(WinMain.Building.stud_FLOORSPARAMETRICS,
                     Title, 1, false, true, string.Empty),
                     ColorFactory.GetNewToken(1, 4), DisplayMode.Rendered);

                // The keys ArgSet.CollectResults reads these values from, in the same order.
                newObj.SetCalcerLiteral(ArgSet.SectionProperty, false, t1);
                newObj.SetCalcerLiteral(ArgSet.IsActiveProperty, false, __IsBalcony);
                newObj.SetCalcerLiteral(ArgSet.MaterialProperty, false, t2);
                newObj.SetCalcerLiteral(ArgSet.WidthProperty, false, __SpecifiedLiveLoad);
                newObj.SetCalcerLiteral(ArgSet.HeightProperty, false, __SpecifiedPartitionLoad);
                newObj.SetCalcerLiteral(ArgSet.DepthProperty, false, __MinimumPartitionLoad);
                newObj.SetCalcerLiteral(ArgSet.ScaleProperty, false, t3);

                // Each row becomes a top reinforcement cover. The plate material and both bar ids
                // are combined into one case-offset array, and offset and cover are set per row.
                // An empty array adds no covers. The rows are the set's primary and secondary
                // groups, the ones CollectResults writes as coverTop and coverBot; a row is made as
                // SortableRow.InsertAfter makes one, and its case and cover are the Index and
                // NominalValue that ScaledValueRow.ReadState gives back first and last.
                foreach (var item in coverTop)
                {
                    var q = new ScaledValueRow(newObj.PrimaryGroup.Items, newObj.GetCommand(),
                        newObj.PrimaryGroup, CaseOffset.GetArray(item.id_MaterialPlate, item.id_Bar1, item.id_Bar2), item.offset);
                    q.SetCalcerLiteral(ScaledValueRow.Index, false, item.id_Case);
                    q.SetCalcerLiteral(ScaledValueRow.NominalValue, false, item.cover);
                }

                foreach (var item in coverBot)
                {
                    var q = new ScaledValueRow(newObj.SecondaryGroup.Items, newObj.GetCommand(),
                        newObj.SecondaryGroup, CaseOffset.GetArray(item.id_MaterialPlate, item.id_Bar1, item.id_Bar2), item.offset);
                    q.SetCalcerLiteral(ScaledValueRow.Index, false, item.id_Case);
                    q.SetCalcerLiteral(ScaledValueRow.NominalValue, false, item.cover);
                }

                return true;
            }

            return false;
        }
    }
}
