using System;
using System.Collections.Generic;
using System.Linq;

namespace PrilaFens
{
    public partial class WinMain
    {
        /// <summary>
        /// What the joint-shear check of DoDesign shares between joints: the design state, the
        /// materials read per beam section (fc, fy in kg/cm2 and the effective depth in cm, read
        /// once per section by GetFcFyD) and whether the design code has a joint-shear check.
        /// MeasureLower and MeasureUpper give a member framing into a joint its section, size,
        /// materials and the steel areas the analysis program's beam design asks for at its two
        /// ends (top and bottom at the first station, then at the last).
        /// </summary>
        private sealed class JointShearContext
        {
            public ColumnDesignState State;

            public Dictionary<SectionProperty, (double, double, double)> ShearsBySection;

            public bool IsSupported;

            internal ((( FramePlanItem, NodeMerger), bool, (double, double, double)), (SectionProperty, double, double, (double, double, double)), (double, double, double, double)) MeasureLower(((FramePlanItem, NodeMerger), bool, (double, double, double)) entry)
            {
                return Measure(entry);
            }

            internal (((FramePlanItem, NodeMerger), bool, (double, double, double)), (SectionProperty, double, double, (double, double, double)), (double, double, double, double)) MeasureUpper(((FramePlanItem, NodeMerger), bool, (double, double, double)) entry)
            {
                return Measure(entry);
            }

            private (((FramePlanItem, NodeMerger), bool, (double, double, double)), (SectionProperty, double, double, (double, double, double)), (double, double, double, double)) Measure(((FramePlanItem, NodeMerger), bool, (double, double, double)) entry)
            {
                FramePlanItem frame = entry.Item1.Item1;
                SectionProperty section = frame.GetSection();
                WinMain window = winMainThis;
                (double, double, double) materials = section == null ? (0d, 0d, 0d) : window.GetFcFyD(section, ShearsBySection);
                return (entry, (section, frame.SectionWidth, frame.SectionHeight, materials), GetEndAreas(window.EtabsData, frame));
            }

            /// <summary>
            /// Required top and bottom steel at the first and at the last design station of the
            /// frame (the largest of the rows at each station); zeros when the frame has no rows.
            /// </summary>
            private static (double, double, double, double) GetEndAreas(EtabsData2 data, FramePlanItem frame)
            {
                SceneObject key = frame.GetPrimaryKey();
                if (data == null || data.Pieces == null || key == null || !data.SceneNames.TryGetValue(key, out string name))
                {
                    return (0d, 0d, 0d, 0d);
                }
                var rows = data.Pieces.Where(row => row.Item1 == name).ToArray();
                if (rows.Length == 0)
                {
                    return (0d, 0d, 0d, 0d);
                }
                double first = rows.Min(row => row.Item2);
                double last = rows.Max(row => row.Item2);
                return (rows.Where(row => row.Item2 == first).Max(row => row.Item4),
                        rows.Where(row => row.Item2 == first).Max(row => row.Item6),
                        rows.Where(row => row.Item2 == last).Max(row => row.Item4),
                        rows.Where(row => row.Item2 == last).Max(row => row.Item6));
            }
        }
    }
}
