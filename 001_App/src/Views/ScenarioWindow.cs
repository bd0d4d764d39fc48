/*
 * Keeps the window's accept flag and routes the list selection to the details and secondary
 * panels, switching between one scenario, a multi-selection wrapper and nothing.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Views {
    public sealed partial class ScenarioWindow : Fluent.RibbonWindow, IF.AUDD {
        private bool openOption;
        /// <summary>
        /// Exposes IsAccepted through IF.AUDD; Accept_Click sets it true and Cancel_Click sets it
        /// false.
        /// </summary>
        bool IF.AUDD.__n3d40a894ef6a92c640a85a86(){
            return IsAccepted;
        }
        internal bool IsAccepted;
        private MultiSelection multiSelection;
        private void ShowInfo(object sender, RoutedEventArgs e) {
            ItemContextMenu.ogd(new string[] { infoEntry.GetDefinition().aght().ToString(), ResourceStrings.dgn(-684947031) });
        }
        /// <summary>
        /// Any previous wrapper is reset first. One selected scenario is bound to both panels;
        /// several are wrapped in a new MultiSelection shown only in the secondary panel, with the
        /// details panel cleared.
        /// </summary>
        private void ScenarioList_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (multiSelection != null) {
                ((IF.IResettable)multiSelection).__n85b07b7a8616cea19e1c5e68();
            }
            if (scenarioList.SelectedItems.Count == 0) {
                detailsPanel.DataContext = null;
                secondaryPropertiesPanel.DataContext = null;
                return;
            }
            if (scenarioList.SelectedItems.Count == 1) {
                detailsPanel.DataContext = scenarioList.SelectedItem;
                secondaryPropertiesPanel.DataContext = scenarioList.SelectedItem;
                return;
            }
            if (scenarioList.SelectedItems.Count > 1) {
                multiSelection = new MultiSelection(scenarioList.SelectedItems.Cast<IF.IPropertyEntryList>().ToArray());
                detailsPanel.DataContext = null;
                secondaryPropertiesPanel.DataContext = multiSelection;
            }
        }
        /// <summary>
        /// Clearing the selection and wzj before closing leaves the details panel empty and the
        /// dialog reported as not accepted.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e) {
            scenarioList.SelectedItem = null;
            detailsPanel.DataContext = null;
            detailsPanel.wzj = null;
            IsAccepted = false;
            this.Close();
        }
        /// <summary>
        /// Compares the section's value with detailsPanel.wzj by reference; IsActiveSectionItem
        /// applies the same test.
        /// </summary>
        private bool IsActiveSection(IF.IPropertyItem item) {
            IF.BCPUGP section = item as IF.BCPUGP;
            return section != null && (object)section.__nbdf5c585484647f8a66256d9() == (object)detailsPanel.wzj;
        }
        private bool IsActiveSectionItem(IF.IPropertyItem item) {
            IF.BCPUGP section = item as IF.BCPUGP;
            return section != null && (object)section.__nbdf5c585484647f8a66256d9() == (object)detailsPanel.wzj;
        }
    }
}
