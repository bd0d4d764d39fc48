/*
 * Exports a quantity takeoff to Excel. After the user picks a save path, a region is built from
 * the shared building's selected entry, and its symmetric members whose primary key is in the
 * shared selection are passed with that path to D_Metreh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Fluent;

namespace PrilaFens
{
    public partial class WinMain : RibbonWindow
    {
        /// <summary>
        /// Static, so every window shares it; each boxed primary key is matched against it with
        /// default equality.
        /// </summary>
        protected static System.Collections.Generic.IEnumerable<object> selectedObjects;

        internal static AnnotationToolCommand building;

        private void btn_RunMetreh_Excell2_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "متره Excel (*.xlsx) | *.xlsx",
                AddExtension = true,
                CheckPathExists = true
            };
            if (saveFileDialog.ShowDialog().Value)
            {
                RegionBuilder2 regionBuilder = new RegionBuilder2(WinMain.building, WinMain.building.GetSelectedEntry(), true, new BuildOptions());
                regionBuilder.Build(true, true, true, null, null, true, true, false, false);
                // Where is deferred, so the selection is read only when D_Metreh enumerates the
                // result.
                D_Metreh(saveFileDialog.FileName, false, true, System.Linq.Enumerable.Where(regionBuilder.GetAllItemsWithChildren(), (StructuralMember b) => b.IsSymmetric && System.Linq.Enumerable.Contains(selectedObjects, (object)b.GetPrimaryKey())));
            }
        }
    }
}
