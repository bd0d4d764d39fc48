/*
 * Checks the command's collections and settings and writes each problem into the report passed to
 * Validate: an error message with the report's error flag set, or a warning message with its
 * warning flag set. Validate runs a fixed sequence of checks and has no early return, so one call
 * can add many messages. It starts with the design-code check and the pre-validation step, then
 * checks block references, item counts, names through CheckNames, the scale range, column
 * references and group names. It ends with the post-validation and processor steps. Message texts
 * come from StringDecoder by numeric key, and a name is put in front of the text when the check is
 * about one item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrilaFens;

internal sealed partial class AnnotationToolCommand : EntityBase
{
    #region Validation

    internal override void Validate(BuildOptions report)
    {
        CheckDesignCode(report);
        PreValidate(report);
        ReportIfAnyFlagged(report);

        // Fails only when no block at all passes IsNamedRef; one passing block is enough.
        if (Blocks.Where(DelegateCache.Instance.IsNamedRef).Count() < 1)
        {
            report.GetErrors().Add(StringDecoder.GetString(994723919));

            report.SetHasErrors(true);
        }

        #region

        // Each of the nine collections gets the bounds 1 and int.MaxValue, with a StringDecoder
        // text passed as its first argument.
        CheckItemCount(StringDecoder.GetString(994723945), ElementChecks, report, 1, int.MaxValue);
        CheckItemCount(StringDecoder.GetString(994723957), Containers, report, 1, int.MaxValue);
        CheckItemCount(StringDecoder.GetString(994723845), ElementRules, report, 1, int.MaxValue);
        CheckItemCount(StringDecoder.GetString(994723867), DeflectionRules, report, 1, int.MaxValue);
        CheckItemCount(StringDecoder.GetString(994723886), PrimaryItems, report, 1, int.MaxValue);
        CheckItemCount(StringDecoder.GetString(994723896), SecondaryItems, report, 1, int.MaxValue);
        CheckItemCount(StringDecoder.GetString(994724046), TertiaryItems, report, 1, int.MaxValue);
        CheckItemCount(StringDecoder.GetString(994724057), OrderedSteps, report, 1, int.MaxValue);
        CheckItemCount(StringDecoder.GetString(994724075), buildings, report, 1, int.MaxValue);

        #endregion

        #region

        // Every call here checks uniqueness, and only ConnectionRules turns its findings into
        // warnings. Names are compared only within one call, so the same name in buildings and in
        // Containers is not reported.
        CheckNames(buildings, false, report, false, true, true);
        CheckNames(Containers, false, report, false, true, true);
        CheckNames(ElementRules, true, report, false, true, true);
        CheckNames(ConnectionRules, false, report, true, true, true);
        // CommonCalcers is joined to UpperCalcers here and to LowerCalcers on the next line. A
        // common name must therefore differ from every upper and every lower name, and a duplicate
        // inside CommonCalcers is reported by both calls.
        CheckNames(CommonCalcers.Concat<CalcerBase>(UpperCalcers), false, report, false, true, true);
        CheckNames(CommonCalcers.Concat<CalcerBase>(LowerCalcers), false, report, false, true, true);
        CheckNames(ElementChecks, false, report, false, true, true);
        CheckNames(DeflectionRules, false, report, false, true, true);
        CheckNames(Processors, false, report, false, true, true);
        CheckNames(ColumnRules, false, report, false, true, true);
        CheckNames(Columns, false, report, false, true, true);
        CheckNames(Blocks, false, report, false, true, true);
        CheckNames(valves, false, report, false, true, true);
        CheckNames(BuildingStore, false, report, false, true, true);
        CheckNames(braceRows, false, report, false, true, true);
        CheckNames(SecondaryItems, true, report, false, true, true);
        CheckNames(TertiaryItems, true, report, false, true, true);
        CheckNames(OrderedSteps, true, report, false, true, true);
        CheckNames(AuxiliaryRules, false, report, false, true, true);
        CheckNames(SupplementaryRules, false, report, false, true, true);
        CheckNames(tableParameters, false, report, false, true, true);
        CheckNames(numericParameters, false, report, false, true, true);
        CheckNames(flagParameters, false, report, false, true, true);
        CheckNames(OptionalRules, false, report, false, true, true);
        CheckNames(choiceParameters, false, report, false, true, true);
        CheckNames(OpeningRules, false, report, false, true, true);
        CheckNames(listParameters, true, report, false, true, true);
        CheckNames(PlateRules, true, report, false, true, true);
        CheckNames(textParameters, true, report, false, true, true);
        CheckNames(SeismicRules, true, report, false, true, true);
        CheckNames(WindRules, true, report, false, true, true);
        CheckNames(ReportRules, true, report, false, true, true);
        CheckNames(Selected_DesignCode_ConcreteFrame.CodeItems, false, report, false, true, true);
        CheckNames(Selected_DesignCode_SteelFrame.CodeItems, false, report, false, true, true);
        CheckNames(Selected_DesignCode_ShearWall.FirstCodeItems, false, report, false, true, true);
        CheckNames(Selected_DesignCode_ShearWall.SecondCodeItems, false, report, false, true, true);
        CheckNames(AreaList, true, report, false, true, true);
        CheckNames(TendonRules, true, report, false, true, true);
        CheckNames(StrutRules, true, report, false, true, true);

        #endregion

        // The bounds are inclusive: 1 and 20 pass, while 0.5 or 20.5 adds an error.
        double rangeValue = eventChannel.GetValue(RangeConfig.Scale);

        if (rangeValue < 1d || rangeValue > 20d)
        {
            report.GetErrors().Add(StringDecoder.GetString(994724091));

            report.SetHasErrors(true);
        }

        // ToArray takes a snapshot, so the loop is unaffected if arih or GetValue changes Columns.
        foreach (LoadCaseElement element in Columns.ToArray())
        {
            // Only a warning: a column whose value for this key is false is flagged only if
            // scoreBoard references it.
            if ((bool)!element.GetValue(CalcerBase.aqov) && scoreBoard.References(element))
            {
                report.GetWarnings().Add(StringDecoder.GetString(994723975) + element.ReadName() + StringDecoder.GetString(994723984));

                report.SetHasWarnings(true);
            }
        }

        {
            // Holds the group names seen so far. Unlike CheckNames, it compares them exactly as
            // returned by ToString, so "Beam" and "beam" both pass.
            List<string> names = new List<string>();

            // Groups from this command and from frameRule share one name space, so a name used in
            // both is reported as a duplicate.
            foreach (FilterContext entry in GetAllGroups().Concat(frameRule.GetAllGroups()).ToArray())
            {
                string name = entry.ToString();

                if (name == string.Empty)
                {
                    report.GetErrors().Add(name + StringDecoder.GetString(994724659));

                    report.SetHasErrors(true);
                }

                // A name seen three times adds two errors, one for its second and one for its
                // third time. A repeated empty name gets both the empty-name error and the
                // duplicate error.
                if (names.Where(n => n == name).Any())
                {
                    report.GetErrors().Add(name + StringDecoder.GetString(994724845));

                    report.SetHasErrors(true);
                }

                names.Add(name);
            }

            // The cast gives null when OrderedSteps is empty or its first item is not a
            // DimensionLayout, and then the layout check is skipped. Only the first step is ever
            // looked at.
            var layout = (object)OrderedSteps.FirstOrDefault() as DimensionLayout;

            if (layout != null)
            {
                CheckNames(layout.FirstSeries.Concat<Candle>(layout.DetailRows), false, report, false, true, false);
            }

            // PostValidate is skipped while WinMain is in sub dialogs, but NotifyProcessors below
            // still runs.
            if (!WinMain.IsInSubDialogs)
            {
                PostValidate(report);
            }

            NotifyProcessors(report);

            // At most one HatchEntity is allowed among all selected items. Two or more add a
            // single error, however many there are.
            if (SelectAllItems().Where(da => da is HatchEntity).Count() > 1)
            {
                report.GetErrors().Add(new string(StringDecoder.GetString(994724741).ToArray()));

                report.SetHasErrors(true);
            }

            // When this entry of _points is 1 or 3, four separate error messages are added under
            // one flag.
            if (WinMain.winMainThis._points[13] == 1 || WinMain.winMainThis._points[13] == 3)
            {
                report.GetErrors().Add(StringDecoder.GetString(994724432));
                report.GetErrors().Add(StringDecoder.GetString(994724381));
                report.GetErrors().Add(StringDecoder.GetString(994724506));
                report.GetErrors().Add(StringDecoder.GetString(994725139));

                report.SetHasErrors(true);
            }
        }
    }

    /// <summary>
    /// Reports blank, whitespace-containing and repeated names among items. asWarning decides
    /// whether findings go to the warnings or the errors. A null collection reports nothing.
    /// </summary>
    private void CheckNames(IEnumerable<CalcerBase> items, bool rejectBlank, BuildOptions report, bool asWarning, bool reserved, bool checkUniqueness)
    {
        if (items == null) return;

        // Collects the lower-cased names already seen in this call and is used for the uniqueness
        // test.
        List<string> HP = new List<string>();

        foreach (var item in items)
        {
            // Lower-casing makes both the whitespace and the uniqueness checks case-insensitive,
            // so "Beam" and "BEAM" count as the same name.
            string TextValidity = item.ReadName().ToLower();

            if (rejectBlank && TextValidity == string.Empty)
            {
                #region 

                if (asWarning)
                {
                    report.GetWarnings().Add(TextValidity + StringDecoder.GetString(994725372));

                    report.SetHasWarnings(true);
                }
                else
                {
                    report.GetErrors().Add(TextValidity + StringDecoder.GetString(994725372));

                    report.SetHasErrors(true);
                }

                #endregion
            }

            // For an empty name, First() throws InvalidOperationException, which the empty catch
            // swallows. An empty name is therefore reported once, by the block above, and not
            // twice.
            try
            {
                if (rejectBlank)
                {
                    #region 

                    // The set includes the ordinary space, so any space anywhere in the name
                    // triggers the report. For example "main beam" fails as well as " beam".
                    if (TextValidity.First() == ' ' || TextValidity.Last() == ' ' || TextValidity.Any(x => new[] { '\x0009', '\x000A', '\x000B', '\x000D', '\x0085', '\x2028', '\x2029', '\x0020', '\x00A0', '\x1680', '\x2000', '\x2001', '\x2002', '\x2003', '\x2004', '\x2005', '\x2006', '\x2007', '\x2008', '\x2009', '\x200A', '\x202F', '\x205f', '\x3000' }.Contains(x)))
                    {
                        if (asWarning)
                        {
                            report.GetWarnings().Add(TextValidity + StringDecoder.GetString(994725372));

                            report.SetHasWarnings(true);
                        }
                        else
                        {
                            report.GetErrors().Add(TextValidity + StringDecoder.GetString(994725372));

                            report.SetHasErrors(true);
                        }
                    }

                    #endregion
                }
            }
            catch { }

            // The name is compared only with earlier items, so the first of two equal names passes
            // and the second is reported.
            if (checkUniqueness && HP.Where(@as => @as == TextValidity).Any())
            {
                #region 

                if (asWarning)
                {
                    report.GetWarnings().Add(TextValidity + StringDecoder.GetString(994725252));

                    report.SetHasWarnings(true);
                }
                else
                {
                    report.GetErrors().Add(TextValidity + StringDecoder.GetString(994725252));

                    report.SetHasErrors(true);
                }

                #endregion
            }

            // Every name is recorded, even one that was just reported, so later repeats of it are
            // caught too.
            HP.Add(TextValidity);
        }
    }

    /// <summary>
    /// Adds one error for each item whose ToString is empty or has any character from the same
    /// whitespace set used in CheckNames. The message carries no item text, so two bad items add
    /// two identical messages.
    /// </summary>
    private void CheckLabels(IEnumerable<object> items, BuildOptions report)
    {
        List<string> labels = new List<string>();

        foreach (var item in items)
        {
            #region

            string text = item.ToString();

            if (text == string.Empty || text.Any(@as => new[] { '\x0009', '\x000A', '\x000B', '\x000D', '\x0085', '\x2028', '\x2029', '\x0020', '\x00A0', '\x1680', '\x2000', '\x2001', '\x2002', '\x2003', '\x2004', '\x2005', '\x2006', '\x2007', '\x2008', '\x2009', '\x200A', '\x202F', '\x205f', '\x3000' }.Contains(@as)))
            {
                report.GetErrors().Add(StringDecoder.GetString(994725290));

                report.SetHasErrors(true);
            }

            // ToString is called again here, so the stored label is a second call's result and not
            // the text that was just checked.
            labels.Add(item.ToString());

            #endregion
        }
    }

    private void CheckDesignCode(BuildOptions report)
    {
        // Skipped when no currentPlayer is set; otherwise it must be accepted by
        // ElementChecks.Contains.
        if (currentPlayer != null && !ElementChecks.Contains(currentPlayer))
        {
            report.GetErrors().Add(StringDecoder.GetString(994725299));

            report.SetHasErrors(true);
        }
    }

    #endregion
}
