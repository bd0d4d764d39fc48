/*
 * Lets the user edit the stories held by the AnnotationToolCommand passed in. The constructor
 * attaches the story commands to their buttons, binds the grid to the story list, and binds the
 * height input to UIValue__ZBase. A change in grid selection sets what the selection panel edits:
 * nothing, the one selected row, or a combined PropertyItemCollection over several rows. Ok and
 * Cancel set AllowClose before closing, and IsAccepted reports that flag. The group toggles show
 * or hide grid columns according to the resource key stored in each column's Tag.
 */
using System.Linq;
using System.Windows.Controls;

namespace App.Views
{

    public sealed partial class CMPropertyWindow : Fluent.RibbonWindow, Dialogs.AUDD
    {
        /// <summary>
        /// Only Ok sets this to true, so a window closed by Cancel or by its title bar reports as
        /// not accepted.
        /// </summary>
        internal bool AllowClose = false;
        private AnnotationToolCommand properties;
        /// <summary>
        /// Only the help button reads this descriptor, to get the owner id it passes to the help
        /// window.
        /// </summary>
        private CalcerDescriptor CM_BVTA_HC = new CalcerDescriptor(new ResourceKey(8, StringDecoder.GetString(994804852)), "Результаты", "Бетон", string.Empty, null);
        internal CMPropertyWindow(AnnotationToolCommand properties)
        {
            InitializeComponent();
            AddStoryAboveMultiButton.Command = BuildingDB.Commands.Scenarios.ComStory.AddStoryAboveNewTipMulti;
            AddStoryAboveNewTipButton.Command = BuildingDB.Commands.Scenarios.ComStory.AddStoryAboveNewTip;
            AddStoryBelowNewTipButton.Command = BuildingDB.Commands.Scenarios.ComStory.AddStoryBelowNewTip;
            AddStoryAboveButton.Command = BuildingDB.Commands.Scenarios.ComStory.AddStoryAbove;
            AddStoryBelowButton.Command = BuildingDB.Commands.Scenarios.ComStory.AddStoryBelow;
            MoveStoriesUpButton.Command = BuildingDB.Commands.Scenarios.ComStory.MoveStoriesUp;
            MoveStoriesDownButton.Command = BuildingDB.Commands.Scenarios.ComStory.MoveStoriesDown;
            DeleteStoriesButton.Command = BuildingDB.Commands.Scenarios.ComStory.DeleteStories;
            this.properties = properties;
            this.DataContext = properties;
            StoryGridView.ItemsSource = properties.UIListStories;
            // The command set is refreshed against this window before ScenarioProperties binds to
            // it.
            properties.CommandSet.Refresh(this, false);
            ScenarioProperties.DataContext = properties.CommandSet;
            this.Closing += CMPropertyWindow_Closing;

            // The selection panel stays empty until DataGrid1_SelectionChanged assigns it a row or
            // a combined collection.
            SelectionProperties.DataContext = null;

            HeightInput.SetBinding(NumericInput.DoubleForUIProperty, new System.Windows.Data.Binding(nameof(AnnotationToolCommand.UIValue__ZBase)) { Source = properties });

            // This value is read once here, so the enabled state does not follow any later change
            // to IsReadOnly.
            HeightInput.IsEnabled = !properties.UIValue__ZBase.IsReadOnly;
        }
        bool Dialogs.AUDD.IsAccepted()
        {
            return AllowClose;
        }
        private void CMPropertyWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A combined collection left from a multi-row selection is reset on every close,
            // whichever button closed the window.
            if (mulU_Properties != null)
                ((Dialogs.IResettable)mulU_Properties).Reset();
        }
        private void Ok(object sender, System.Windows.RoutedEventArgs e)
        {
            AllowClose = true;
            this.Close();
        }
        private void Cancel(object sender, System.Windows.RoutedEventArgs e)
        {
            AllowClose = false;
            this.Close();
        }

        /// <summary>
        /// Assigned only when more than one row is selected, and reset on each selection change and
        /// on close.
        /// </summary>
        PropertyItemCollection mulU_Properties = null;
        private void DataGrid1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The previous combined collection is reset before the panel is rebound, so its state
            // does not carry over to the new selection.
            if (mulU_Properties != null)
                ((Dialogs.IResettable)mulU_Properties).Reset();
            if (StoryGridView.SelectedItems.Count == 0)
                SelectionProperties.DataContext = null;
            else if (StoryGridView.SelectedItems.Count == 1)
                SelectionProperties.DataContext = StoryGridView.SelectedItem;
            else if (StoryGridView.SelectedItems.Count > 1)
            {
                // Each selected row must implement IPropertyEntryList, or the cast throws;
                // selecting three stories gives one collection over three entries.
                mulU_Properties = new PropertyItemCollection(StoryGridView.SelectedItems.Cast<Dialogs.IPropertyEntryList>().ToArray());
                SelectionProperties.DataContext = mulU_Properties;
            }
        }

        private void ItemGroup_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            bool isElementsGroupVisible = ShowPrimaryToggle.IsChecked.Value;
            bool isStoriesGroupVisible = ShowSecondaryToggle.IsChecked.Value;
            bool isMaterialsGroupVisible = ShowTertiaryToggle.IsChecked.Value;

            var elementsGroupTemplates = new ResourceKey[]
            {
                CalcerKeys2.tagType.GetResourceKey(),
                StoryInfo.TagKey.GetResourceKey(),
            };

            // These sequences are lazy, so GetStoryTemplates and GetMaterialTemplates run again
            // for each Contains call in the loop below.
            var storyGroupTemplates = properties.GetPrimaryKey().GetStoryTemplates().Select(t => t.GetTemplate().GetResourceKey());

            var materialsGroupTemplates = properties.GetPrimaryKey().GetMaterialTemplates().Select(t => t.GetTemplate().GetResourceKey());

            foreach (DataGridColumn column in StoryGridView.MainGrid.Columns)
            {
                var templateColumn = column as TaggedGridColumn;
                if (templateColumn is null)
                    continue;
                // The cast requires every TaggedGridColumn to carry a ResourceKey in its Tag.
                var template = (ResourceKey)templateColumn.Tag;

                // The groups are checked in order and the first match wins; a column that belongs
                // to no group keeps its current visibility.
                if (elementsGroupTemplates.Contains(template))
                {
                    if (isElementsGroupVisible) column.Visibility = System.Windows.Visibility.Visible;
                    else column.Visibility = System.Windows.Visibility.Collapsed;
                }

                else if (storyGroupTemplates.Contains(template))
                {
                    if (isStoriesGroupVisible) column.Visibility = System.Windows.Visibility.Visible;
                    else column.Visibility = System.Windows.Visibility.Collapsed;
                }

                else if (materialsGroupTemplates.Contains(template))
                {
                    if (isMaterialsGroupVisible) column.Visibility = System.Windows.Visibility.Visible;
                    else column.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        private void Button_OpenHelp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The help window receives the owner id as a string together with a fixed section
            // name.
            RibbonContextMenu.ShowHelpWindow(new string[] { CM_BVTA_HC.GetOwner().GetId().ToString(), "Результаты" });
        }
    }
}
