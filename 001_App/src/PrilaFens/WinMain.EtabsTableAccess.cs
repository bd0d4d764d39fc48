/*
 * Reads and writes ETABS database tables through the CSI API, and handles a ribbon button that
 * imports model data. GetTableData fetches a table for editing and returns the call's outputs as a
 * tuple. SetTableData takes such a tuple, reads the same table again, and writes back.
 */
using System.Windows;
using CSiAPIv1;
using Fluent;

namespace PrilaFens
{
    /// <summary>
    /// Interaction logic for WinMain.xaml
    /// </summary>
    public partial class WinMain : RibbonWindow
    {
        /// <summary>
        /// The fresh read supplies the third and fourth arguments of the write. Only the tuple's
        /// numberFields and newTableData come from the caller.
        /// </summary>
        private void SetTableData((string tableName, int numberRecords, string[] tableData,
            int numberFields, string[] newTableData) t1, cSapModel cSapModel2020)
        {
            var temp = string.Empty;
            var fieldsKeysIncludedArrTmp = (string[])null;
            var numberRecordsTmp = 0;
            var tableDataTmp = (string[])null;
            int ret = 0;

            cSapModel2020.DatabaseTables.GetTableForEditingArray(
                t1.tableName, temp, ref numberRecordsTmp,
                ref fieldsKeysIncludedArrTmp, ref ret, ref tableDataTmp);

            ret = t1.numberFields;
            tableDataTmp = t1.newTableData;

            cSapModel2020.DatabaseTables.SetTableForEditingArray(t1.tableName, ref numberRecordsTmp,
                ref fieldsKeysIncludedArrTmp, ret, ref tableDataTmp);
        }

        private (string tableName, int numberRecords, string[] tableData, int numberFields, string[] newTableData) GetTableData(string tableName, cSapModel cSapModel2020)
        {
            var temp = string.Empty;
            int numberRecords = 0;
            string[] tableData = null;
            int numberFields = 0;
            string[] fieldsKeysIncludedArr = null;
            cSapModel2020.DatabaseTables.GetTableForEditingArray(
                tableName, temp, ref numberRecords,
                ref tableData, ref numberFields, ref fieldsKeysIncludedArr);
            // The tuple holds the outputs in argument order: numberRecords is the third argument,
            // tableData the fourth, numberFields the fifth and fieldsKeysIncludedArr the sixth.
            return (tableName, numberRecords, tableData, numberFields, fieldsKeysIncludedArr);
        }

         internal void Button_UpdateSD(object sender, RoutedEventArgs e)
        {
            // A negative _points[13], or the value 1 or 3, ends the handler through Report before
            // the ETABS connection is checked.
            if (!MBuilding.IsSafe || _points[13] < 0 || _points[13] == 1 || _points[13] == 3)
            {
                Report();
                return;
            }

            if (!IsConnectedEtabs)
            {
                ReportAPI();
                return;
            }

            // isInAPICalc is set to true only for the span of ImportModelData.
            isInAPICalc = true;

            ImportModelData();

            isInAPICalc = false;

        }
    }
}
