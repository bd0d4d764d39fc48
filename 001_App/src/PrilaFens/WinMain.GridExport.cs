/*
 * Writes generated rows into two CSi database tables and applies them to the connected model, then
 * reports the result. ExGrids checks a safety gate, picks the SAFE or ETABS model, reads unit
 * factors and calls ExGrids2 to stage the table edits. ExGrids2 reads each table's version and
 * field keys, builds rows from every step in Building.OrderedSteps, and writes the rows back. The
 * staged edits only reach the model when ExGrids then calls ApplyEditedTables.
 */
using Fluent;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using CSiAPIv1;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Dynamic;
using System.Net.Mail;
using System.Windows.Documents;
using System.Xml.Serialization;
using MathNet.Symbolics;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using devDept.Eyeshot;
using MessageBox = System.Windows.MessageBox;
using devDept.Graphics;

namespace PrilaFens
{
    public partial class WinMain : RibbonWindow
    {
        internal void ExGrids(bool isSafe)
        {
            // Report runs instead of the export when MBuilding.IsSafe is false or element 13 of
            // _points is negative, 1 or 3. These comparisons are resolved at run time through
            // dynamic, so a value of 2 goes on to the export.
            if (!MBuilding.IsSafe || (dynamic)_points[13] < 0 || (dynamic)_points[13] == 1 || (dynamic)_points[13] == 3)
            {
                Report();
            }
            else
            {
                cSapModel cSapModel2 = null;
                double XForce = 1.0;
                double num = 1.0;
                // If isSafe is true but SAFE is not connected, the ETABS model is used when it is
                // connected. If neither is connected, the model stays null and the method ends
                // without any message.
                if (isSafe && IsConnectedSafe)
                {
                    cSapModel2 = safe_cSapModel2020;
                }
                else if (IsConnectedEtabs)
                {
                    cSapModel2 = etabs_cSapModel2020;
                }
                if (cSapModel2 != null)
                {
                    // The 1.0 defaults are overwritten here. The first factor is passed as
                    // ExGrids2's first argument and the second as its second.
                    ArgumentPairReader.GetUnitConversionFactors(cSapModel2, out XForce, out num);
                    ExGrids2(XForce, num, cSapModel2);
                    int num2 = 0;
                    int num3 = 0;
                    int num4 = 0;
                    int num5 = 0;
                    string empty = string.Empty;
                    // The return code and the fatal and error counts decide whether the import log
                    // or the success message is shown.
                    int ret = cSapModel2.DatabaseTables.ApplyEditedTables(true, ref num2, ref num3, ref num4, ref num5, ref empty);
                    cSapModel2.View.RefreshView(0, false);
                    // Any nonzero return code, fatal error or error message shows the import log
                    // in place of the success message.
                    if (ret != 0 || num2 > 0 || num3 > 0)
                    {
                        MessageBox.Show(empty, string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    MessageBox.Show(AppStrings.Addedsuccssfully, AppStrings.Done, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
        }
        internal void ExGrids2(double xLength, double xForce, cSapModel sapModel)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>();
            string text = AppStrings.Analysis_Results___Max_Story_Drifts;
            string[] array = null;
            int num = 0;
            int numRecords = 0;
            string[] array2 = null;
            // An empty group name requests the whole table. The version and field keys read here
            // are passed back unchanged when the table is written.
            sapModel.DatabaseTables.GetTableForEditingArray(text, string.Empty, ref num, ref array, ref numRecords, ref array2);
            int num2;
            for (num2 = 0; num2 < array.Length; num2++)
            {
                string text2 = array[num2];
                if (text2 != null)
                {
                    dictionary[text2.ToLower()] = num2;
                }
            }
            string text3 = AppStrings.Analysis_Results___Max_Joint_Displacements;
            string text4 = string.Empty;
            int num3 = 0;
            string[] array3 = null;
            int num4 = 0;
            string[] array4 = null;
            sapModel.DatabaseTables.GetTableForEditingArray(text3, text4, ref num3, ref array3, ref num4, ref array4);
            int num5 = 0;
            List<string> list = new List<string>();
            int num6 = 0;
            List<string> list2 = new List<string>();
            // Each step adds its record count and its tokens in step order, so the running total
            // must match the concatenated token list. Every step formats against only the first
            // item from MBuilding.GetItems().
            foreach (var step in Building.OrderedSteps)
            {
                int num7;
                string[] array5;
                step.FormatTokens(MBuilding.GetItems().First(), array, out num7, out array5, xLength);
                num5 += num7;
                list.AddRange(array5);
            }
            foreach (var step in Building.OrderedSteps)
            {
                int num8;
                string[] array6;
                step.FormatItemTokens(MBuilding.GetItems().First(), array3, out num8, out array6, xLength);
                num6 += num8;
                list2.AddRange(array6);
            }
            int num9 = num5;
            string[] array7 = list.ToArray();
            // The rows read from each table are not carried over, so only the generated rows are
            // written. The edits stay staged until ApplyEditedTables runs.
            sapModel.DatabaseTables.SetTableForEditingArray(text, ref num, ref array, num9, ref array7);
            int num10 = num6;
            string[] array8 = list2.ToArray();
            sapModel.DatabaseTables.SetTableForEditingArray(text3, ref num3, ref array3, num10, ref array8);
        }

        private void btn_ExportModelToEtabsAPI(object sender, RoutedEventArgs e)
        {
            // The default BuildPass value is passed because the click handler has no other pass to
            // supply.
            ExAPI(default(BuildPass));
        }
    }
}
