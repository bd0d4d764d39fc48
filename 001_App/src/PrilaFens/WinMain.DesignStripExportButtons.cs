/*
 * Keeps a total-count text box in step with two combo boxes, and sends a strip export to whichever
 * CSi model the clicked button belongs to. Both combo handlers use the same formula, so the total
 * is current whichever box changes. Both export buttons call ExStripsToEtabs and pass it the
 * model, so one routine serves both programs.
 */
using Fluent;
using CSiAPIv1;
using System.Windows;
using devDept.Graphics;
using ETABSv1;
using System.Windows.Controls;
using System.Management;
using System.Reflection.Emit;

using devDept.Geometry;

namespace PrilaFens
{
    public partial class WinMain : RibbonWindow
    {
        #region === 3. EXPORT DESIGN STRIPS TO ETABS

        /// <summary>
        /// Shows 2*n2 + 2*n3 - 4 only when both selections are doubles, for example n2 = 3 and n3 =
        /// 4 give 6 + 8 - 4 = 10. If nothing is selected, the pattern match fails and "0" is shown.
        /// </summary>
        private void comb_N2_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (comb_N2.SelectedItem is double n2)
            {
                if (comb_N3.SelectedItem is double n3) NTotalText.Text = (2 * n2 + 2 * n3 - 4).ToString();
                else NTotalText.Text = "0";
            }
            else NTotalText.Text = "0";
        }

        private void comb_N3_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (comb_N2.SelectedItem is double n2)
            {
                if (comb_N3.SelectedItem is double n3) NTotalText.Text = (2 * n2 + 2 * n3 - 4).ToString();
                else NTotalText.Text = "0";
            }
            else NTotalText.Text = "0";
        }

        private void btn_ExportDesignStripsAPIETABS_Click(object sender, RoutedEventArgs e)
        {
            if (IsConnectedEtabs)
            {
                ExStripsToEtabs(etabs_cSapModel2020);
            }
            else MessageBox.Show("Vui lòng kết nối ETABS", "Đã xong", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// Passes the SAFE model object to the same exporter the ETABS button uses.
        /// </summary>
        private void btn_ExportDesignStripsAPISAFE_Click(object sender, RoutedEventArgs e)
        {
            if (IsConnectedSafe)
            {
                ExStripsToEtabs(safe_cSapModel2020);
            }
            else MessageBox.Show("Vui lòng kết nối ETABS", "Đã xong", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
        #endregion
    }
}
