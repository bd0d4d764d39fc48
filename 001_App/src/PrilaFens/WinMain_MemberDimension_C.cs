/*
 * Fills the main window's quick-edit combo boxes from the frames the user has selected. QuickEdit
 * first clears every combo box and the total text. It then gathers the selected frame items into
 * winMainThis.mEleFrames and looks up each frame's section data in MBuilding.FrameDataByEntity.
 * For each property it collects the distinct values over the selection, and a combo box gets a
 * value only when all frames agree, so mixed selections leave it blank. It finishes by calling the
 * N3 selection handler directly.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using System.Windows.Controls;
using Fluent;
using MenuItem = System.Windows.Controls.MenuItem;
using ComboBox = System.Windows.Controls.ComboBox;
using System.Windows;

using Application = System.Windows.Application;
using MathNet.Numerics.LinearAlgebra;
using System.Windows.Threading;
using MathNet.Symbolics;
using ETABSv1;
using System.Runtime.ConstrainedExecution;
using System.Security.Cryptography;
using System.Security.Policy;


namespace PrilaFens
{
	public partial class WinMain : RibbonWindow
    {
        static void QuickEdit(IEnumerable<object> selectedObjects_Frame)
        {
            // Only null counts as no selection; an empty collection passes, yields an empty
            // mEleFrames and leaves every combo box blank.
            bool HasSelect() => selectedObjects_Frame != null;
            // Clearing first means a property with mixed values shows blank instead of the value
            // left over from the previous selection.
            winMainThis.comb_B2.SelectedItem = null;
            winMainThis.comb_B3.SelectedItem = null;
            winMainThis.comb_D.SelectedItem = null;
            winMainThis.comb_N2.SelectedItem = null;
            winMainThis.comb_N3.SelectedItem = null;
            winMainThis.NTotalText.Text = "0";
            winMainThis.comb_NC.SelectedItem = null;
            winMainThis.comb_BarEdge.SelectedItem = null;
            winMainThis.comb_BarCorner.SelectedItem = null;
            winMainThis.comb_BarCircle.SelectedItem = null;
            
            if (!HasSelect())
                return;

            // Keeps the building items that appear in the selection, in building order; each match
            // must be a FramePlanItem or Cast throws.
            winMainThis.mEleFrames = MBuilding.GetAllItemsWithChildren().Where(b => selectedObjects_Frame.Contains(b)).Cast<FramePlanItem>().ToArray();

            // 2nd D.
            var s2Ds = winMainThis.mEleFrames.Where(b => MBuilding.FrameDataByEntity[b.GetSection()].IsCircular).AsParallel().Select(b => MBuilding.FrameDataByEntity[b.GetSection()].GetDepth()).Distinct().Select(b => b).OrderBy(b => b).ToArray();

            var b2s = winMainThis.mEleFrames.Where(b => !MBuilding.FrameDataByEntity[b.GetSection()].IsCircular).AsParallel().Select(b => MBuilding.FrameDataByEntity[b.GetSection()].T2).Distinct().Select(b => b).OrderBy(b => b).ToArray();

            // Width merges rectangular T2 with circular depth, so values agree across shapes: T2
            // of 0.4 on every rectangle plus circles of depth 0.4 gives one value and selects 0.4,
            // while adding a 0.5 rectangle gives two values and leaves B2 blank.
            var s2BCs = b2s.Concat(s2Ds).Distinct().OrderBy(b => b).ToArray();
            if (s2BCs.Count() == 1)
                winMainThis.comb_B2.SelectedItem = s2BCs[0];

            var s3Ds = winMainThis.mEleFrames.Where(b => MBuilding.FrameDataByEntity[b.GetSection()].IsCircular).AsParallel().Select(b => MBuilding.FrameDataByEntity[b.GetSection()].GetDepth()).Distinct().Select(b => b).OrderBy(b => b).ToArray();

            var b3s = winMainThis.mEleFrames.Where(b => !MBuilding.FrameDataByEntity[b.GetSection()].IsCircular).AsParallel().Select(b => MBuilding.FrameDataByEntity[b.GetSection()].T3).Distinct().Select(b => b).OrderBy(b => b).ToArray();

            // Same rule as B2, with T3 in place of T2.
            var s3BCs = b3s.Concat(s3Ds).Distinct().OrderBy(b => b).ToArray();
            if (s3BCs.Count() == 1)
                winMainThis.comb_B3.SelectedItem = s3BCs[0];

            var s4Ds = winMainThis.mEleFrames.Where(b => MBuilding.FrameDataByEntity[b.GetSection()].IsCircular).AsParallel().Select(b => MBuilding.FrameDataByEntity[b.GetSection()].GetDepth()).Distinct().Select(b => b).OrderBy(b => b).ToArray();

            if (s4Ds.Count() == 1)
                winMainThis.comb_D.SelectedItem = s4Ds[0];

            // Counts are cast to double, so SelectedItem is set to a boxed double.
            var s10BCs = winMainThis.mEleFrames.AsParallel().Select(b => (double)MBuilding.FrameDataByEntity[b.GetSection()].GetR2BarCount()).Distinct().Select(b => b).OrderBy(b => b).ToArray();
            if (s10BCs.Count() == 1)
                winMainThis.comb_N2.SelectedItem = s10BCs[0];

            var s11BCs = winMainThis.mEleFrames.AsParallel().Select(b => (double)MBuilding.FrameDataByEntity[b.GetSection()].GetR3BarCount()).Distinct().Select(b => b).OrderBy(b => b).ToArray();
            if (s11BCs.Count() == 1)
                winMainThis.comb_N3.SelectedItem = s11BCs[0];

            var s12BCs = winMainThis.mEleFrames.AsParallel().Select(b => (double)MBuilding.FrameDataByEntity[b.GetSection()].GetCircularBarCount()).Distinct().Select(b => b).OrderBy(b => b).ToArray();
            if (s12BCs.Count() == 1)
                winMainThis.comb_NC.SelectedItem = s12BCs[0];

            // Along D.
            var edgeBarCs = winMainThis.mEleFrames.AsParallel().Select(b => MBuilding.FrameDataByEntity[b.GetSection()].GetRebarDiameter()).Distinct().Select(b => b).OrderBy(b => b).ToArray();
            if (edgeBarCs.Count() == 1)
                winMainThis.comb_BarEdge.SelectedItem = edgeBarCs[0] * 10;

            // Along S.
            var cornerBarCs = winMainThis.mEleFrames.AsParallel().Select(b => MBuilding.FrameDataByEntity[b.GetSection()].GetCornerRebarDiameter()).Distinct().Select(b => b).OrderBy(b => b).ToArray();
            if (cornerBarCs.Count() == 1)
                winMainThis.comb_BarCorner.SelectedItem = cornerBarCs[0] * 10;

            // Circular.
            var s15BCs = winMainThis.mEleFrames.Where(b => MBuilding.FrameDataByEntity.ContainsKey(b.GetSection()) && MBuilding.FrameDataByEntity[b.GetSection()].IsCircular).AsParallel().Select(b => MBuilding.FrameDataByEntity[b.GetSection()].GetRebarDiameter()).Distinct().Select(b => b).OrderBy(b => b).ToArray();
            if (s15BCs.Count() == 1)
                winMainThis.comb_BarCircle.SelectedItem = s15BCs[0] * 10;

            // Runs the N3 selection handler with null sender and arguments once every combo box is
            // set, so it sees the final selections.
            winMainThis.comb_N3_SelectionChanged(null, null);
        }

    }
}
