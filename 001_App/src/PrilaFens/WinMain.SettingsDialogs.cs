/*
 * Handles ribbon button clicks on the main window by mapping each button's Tag to a building data
 * model and dialog captions, then opening a CombinationsDialog through DialogShow. Single-digit
 * tags are compared literally and the rest against strings from StringDecoder.GetString, with the
 * first match in the if/else chain winning. A few tags build their own dialog, run a command or
 * show a modal ConfirmDialog and return early. The rest fall through to one shared block that
 * opens a dialog only when a model was set. GetToppestDialog walks owned windows down to the most
 * deeply nested one.
 */
using PrilaFens;
using App.Views;
using BuildingDB.Commands.Scenarios;
using Dialogs;
using System.Windows;
using System.Windows.Controls;


namespace PrilaFens
{
    /// <summary>
    /// Interaction logic for WinMain.xaml
    /// </summary>
    public partial class WinMain : Fluent.RibbonWindow
    {
        /// <summary>
        /// Shared click handler for many ribbon buttons; the button's Tag string alone decides
        /// which dialog or action runs, so a new button needs both a Tag and a matching branch
        /// here.
        /// </summary>
        private void btn__(object sender, RoutedEventArgs e)
        {
            // The Tag is the dispatch key; a button whose Tag matches no branch leaves model null
            // and the click does nothing.
            var tag = (sender as FrameworkElement).Tag as string;
            _ = (sender as Fluent.Button).Header;
            // Filled by the matched branch and read by the shared block at the end; it stays null
            // when no branch matches.
            object model = null;
            // Passed as the last argument of the shared CombinationsDialog; only the load types,
            // load cases, load combinations and the BuildCalcList branches set it to true.
            bool legen_found = false;
            // Only the redesigned dimensions, redesign control and slab boundaries branches set
            // this, and the shared block passes it as the seventh constructor argument.
            object inputItem = null;

            // Compares the Tag with the decoded string for an id, so each branch below costs one
            // GetString call until a match is found.
            bool Is(int id) => tag == StringDecoder.GetString(id);
            // Wraps three decoded ids into a DialogInfo: the caption id goes into a DialogCaption
            // with the fixed value 8, and the other two become the second and third arguments.
            // Most calls pass the same id twice; the branch at 280 passes two different ids.
            DialogInfo CreateInfo(int captionId, int titleId, int keyId) =>
                new DialogInfo(new DialogCaption(8, StringDecoder.GetString(captionId)),
                               StringDecoder.GetString(titleId), StringDecoder.GetString(keyId), string.Empty, null);

            // Starting value before dispatch; every branch that reaches the shared block replaces
            // it through CreateInfo.
            DialogInfo commandParameters = new DialogInfo(new DialogCaption(8, StringDecoder.GetString(994787302)), string.Empty, string.Empty, string.Empty, null);

            // The first nine tags are matched as literal digit strings instead of decoded ids.
            if (tag == "1")
            {
                // Load types, cases and combinations each call CreateModel on a collection
                // obtained from the building.
                model = building.GetLoadTypes().CreateModel();
                legen_found = true;
                commandParameters = CreateInfo(994771268, 994771321, 994771321);
            }
            else if (tag == "2")
            {
                model = building.GetLoadCases().CreateModel();
                legen_found = true;
                commandParameters = CreateInfo(994771207, 994771256, 994771256);
            }
            else if (tag == "3")
            {
                model = building.GetLoadCombinations().CreateModel();
                legen_found = true;
                commandParameters = CreateInfo(994771393, 994771450, 994771450);
            }
            else if (tag == "4")
            {
                // Branches without a legen_found assignment keep it false.
                model = building.GetDiaphragmModel();
                commandParameters = CreateInfo(994771331, 994771380, 994771380);
            }
            else if (tag == "5")
            {
                model = building.GetCenterMassModel();
                commandParameters = CreateInfo(994771010, 994771063, 994771063);
            }
            else if (tag == "6")
            {
                model = building.GetLimitSwayModel();
                commandParameters = CreateInfo(994770944, 994770997, 994770997);
            }
            else if (tag == "7")
            {
                model = building.GetColumnUltimateForcesModel();
                commandParameters = CreateInfo(994771166, 994771187, 994771187);
            }
            else if (tag == "8")
            {
                model = building.GetBeamUltimateForcesModel();
                commandParameters = CreateInfo(994771088, 994771781, 994771781);
            }
            else if (tag == "9")
            {
                // Here and at 82 and 148 the model is a building property rather than the result
                // of a method call.
                model = building.UIListStories;
                commandParameters = CreateInfo(994771820, 994771713, 994771713);
            }
            else if (Is(994797376))
            {
                model = building.UIListCoordinateSystems;
                commandParameters = CreateInfo(994771750, 994771931, 994771931);
            }
            else if (Is(994787260))
            {
                model = building.GetGridXModel();
                commandParameters = CreateInfo(994771967, 994771856, 994771856);
            }
            else if (Is(994786904))
            {
                model = building.GetGridYModel();
                commandParameters = CreateInfo(994771896, 994786717, 994786717);
            }
            else if (Is(994786932))
            {
                model = building.GetFloorLevelsModel();
                commandParameters = CreateInfo(994771565, 994771462, 994771462);
            }
            else if (Is(994786841))
            {
                model = building.GetLoadPatternsModel();
                commandParameters = CreateInfo(994771502, 994771651, 994771651);
            }
            else if (Is(994786869))
            {
                model = building.GetMassSources();
                commandParameters = CreateInfo(994771704, 994771629, 994771629);
            }
            else if (Is(994787038))
            {
                model = building.GetFrameBeamsModel();
                commandParameters = CreateInfo(994772297, 994772322, 994772322);
            }
            else if (Is(994787043))
            {
                model = building.GetFrameColumnsModel();
                commandParameters = CreateInfo(994772250, 994772431, 994772431);
            }
            else if (Is(994786994))
            {
                model = building.GetColumnRebarRatioModel();
                commandParameters = CreateInfo(994772451, 994772372, 994772372);
            }
            else if (Is(994786948))
            {
                model = building.BuildItemList();
                commandParameters = CreateInfo(994772045, 994772070, 994772070);
            }
            else if (Is(994786985))
            {
                model = building.CreateTargetList();
                commandParameters = CreateInfo(994772081, 994772010, 994772010);
            }
            else if (Is(994787227))
            {
                model = building.BuildCalcList();
                legen_found = true;
                commandParameters = CreateInfo(994772025, 994772178, 994772178);
            }
            else if (Is(994787255))
            {
                model = building.CreateRepeatList();
                commandParameters = CreateInfo(994772194, 994772119, 994772119);
            }
            else if (Is(994786899))
            {
                model = building.UIListUsers;
                commandParameters = CreateInfo(994772131, 994772820, 994772820);
            }
            else if (Is(994786831))
            {
                model = building.GetMemberSizesModel();
                commandParameters = CreateInfo(994772840, 994772765, 994772765);
            }
            else if (Is(994786832))
            {
                model = building.GetRedesignedDimensionsModel();
                // Besides the model, these three branches hand a second building object to the
                // dialog via inputItem.
                inputItem = building.UIAdvRedesignedDimensions;
                commandParameters = CreateInfo(994772779, 994772956, 994772956);
            }
            else if (Is(994787020))
            {
                model = building.GetRedesignControlModel();
                inputItem = building.UIAdvRedesignControl;
                commandParameters = CreateInfo(994772969, 994772866, 994772866);
            }
            else if (Is(994787025))
            {
                model = building.GetSlabBoundariesModel();
                inputItem = building.UIAdvBoundaries;
                commandParameters = CreateInfo(994772908, 994772545, 994772545);
            }
            else if (Is(994787066))
            {
                // Opens its own dialog and returns, choosing compact or full design parameters
                // from UIChanger.IsCompact() at click time.
                var dialog = new CombinationsDialog(building,
                    UIChanger.IsCompact() ? building.GetCompactDesignParameters() : building.GetDesignParameters(),
                    CreateInfo(994772562, 994772487, 994772487),
                    true, null, string.Empty, null, false, false);
                // The title passed to DialogShow is decoded again from the same id used as title
                // in CreateInfo, and the lambda assigns IsInSubDialogs with the value DialogShow
                // supplies.
                DialogShow(dialog, winMainThis, StringDecoder.GetString(994772487), b => IsInSubDialogs = b);
                // Returning here skips the shared block, so this branch's model variable stays
                // unused.
                return;
            }
            else if (Is(994786975))
            {
                model = building.CreateTreeGroup();
                commandParameters = CreateInfo(994772500, 994772681, 994772681);
            }
            else if (Is(994786976))
            {
                // Unlike the shared block, this dialog gets an IDisplayable array holding
                // UIValue__DefaultSoil, a decoded string, and true then false for the last two
                // flags; inputItem is still null here because only other branches set it.
                var dialog = new CombinationsDialog(building, building.CreateGridCommand(),
                    CreateInfo(994772562, 994772691, 994772691),
                    true, new IDisplayable[] { building.UIValue__DefaultSoil }, StringDecoder.GetString(994772706), inputItem, true, false);
                DialogShow(dialog, winMainThis, StringDecoder.GetString(994772691), b => IsInSubDialogs = b);
                return;
            }
            else if (Is(994787218))
            {
                // This branch and the one at 225 both use CreateModelCommand and the same title
                // id, differing only in the caption id.
                model = building.CreateModelCommand();
                commandParameters = CreateInfo(994772613, 994772670, 994772670);
            }
            else if (Is(994786894))
            {
                model = building.BuildMenu2();
                commandParameters = CreateInfo(994773322, 994773375, 994773375);
            }
            else if (Is(994786922))
            {
                // Uses full design parameters regardless of UIChanger.IsCompact, unlike the branch
                // at 182, while sharing its title id.
                model = building.GetDesignParameters();
                commandParameters = CreateInfo(994773252, 994772487, 994772487);

                // Built here rather than by the shared code below, because the color map must be
                // selected on ColorMapBox before the dialog is shown.
                var dialog1 = new CombinationsDialog(building, model,
                    commandParameters,
                    true, null, string.Empty, null, true, legen_found);

                // The color map is selected on the dialog's ColorMapBox after construction but
                // before showing, so the dialog opens with the building's current map.
                dialog1.ColorMapBox.SelectedItem = building.GetColorMap();
                DialogShow(dialog1, winMainThis, commandParameters.Title, b => IsInSubDialogs = b);
                return;
            }
            else if (Is(994786859))
            {
                model = building.CreateModelCommand();
                commandParameters = CreateInfo(994773305, 994772670, 994772670);
            }
            else if (Is(994787048))
            {
                model = building.GetPrimaryKey().GetItems();
                commandParameters = CreateInfo(994773458, 994773383, 994773383);
            }
            else if (Is(994786957))
            {
                model = building.DesignSheets;
                commandParameters = CreateInfo(994773421, 994773062, 994773062);
            }
            else if (Is(994786966))
            {
                // Runs a command with a decoded argument and this window instead of opening a
                // settings dialog.
                ComOneStep.OneStep.Execute(StringDecoder.GetString(994773082), this);
                return;
            }
            else if (Is(994787003))
            {
                // Owner set to this window keeps the confirm dialog tied to the main window, and
                // it then appears in OwnedWindows for GetDialog.
                var win = new ConfirmDialog()
                {
                    Owner = this
                };
                // ShowDialog is modal and blocks this handler until the confirm dialog closes.
                win.ShowDialog();
                return;
            }
            else if (Is(994787237))
            {
                model = building.CreateExportCommands();
                commandParameters = CreateInfo(994773119, 994773008, 994773008);
            }
            else if (Is(994786881))
            {
                model = building.GetProjectDataModel();
                commandParameters = CreateInfo(994773027, 994773204, 994773204);
            }
            else if (Is(994786941))
            {
                model = building.GetSnapSettingsModel();
                commandParameters = CreateInfo(994773218, 994773143, 994773143);
            }
            else if (Is(994786822))
            {
                model = building.GetLogSettingsModel();
                commandParameters = CreateInfo(994773181, 994773846, 994773846);
            }
            else if (Is(994786850))
            {
                model = building.GetReportSettingsModel();
                commandParameters = CreateInfo(994773883, 994773804, 994773804);
            }
            else if (Is(994787015))
            {
                model = building.GetCodeSettingsModel();
                // The only CreateInfo call whose title and key ids differ.
                commandParameters = CreateInfo(994773814, 994773995, 994774005);
            }

            // Reached by every branch that did not return early; a branch whose building getter
            // yields null also ends here without opening anything.
            if (model != null)
            {
                var dialog = new CombinationsDialog(building, model,
                    commandParameters,
                    true, null, string.Empty, inputItem, true, legen_found);
                // Uses the DialogInfo Title as the window title, which CreateInfo took from its
                // second id.
                DialogShow(dialog, winMainThis, commandParameters.Title, b => IsInSubDialogs = b);
            }
        }
        /// <summary>
        /// Starts the owned-window search at the main window, so with no open dialogs it returns
        /// the main window itself.
        /// </summary>
        internal Window GetToppestDialog()
        {
            return GetDialog(this);
        }
        /// <summary>
        /// Depth-first search through OwnedWindows: with no owned windows the window itself is
        /// returned, otherwise each owned window is searched and the last result overwrites earlier
        /// ones. For example, if the main window owns A and B and B owns C, the result is C.
        /// </summary>
        Window GetDialog(Window win)
        {
            var retVal = win;
            foreach (var item in win.OwnedWindows)
            {
                if (item is Window w)
                {
                    // Recursion goes as deep as the chain of owners, and a later sibling's result
                    // replaces an earlier one.
                    retVal = GetDialog(w);

                }
            }
            return retVal;

        }
    }
}
