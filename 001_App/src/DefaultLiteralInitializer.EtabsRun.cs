/*
 * Gathers a calculation item's settings and child rows from shared main-window state, and runs
 * only when ETABS section data is loaded. It parses a size list from a note field into value
 * pairs. It expands the child rebar rows, taken in a sorted order, into one segment entry per
 * storey. It then builds code filters for the building and reruns the scaled-grid computation on
 * each distinct secondary cell that has a source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

internal sealed partial class DefaultLiteralInitializer : CalcItemBase
{
    internal override void WriteToModel(CSiAPIv1.cSapModel sapModel, PausableWorker worker, int level)
    {
        if (PrilaFens.WinMain.winMainThis.EtabsData.Sections != null)
        {
            // When this check value is below 99 a message is shown, and the run continues past it
            // only if IsDisabled returns true.
            if (PrilaFens.WinMain.winMainThis._points[15] < 99)
            {
                MessageBox.Show(StringDecoder.GetString(995069604));
                if (!IsDisabled())
                    return;
            }
            // A false result from the worker stops the run before any setting is read.
            if (!worker.ReportIndentedMessage(StringDecoder.GetString(995066965), level, true))
                return;
            double lowerBound = GetValue(TaxColumn);
            double scale = GetValue(FeeColumn);
            double margin = GetValue(RateColumn);
            double minDepth = GetValue(TitleSetting);
            double maxWidth = GetValue(SurchargeColumn);
            double discount = GetValue(DiscountColumn);
            double penalty = GetValue(ServiceColumn);
            // These three settings are multiplied by 0.01, so a stored 25 becomes 0.25.
            double maxX = 0.01 * GetValue(HandlingColumn);
            double maxRatio = 0.01 * GetValue(StorageColumn);
            double maxDepth = 0.01 * GetValue(ReturnColumn);
            bool rounding = GetValue(RoundingFlag);
            bool hasBounds = GetValue(CurrencyFlag);
            double extent = GetValue(WarrantyColumn);
            string input = GetValue(NoteField);
            bool isClosed = GetValue(FreezeHeaderFlag);
            bool allowRotation = GetValue(LockedFlag);
            List<System.ValueTuple<double, double>> limitPairs = new List<System.ValueTuple<double, double>>();
            // Tokens split on spaces, x and X are taken in pairs, with the first value divided by
            // 10: "120x300 150x400" gives (12, 300) and (15, 400). Tokens that fail to parse are
            // skipped, including empty ones from repeated separators, and a lone trailing number
            // is dropped.
            string[] textArray2 = input.Split(new char[] { ' ', 'x', 'X' });
            // -1.0 marks that no first value of a pair is waiting.
            double num = -1.0;
            foreach (string str in textArray2)
            {
                if (double.TryParse(str, out double num2))
                {
                    if (num == -1.0)
                    {
                        num = num2 / 10.0;
                    }
                    else
                    {
                        limitPairs.Add(new System.ValueTuple<double, double>(num, num2));
                        num = -1.0;
                    }
                }
            }
            List<System.ValueTuple<double[], double[], bool, bool, bool, int[]>> segments = new List<System.ValueTuple<double[], double[], bool, bool, bool, int[]>>();
            // num3 counts the storey segments added so far across all rows.
            int num3 = 0;
            int count = Children.Count;
            int num5 = 0;
            foreach (LongVerticalRebars row in Children.OrderBy<LongVerticalRebars, int>(DelegateCache.DefaultInstance.MeasureSize))
            {
                num5++;
                double upperLimit = row.GetValue(LongVerticalRebars.SplitIndexColumn);
                string idText = row.GetValue(LongVerticalRebars.IdColumn);
                string firstText = row.GetValue(LongVerticalRebars.FirstColumn);
                string descriptionText = row.GetValue(LongVerticalRebars.DescriptionColumn);
                bool isVisible = row.GetValue(LongVerticalRebars.IsVisibleColumn);
                bool secondFlag = row.GetValue(LongVerticalRebars.SecondColumn);
                bool thirdFlag = row.GetValue(LongVerticalRebars.ThirdColumn);
                // Ids are parsed with scale 1.0 and truncated to int, while both value lists use
                // scale 0.1.
                int[] retRevitIds = ParseScaledValues(idText, 1.0, 0).Select(_ => (int)_).ToArray();
                double[] firstValues = ParseScaledValues(firstText, 0.1, 5);
                double[] secondValues = ParseScaledValues(descriptionText, 0.1, 5);
                foreach (KeyValuePair<string, System.ValueTuple<int, double, double>> storey in PrilaFens.WinMain.winMainThis.EtabsData.StoryLevels.OrderBy(_ => _.Value.Item1))
                {
                    // A storey is taken when its index exceeds the running count and is at most
                    // this row's limit. With storeys 1 to 5, a first row limited to 2 adds storeys
                    // 1 and 2, and a second row limited to 5 adds 3, 4 and 5.
                    if ((storey.Value.Item1 > num3) && (storey.Value.Item1 <= upperLimit))
                    {
                        segments.Add((firstValues, secondValues, isVisible, secondFlag, thirdFlag, retRevitIds));
                        num3++;
                    }
                }
                // After the last row, the list is padded to one entry fewer than the storey count
                // by repeating that row, with its first values used for both arrays.
                if (count == num5)
                {
                    while (segments.Count < (PrilaFens.WinMain.winMainThis.EtabsData.StoryLevels.Count - 1))
                    {
                        segments.Add((firstValues, firstValues, isVisible, secondFlag, thirdFlag, retRevitIds));
                    }
                }
            }

            ArcSegmentValue segmentValue = new ArcSegmentValue(LengthUnit.Centimeter);
            CodeFilters filters = new CodeFilters(PrilaFens.WinMain.MBuilding, BuildingDB.DB.EtabsVersion.Etabs2022, string.Empty, false, false, null, true, segmentValue);
            // Cells are filtered by HasSource and de-duplicated before each one is recomputed with
            // default arguments.
            foreach (SectionCalcReport report in filters.GetSecondaryCells().Where(DelegateCache.DefaultInstance.HasSource).Distinct().ToArray())
            {
                report.GetElement().ComputeScaledGrid(null, 0d, false, false, false, false);
            }
        }

        return;
    }
}
