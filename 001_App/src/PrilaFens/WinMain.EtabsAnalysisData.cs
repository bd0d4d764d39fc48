/*
 * Handles ribbon buttons that read, merge, clear and save structural analysis and design data, and
 * fills summary boxes with column counts, reinforcement percentages and PMM ranges. Each read
 * handler calls ReadEtabsData2 with different flags, then attempts ComputeSectionAngles and
 * refreshes the view through btn_ChangeViewOptions. All handlers share the etabsData held on
 * WinMain.winMainThis. Two helpers measure the plan distance from a point to a segment and test
 * whether two members share an endpoint.
 */
using System;
using System.Linq;
using System.Windows;
using devDept.Geometry;
using Fluent;

namespace PrilaFens;
public partial class WinMain : RibbonWindow
{
    #region Columns Check system
    /// <summary>
    /// Drops Z, projects the point onto seg2 and returns the distance to the point found at that
    /// projection.
    /// </summary>
    private double Distance(Segment2D seg2, Point3D point3D)
    {
        var p = new Point2D(point3D.X, point3D.Y);
        var q = seg2.PointAt(seg2.Project(p));
        return p.DistanceTo(q);
    }
    /// <summary>
    /// True when any endpoint of w1 matches any endpoint of w2 within 1E-07. Only the first two
    /// points are compared, so each list needs at least two.
    /// </summary>
    bool IsConnected(DynamicValue w1, DynamicValue w2) => AnnotationToolCommand.AreEqual3D(w1.GetPointList()[0], w2.GetPointList()[0], 1E-07) || AnnotationToolCommand.AreEqual3D(w1.GetPointList()[0], w2.GetPointList()[1], 1E-07) || AnnotationToolCommand.AreEqual3D(w1.GetPointList()[1], w2.GetPointList()[0], 1E-07) || AnnotationToolCommand.AreEqual3D(w1.GetPointList()[1], w2.GetPointList()[1], 1E-07);
    private void Button_Click_Read_EtabsAnalyzeData_ColsOnly(object sender, RoutedEventArgs e)
    {
        ReadEtabsData2(true, true, false, true);

        try
        {
            // Any exception here is swallowed so the view still refreshes after a read.
            WinMain.winMainThis.EtabsData.ComputeSectionAngles(false);
        }
        catch
        { }
        btn_ChangeViewOptions(null, null);
    }
    private void Button_Click_Read_EtabsAnalyzeData(object sender, RoutedEventArgs e)
    {
        ReadEtabsData2(true, true, false, true, readPierForces: true);

        try
        {
            WinMain.winMainThis.EtabsData.ComputeSectionAngles(false);
        }
        catch
        { }
        btn_ChangeViewOptions(null, null);
    }

    private void Button_Click_ReadAndMerge_EtabsAnalyzeData(object sender, RoutedEventArgs e)
    {
        ReadEtabsData2(true, true, false, true, readPierForces: true, mergeWithPrev: true);

        try
        {
            WinMain.winMainThis.EtabsData.ComputeSectionAngles(false);
        }
        catch
        { }
        btn_ChangeViewOptions(null, null);
    }

    private void Button_Click_Clear_EtabsAnalyzeData(object sender, RoutedEventArgs e)
    {
        // After clearing, a save shows the warning because etabsData is null.
        WinMain.winMainThis.etabsData = null;
    }
    private void Button_Click_Save_EtabsAnalyzeData(object sender, RoutedEventArgs e)
    {
        if (etabsData == null)
        {
            MessageBox.Show(StringDecoder.GetString(994780597), StringDecoder.GetString(994805244), MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }

        var dialog = new Microsoft.Win32.SaveFileDialog()
        {
            Filter = StringDecoder.GetString(994780264),
            AddExtension = true,
            CheckPathExists = true
        };
        if (dialog.ShowDialog().Value)
        {
            Serializer.SerializeToFile(dialog.FileName, etabsData, 2, FormatVersionMajor, FormatVersionMinor, FormatVersionPatch);
        }
    }
    private void Button_Click_ReadEtabsDesignData(object sender, RoutedEventArgs e)
    {

        ReadEtabsData2(false, true, true, false);

        // Keeps sections whose Item3 is 0, 1 or 2 and groups them by the X and Y of their
        // location, so each group is one vertical stack. For example, sections at (0,0) with Z 3,
        // 0 and 6 form one group ordered 0, 3, 6.
        var colTips = WinMain.winMainThis.EtabsData.Sections.Where(x=>x.Item3>=0&&x.Item3<3).GroupBy(x => (x.Item4.GetLocation().X, x.Item4.GetLocation().Y)).Select(b => b.OrderBy(z => z.Item4.GetLocation().Z).ToArray()).ToList();

       // Builds a key for each stack from its Item1 values, and Distinct then counts stacks with
       // identical keys once.
       var colTipsString  = colTips.Select(b => string.Join(StringDecoder.GetString(994823885), b.SelectMany(z => z.Item1))).Distinct();

        tbx_AllCols.Text = colTips.Count.ToString();
        tbx_ColTips.Text = colTipsString.Count().ToString();

        // Infinite and NaN ratios, such as those from a zero gross area, fail the comparison and
        // are dropped.
        var percents = colTips.SelectMany(x => x).Select(x => GetPercent(x.Item5)).Where(x => x < double.PositiveInfinity).ToArray();

        // Max and Min throw on an empty array, so the HasItems check shows placeholder text
        // instead.
        tbx_MaxPercent.Text = !CollectionHelpers.HasItems(percents) ? StringDecoder.GetString(994814001) : percents.Max().ToString() + StringDecoder.GetString(994814171);
        tbx_MinPercent.Text = !CollectionHelpers.HasItems(percents) ? StringDecoder.GetString(994814001) : percents.Min().ToString() + StringDecoder.GetString(994814171);

        var PMMs = WinMain.winMainThis.EtabsData.Segments.Select(x => x.Item6).ToArray();

        tbx_MaxPMM.Text = !CollectionHelpers.HasItems(PMMs) ? StringDecoder.GetString(994814001) : Math.Round(PMMs.Max(),3).ToString();
        tbx_MinPMM.Text = !CollectionHelpers.HasItems(PMMs) ? StringDecoder.GetString(994814001) : Math.Round(PMMs.Min(),3).ToString();

        btn_ChangeViewOptions(null, null);
    }

    private double GetPercent(string secName)
    {
        // The cast yields null when no joint has this name or it is not a ColumnSection, giving 0.
        var aa = WinMain.winMainThis.EtabsData.Joints.Where(x => x.Name == secName).FirstOrDefault() as ColumnSection;
        if (aa != null)
        {
            // Rebar area 40 over gross area 2000 gives 2.0 percent.
            return Math.Round((aa.GetRebarArea() / aa.GetGrossArea()) * 100, 2);
        }
        return 0;
    }

    #endregion
}
