using System.Windows.Controls;

namespace App.Scenarios
{
    /// <summary>
    /// The details of the scenario chosen in ScenarioWindow (its DataContext): the section part and the group item
    /// the window hands it when the model changes, shown as its content.
    /// </summary>
    internal sealed class SelectionDetailsPanel : UserControl
    {
        private IF.BCPPISSP sectionItem;

        /// <summary>The group whose item the window looks for among the changed items.</summary>
        internal object SelectedGroup { get; set; }

        /// <summary>The changed item of the selected group, null when the last change had none.</summary>
        internal IGroupItem GroupItem { get; set; }

        /// <summary>Shows the section part (null: none).</summary>
        internal void SetSectionItem(IF.BCPPISSP item)
        {
            this.sectionItem = item;
            this.Refresh();
        }

        internal void OnModelChanged(object sender, ItemsChangedArgs args)
        {
            this.Refresh();
        }

        /// <summary>A change the window forwards (ScenarioWindow.ForwardChange): the shown part is shown anew.</summary>
        internal void ApplyChange(ChangeRecord change)
        {
            this.Refresh();
        }

        private void Refresh()
        {
            this.Content = null;
            this.Content = this.sectionItem;
        }
    }
}
