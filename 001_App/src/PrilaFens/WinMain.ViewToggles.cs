/*
 * The code exposes the main window's toggle buttons, combo boxes and text boxes as static
 * properties that other code can poll through the static window reference winMainThis. It also
 * holds button handlers that refill list_checkModel from MBuilding.CollectResults, build and save
 * a test model, and turn an entity's display settings into ReportLine rows. CoordinateXY converts
 * between the coordinate text boxes and model points. Its setter snaps a cursor point to polar
 * directions, keeps the snapped point in pRealProjected and writes the boxes. Its getter reads the
 * boxes back, and returns the kept point when the text is unchanged since that write. Box values
 * are model values divided by 100.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Microsoft.Win32;
using Vec = devDept.Geometry.Vector3D;

namespace PrilaFens
{
    /// <summary>
    /// Interaction logic for WinMain.xaml
    /// </summary>
    public partial class WinMain
    {
        #region Functions

        // The block's insertion point (its Element placement) at its Z on the storey: ComputeWidth, which takes the Z of the
        // placement's state (PlacementCalcer.GetZ(frame, ...) reads the same).
        double GetZ(BlockSource x, FrameAnalysis ms) => x.GetElement().ComputeWidth(ms.GetSpec(), true);
        /// <summary>
        /// Creates one ReportLine under line for each display property of e: layer, line type, line
        /// weight, colour method and the four colour channels.
        /// </summary>
        void GetProps(ElementGroup line, Entity e, bool doLayer = true)
        {
            // The layer row is skipped when doLayer is false or the name is null or empty; the
            // other rows are always created.
            if (doLayer && e.LayerName != null && e.LayerName != string.Empty)
                new ReportLine("Layer", line, new object[] { e.LayerName });
            new ReportLine("LineType Method", line, new object[] { e.LineTypeMethod.ToString() });
            // A null line type name is reported as the text "[ByLayer]" rather than left blank.
            new ReportLine("LineTypeName", line, new object[] { e.LineTypeName == null ? "[ByLayer]" : e.LineTypeName });
            new ReportLine("LineTypeScale", line, new object[] { e.LineTypeScale });
            new ReportLine("LineWeight Method", line, new object[] { e.LineWeightMethod.ToString() });
            new ReportLine("LineWeight", line, new object[] { e.LineWeight });


            new ReportLine("Color Method", line, new object[] { e.ColorMethod.ToString() });

            // The colour is reported as four separate rows, one per ARGB channel, each holding the
            // channel value.
            new ReportLine("Color A", line, new object[] { e.Color.A });
            new ReportLine("Color R", line, new object[] { e.Color.R });
            new ReportLine("Color G", line, new object[] { e.Color.G });
            new ReportLine("Color B", line, new object[] { e.Color.B });
        }

        /// <summary>
        /// The list is cleared before the toggle is tested, so clicking while RunCheckModel is off
        /// simply empties the results. Reading CheckModel_Tol also normalises the tolerance text
        /// box.
        /// </summary>
        private void btn_CheckModel_Click(object sender, RoutedEventArgs e)
        {
            list_checkModel.Clear();
            if (RunCheckModel)
            {
                var lst = MBuilding.CollectResults(CheckModel_Tol);
                foreach (var item in lst)
                {
                    list_checkModel.Add(item);
                }
            }
        }

        /// <summary>
        /// Same as btn_CheckModel_Click but runs the check whatever the toggle state.
        /// </summary>
        private void btn_DoCheck_Click(object sender, RoutedEventArgs e)
        {
            list_checkModel.Clear();
            var lst = MBuilding.CollectResults(CheckModel_Tol);
            foreach (var item in lst)
            {
                list_checkModel.Add(item);
            }
        }

        private void btn_SelectGripBotColumns_Click(object sender, RoutedEventArgs e)
        {
            // Gathers relatedObjects from every PointInfoItem in the results and adds them to the
            // current selection instead of replacing it; with no selection yet they become the
            // selection.
            var lst = list_checkModel.Where(o => o is PointInfoItem).SelectMany(b => (b as PointInfoItem).relatedObjects);
            if (SelectedObjects != null)
                SelectedObjects = SelectedObjects.Concat(lst);
            else
                SelectedObjects = lst;
        }
        #endregion


        #region New
        /// <summary>
        /// The test model is created only on first use, so repeated clicks add the "ACG" and "0"
        /// default layers to the same model.
        /// </summary>
        private void btn_New_Click_Build0(object sender, RoutedEventArgs e)
        {
            if (masterTest == null)
                masterTest = new TestModel();
            masterTest.BuildDefaultLayers("ACG");
            masterTest.BuildDefaultLayers("0");
        }
        private void btn_New_Click_Save0(object sender, RoutedEventArgs e)
        {
            SaveFileDialog daFile = new SaveFileDialog
            {
                Filter = "Model Files (Auto Eytabs>> |*.oap3d_test!0|All Files (*.*)|*.*",
                AddExtension = true,
                CheckPathExists = true
            };

            // ShowDialog returns true only when the user confirms a file name; cancelling writes
            // nothing.
            if (daFile.ShowDialog().Value)
            {
                Serializer.SerializeToFile(daFile.FileName, masterTest, 1, 1, 1, 1);
            }
        }

        #endregion

        /// <summary>
        /// The dialog is shown modally with the given owner only when it is a Window; any other
        /// AUDD is ignored.
        /// </summary>
        internal void DialogShow00(Dialogs.AUDD daDialog, Window owner)
        {
            if (daDialog is Window dlg)
            {
                dlg.Owner = owner;
                dlg.ShowDialog();
            }
        }


        #region Props

        /// <summary>
        /// Joins the three format version parts with dots, for example 2, 1 and 0 give "2.1.0".
        /// </summary>
        internal string Version => $"{FormatVersionMajor}.{FormatVersionMinor}.{FormatVersionPatch}";

        internal static ItemRegistry MasterSelectObject => masterSelectObject;


        #region Old Snap Stuff
        /// <summary>
        /// Each snap property is true only when both its own button and btn_SnapAll are checked;
        /// for example Node checked with SnapAll unchecked gives false.
        /// </summary>
        internal static bool Snap_Node => winMainThis.btn_SnapNode.IsChecked.Value == false ? false : winMainThis.btn_SnapAll.IsChecked.Value;
        internal static bool Snap_SnapEndPoint => winMainThis.btn_SnapEndPoint.IsChecked.Value == false ? false : winMainThis.btn_SnapAll.IsChecked.Value;
        internal static bool Snap_SnapMidPoint => winMainThis.btn_SnapMidPoint.IsChecked.Value == false ? false : winMainThis.btn_SnapAll.IsChecked.Value;
        internal static bool Snap_Intersection => winMainThis.btn_SnapIntersection.IsChecked.Value == false ? false : winMainThis.btn_SnapAll.IsChecked.Value;
        internal static bool Snap_Perpendicular => winMainThis.btn_SnapPerpendicular.IsChecked.Value == false ? false : winMainThis.btn_SnapAll.IsChecked.Value;
        internal static bool Snap_Dwg => winMainThis.btn_SnapDwg.IsChecked.Value == false ? false : winMainThis.btn_SnapAll.IsChecked.Value;
        internal static bool Snap_Nearest => winMainThis.btn_SnapNearest.IsChecked.Value == false ? false : winMainThis.btn_SnapAll.IsChecked.Value;
        internal static double Nearest_Distance => nearest_dist;

        #endregion

        #region ShowHides
        /// <summary>
        /// These display flags read their buttons directly, with no master switch.
        /// </summary>
        internal static bool ShowLevel => winMainThis.btn_ShowLevel.IsChecked.Value;
        internal static bool ShowStories => winMainThis.btn_ShowStories.IsChecked.Value;
        internal static bool ShowDimensionLine => winMainThis.btn_ShowDimensionLine.IsChecked.Value;
        internal static bool ShowGridLines => winMainThis.btn_ShowGridLines.IsChecked.Value;
        internal static bool ShowDwgArch => winMainThis.btn_ShowDwgArch.IsChecked.Value;
        internal static bool ShowExtrusion => winMainThis.btn_Extrusion.IsChecked.Value;
        internal static bool ShowLoad_Node => winMainThis.btn_ShowLoad_Node.IsChecked.Value;
        internal static bool ShowLoad_Frame => winMainThis.btn_ShowLoad_Frame.IsChecked.Value;
        internal static bool ShowLoad_Shell => winMainThis.btn_ShowLoad_Shell.IsChecked.Value;
        internal static bool ShowLoad_GravityOnly => winMainThis.btn_ShowLoad_GravityOnly.IsChecked.Value;
        internal static bool ShowLoad_WindLoad => winMainThis.btn_ShowLoad_Wind.IsChecked.Value;
        internal static bool ApplyReshapers => winMainThis.btn_ApplyReshapers.IsChecked.Value;
        #endregion
        /// <summary>
        /// Unlike the other flags, an indeterminate check state reads as false here instead of
        /// going through .Value.
        /// </summary>
        internal static bool ShowTextDialog => winMainThis.btn_ShowText.IsChecked ?? false;
        internal static bool ShowHighlite => winMainThis.btn_ShowHighlite.IsChecked ?? false;

        #region Analysis results
        /// <summary>
        /// While isNewOpen is set this reports false whatever the button says, and the two
        /// deformation properties below do the same.
        /// </summary>
        internal static bool ShowLiveAnalyze
        {
            get
            {
                if (isNewOpen)
                    return false;
                return winMainThis.btn_LiveAnalyze.IsChecked.Value;
            }
        }

        internal static bool Show_Deformation_2D
        {
            get
            {
                if (isNewOpen)
                    return false;
                return winMainThis.chk_Show_Deformation_2D.IsChecked.Value;
            }
        }
        internal static bool Show_Deformation_3D
        {
            get
            {
                if (isNewOpen)
                    return false;
                return winMainThis.chk_Show_Deformation_3D.IsChecked.Value;
            }
        }

        /// <summary>
        /// Maps the selected combo text to 0, 1 or 2. A null selection or unmatched text gives 0,
        /// the same as the first option.
        /// </summary>
        internal static int DriftType
        {
            get
            {
                int returnValue = 0;
                string val = (winMainThis.comb_Drift_Type.SelectedItem as string);
                switch (val)
                {
                    case "Max. (Avg. Equal)":
                        returnValue = 0;
                        break;
                    case "Avg.Max. (Avg. 30%)":
                        returnValue = 1;
                        break;
                    case "Round(Avg.Max.,1)":
                        returnValue = 2;
                        break;
                    default:
                        break;
                }
                return returnValue;
            }
        }
        /// <summary>
        /// Maps the selected combo text to 0 or 1; a null or unmatched selection also gives 0.
        /// </summary>
        internal static int CMRType
        {
            get
            {
                int returnValue = 0;
                var val = (winMainThis.comb_CMR_Type.SelectedItem as string);
                switch (val)
                {
                    case "Zero To Height":
                        returnValue = 0;
                        break;
                    case "Roof To 80% Height":
                        returnValue = 1;
                        break;
                    default:
                        break;
                }
                return returnValue;
            }
        }
        internal static bool Show_LiveCMR => winMainThis.btn_LiveCMR.IsChecked.Value;
        internal static bool Show_LiveNM => winMainThis.btn_LiveNM.IsChecked.Value;
        internal static bool ShowL_LiveDrift => winMainThis.btn_LiveDrift.IsChecked.Value;
        internal static bool ShowL_LivePeriod => winMainThis.btn_LivePeriod.IsChecked.Value;
        internal static bool ShowL_LivePeriod2 => winMainThis.btn_LivePeriod2.IsChecked.Value;
        internal static bool ShowL_LiveDesignColumn => winMainThis.btn_LiveDesignColumn.IsChecked.Value;
        internal static bool ShowL_LiveDesignWall => winMainThis.btn_LiveDesignWall.IsChecked.Value;

        #endregion

        internal static bool ShowShowWidthA => winMainThis.btn_ShowWidthA.IsChecked.Value;
        internal static bool ShowShowWidthB => winMainThis.btn_ShowWidthB.IsChecked.Value;
        internal static bool ShowEndRelease => winMainThis.btn_ShowEndRelease.IsChecked.Value;
        internal static bool ShowAtLevelOnly => winMainThis.btn_ShowAtLevelOnly.IsChecked.Value;
        internal static bool ShowRealBeamsPlan => winMainThis.btn_ShowRealBeamsPlan.IsChecked.Value;
        internal static bool ShowShowDetailedSections => winMainThis.btn_ShowDetailedSections.IsChecked.Value;
        internal static bool ShowPunchResult => winMainThis.btn_ShowPunchResult.IsChecked.Value;
        internal static bool ShowKs => winMainThis.btn_ShowKs.IsChecked.Value;
        #region Check Model
        /// <summary>
        /// Read by btn_CheckModel_Click to decide whether clicking reruns the check.
        /// </summary>
        internal static bool RunCheckModel => winMainThis.btn_CheckModel.IsChecked.Value;
        #endregion

        #region Selection Stuff
        internal static bool CanSelectStory => winMainThis.btn_CanSelect_Story.IsChecked.Value;
        internal static bool CanSelectGrideSystem => winMainThis.btn_CanSelect_GridSystem.IsChecked.Value;
        internal static bool CanSelectGride => winMainThis.btn_CanSelect_Grid.IsChecked.Value;
        internal static bool CanSelectDwg => winMainThis.btn_CanSelect_Dwg.IsChecked.Value;
        internal static bool CanSelectLevel => winMainThis.btn_CanSelect_Level.IsChecked.Value;
        internal static bool CanSelectDimension => winMainThis.btn_CanSelect_Dimension.IsChecked.Value;
        #endregion

        /// <summary>
        /// Default font size 0 and object-snap size 15 until set.
        /// </summary>
        internal static float DaFontSize { get; set; } = 0;
        internal static float DaOSnapSize { get; set; } = 15;


        internal WinMain WinMainThis => winMainThis;

        #region Getters and Static Settters
        /// <summary>
        /// The text is parsed, rounded to one decimal and clamped to 1..100, then written back so
        /// the box shows the value in use. For example "0.35" becomes 0.4 and then 1, "abc" becomes
        /// 0 and then 1, and "250" becomes 100.
        /// </summary>
        internal static double CheckModel_Tol
        {
            get
            {
                double daDist = double.TryParse(winMainThis.tbx_Check_Tol.Text, out double res1) ? res1 : 0;
                daDist = Math.Round(daDist, 1);
                if (daDist < 1)
                    daDist = 1;
                if (daDist > 100)
                    daDist = 100;
                winMainThis.tbx_Check_Tol.Text = daDist.ToString();
                return daDist;
            }
        }

        /// <summary>
        /// The title is updated through Dispatcher.Invoke, so the setter can run off the UI thread.
        /// A null file shows "&lt;UnSaved Model&gt;" in place of the file name.
        /// </summary>
        System.IO.FileInfo FileCurr
        {
            get => fileCurr;
            set
            {
                fileCurr = value;
                this.Dispatcher.Invoke(() =>
                {
                    if (fileCurr != null)
                        this.Title = fileCurr.Name + "  -  " + title;
                    else
                        this.Title = "<UnSaved Model>  -  " + title;
                });
            }
        }
        /// <summary>
        /// Assigning the current value does nothing. Otherwise the progress bar is switched to
        /// indeterminate while saving and back when done, on the UI thread.
        /// </summary>
        bool IsSaving
        {
            get => isSaving;
            set
            {
                if (isSaving == value)
                    return;
                isSaving = value;
                if (isSaving)
                    this.Dispatcher.Invoke(new Action(() => progress.IsIndeterminate = true));
                else
                    this.Dispatcher.Invoke(new Action(() => progress.IsIndeterminate = false));
            }
        }

        /// <summary>
        /// Text box values relate to model values by a factor of 100, either as X and Y or as
        /// distance and angle in degrees, optionally relative to the previous point.
        /// </summary>
        internal static (double, double) CoordinateXY
        {
            get
            {
                bool isDelta = winMainThis.toggle_Delta.IsChecked.Value;
                bool isXY = winMainThis.toggle_XYLT.IsChecked.Value;

                double x, y;
                double prevPointX = 0, prevPointY = 0;
                // The previous point's offsets come from GetWidth and GetHeight of pointPrev; they
                // stay zero when there is no previous point.
                if (winMainThis.pointPrev != null)
                {
                    prevPointX = winMainThis.pointPrev.Value.GetWidth();
                    prevPointY = winMainThis.pointPrev.Value.GetHeight();
                }

                x = 0;
                y = 0;
                double theta = 0;
                double coX, coY;
                bool doUpdate = false;
                coX = coordX;
                coY = coordY;

                // A difference from the strings last written by the setter means the user typed.
                // Unparsable text keeps the stored coordX or coordY.
                if (coordYstr != winMainThis.tbx_CoordinateY.Text ||
                    coordXstr != winMainThis.tbx_CoordinateX.Text)
                {
                    doUpdate = true;

                    if (double.TryParse(winMainThis.tbx_CoordinateX.Text, out double res1))
                        coX = res1;
                    if (double.TryParse(winMainThis.tbx_CoordinateY.Text, out double res2))
                        coY = res2;
                }

                // With untouched text and a previous point, the stored snapped point is returned
                // instead of rebuilding it from the formatted text.
                if (!doUpdate && winMainThis.pointPrev != null)
                {
                    return (winMainThis.pRealProjected.X, winMainThis.pRealProjected.Y);
                }

                if (isXY)
                {
                    // XY mode: for example boxes 1.5 and 2 with delta on and a previous point of
                    // (100, 50) give (250, 250).
                    x = coX * 100;
                    y = coY * 100;
                    if (isDelta)
                    {
                        x = x + prevPointX;
                        y = y + prevPointY;
                    }
                }
                else
                {

                    // Polar mode: the X box is distance divided by 100 and the Y box is the angle
                    // in degrees, so 2 and 90 give about (0, 200).
                    double ShpeDistance = coX * 100;
                    theta = coY;
                    x = ShpeDistance * Math.Cos((theta * Math.PI) / 180);
                    y = ShpeDistance * Math.Sin((theta * Math.PI) / 180);
                    if (isDelta)
                    {
                        x = x + prevPointX;
                        y = y + prevPointY;

                    }

                }
                return (x, y);
            }
            set
            {
                bool isDelta = winMainThis.toggle_Delta.IsChecked.Value;
                bool isXY = winMainThis.toggle_XYLT.IsChecked.Value;

                // The raw point is kept in realX and realY before any polar snapping.
                realX = value.Item1;
                realY = value.Item2;

                double prevPointX = 0, prevPointY = 0;
                if (winMainThis.pointPrev != null)
                {
                    prevPointX = winMainThis.pointPrev.Value.GetWidth();
                    prevPointY = winMainThis.pointPrev.Value.GetHeight();
                }


                double x, y;


                Point2D realPoint = new Point2D(realX, realY);


                var polar = GetPolar();
                realPoint = new Point2D(realX, realY);
                // Snapping needs both a non-empty polar list and a previous point; otherwise the
                // raw point is used.
                if (CollectionHelpers.NotEmptyOrNull(polar) && winMainThis.pointPrev.HasValue)
                {
                    Point2D pp = new Point2D(prevPointX, prevPointY);

                    // Angle of the direction from the previous point to the cursor, compared with
                    // each polar angle below.
                    double theAng = new Segment2D(pp, realPoint).Tan().Angle;

                    // The largest cosine of the difference marks the polar angle closest to that
                    // direction. The list is sorted ascending, so Last picks it.
                    var ang = polar.Select(b => (b, Math.Cos(b - theAng))).OrderBy(o => o.Item2).Last().b;

                    // A 100-unit line from the previous point along the chosen angle. The snapped
                    // point is taken at the cursor's projection parameter along it.
                    var projLine = new Segment2D(prevPointX, prevPointY, prevPointX + 100 * Math.Cos(ang), prevPointY + 100 * Math.Sin(ang));
                    double lam = projLine.Project(new Point2D(realX, realY));
                    realPoint = projLine.PointAt(lam);
                }




                // Stored for the getter, which returns it while the text boxes are unchanged.
                winMainThis.pRealProjected = realPoint;


                double coX = realPoint.X;
                double coY = realPoint.Y;


                // In delta mode the box values are relative to the previous point, so it is
                // subtracted first.
                double dx = coX - (isDelta ? prevPointX : 0);
                double dy = coY - (isDelta ? prevPointY : 0);

                if (isXY)
                {
                    coX = dx / 100;
                    coY = dy / 100;

                }
                else
                {
                    // Polar output is length divided by 100 and Atan2 in degrees, in the range
                    // -180..180. For example dx 0 and dy -200 give 2 and -90.
                    coX = Math.Sqrt(Math.Pow(dx, 2) + Math.Pow(dy, 2)) / 100;
                    coY = Math.Atan2(dy, dx) * 180 / Math.PI;
                }

                // A locked axis keeps both its stored value and its text. The formatted string is
                // saved so the getter can detect later user edits by comparing text.
                if (!winMainThis.toggle_LockX.IsChecked.Value)
                {
                    coordX = coX;
                    coordXstr = coX.ToString("###0.00###");
                    winMainThis.tbx_CoordinateX.Text = coordXstr;
                }
                if (!winMainThis.toggle_LockY.IsChecked.Value)
                {
                    coordY = coY;
                    coordYstr = coY.ToString("###0.00###");
                    winMainThis.tbx_CoordinateY.Text = coordYstr;
                }
            }
        }

        /// <summary>
        /// Maps the combo index to a count of evenly spaced directions in radians. Index 0 or any
        /// unknown index gives an empty list, which turns snapping off. For example index 1 gives
        /// 0, π/2, π and 3π/2.
        /// </summary>
        internal static List<double> GetPolar()
        {
            int numberPolar = 1;
            switch (winMainThis.Comb_Polar.SelectedIndex)
            {
                case 1: numberPolar = 4;
                    break;
                case 2:
                    numberPolar = 8;
                    break;
                case 3:
                    numberPolar = 12;
                    break;
                case 4:
                    numberPolar = 24;
                    break;
                case 5:
                    numberPolar = 36;
                    break;
                case 6:
                    numberPolar = 72;
                    break;
                default:
                    break;
            }
            if (numberPolar == 1)
                return new List<double>();
            var ret = new List<double>();
            for (int i = 0; i < numberPolar; i++)
            {
                
                ret.Add(((double)i * Math.PI * 2) / (double)numberPolar);
            }
            return ret;
        }
        /// <summary>
        /// Write-only; it only sets the Z text box.
        /// </summary>
        internal static string CoordinateZ
        {
            set => winMainThis.tbx_CoordinateZ.Text = value;
        }

        #endregion

        #region Old Selected Objects
        /// <summary>
        /// Instance wrapper over the SelectedObjectsNoStaticProperty dependency property.
        /// </summary>
        public IEnumerable<object> SelectedObjectsNoStatic
        {
            get { return (IEnumerable<object>)GetValue(SelectedObjectsNoStaticProperty); }
            set { SetValue(SelectedObjectsNoStaticProperty, value); }
        }

        /// <summary>
        /// isAddRemoveMode is true only while SelectedObjects is assigned, so code that reacts to
        /// that assignment can tell it came through this add/remove path.
        /// </summary>
        internal static void SelectedObjects_AddRemove(IEnumerable<object> newList)
        {
            isAddRemoveMode = true;
            SelectedObjects = newList;
            isAddRemoveMode = false;
        }


        #endregion

        #endregion
    }
}
