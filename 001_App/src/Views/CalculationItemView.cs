/*
 * Shows one calculated item in a list and handles its edit, delete, move-up and move-down buttons.
 * Each handler reads the item from the DataContext, casting it to CalcerBase, CalculationItem or
 * D.B.DB.Indicator as it needs, and does nothing when the cast fails. Delete and both moves share
 * one renumbering pass that writes each sibling's list position into its order literal, and then
 * they recalculate the document. Edit takes the history count and a saved position before the
 * dialog opens, and uses them afterwards to roll back a cancelled edit and to replace the steps
 * the dialog added with one recorded step.
 */
namespace Views {
    using System.Windows;
    using System.Windows.Controls;
    using D = CalcerContracts.D;
    // The item the view edits is a calculated object (CalcerBase): its model is its command and
    // its document the history context it records in.
    using ItemContext = CalcerBase;
    // The edit dialog: PromptWindow takes the model, the object its properties panel shows, the
    // message and the maximized flag, and reports OK as Confirmed.
    using EditDialog = App.Views.PromptWindow;

    /// <summary>
    /// CalculationItemView
    /// </summary>
    public sealed partial class CalculationItemView : System.Windows.Controls.UserControl {

        /// <summary>
        /// CalculationItemView
        /// </summary>
        public CalculationItemView() {
            this.InitializeComponent();
            this.DataContextChanged += new System.Windows.DependencyPropertyChangedEventHandler(OnDataContextChanged);
        }

        /// <summary>
        /// The summary is refreshed only when the new DataContext is a CalculationItem; any other
        /// value, null included, leaves the previous text on screen.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            CalculationItem item = this.DataContext as CalculationItem;
            if (item != null) {
                this.SummaryText.Text = item.ToString();
            }
        }

        private void EditButton_Click(object sender, RoutedEventArgs e) {
            ItemContext context = this.DataContext as ItemContext;
            if (context != null) {
                // The dialog opens maximized on the item's command and the item itself, titled by
                // a ResourceStrings entry followed by the item's text.
                EditDialog dialog = new EditDialog(context.GetCommand(), context, ResourceStrings.GetString(-684933553) + context.ToString(), true);
                // Count and position are captured before ShowDialog so both describe the state
                // before any edit.
                int count = context.GetContext().GetHistoryCount();
                SavedPosition saved = context.GetContext().SavePosition();
                dialog.Owner = Window.GetWindow(this);
                dialog.ShowDialog();
                // Cancelling restores the saved position; confirming keeps what the dialog
                // changed.
                if (!dialog.Confirmed) {
                    context.GetContext().RestorePosition(saved);
                }
                // If the dialog added history steps, history is trimmed to the earlier count and
                // one named step is recorded: a count of 5 before and 8 after calls TrimHistory(5)
                // and then RecordStep once.
                if (context.GetContext().GetHistoryCount() > count) {
                    context.GetContext().TrimHistory(count);
                    context.GetContext().RecordStep(ResourceStrings.GetString(-684933568));
                }
                // Recalculation starts from the earlier count whether the edit was confirmed or
                // cancelled.
                context.GetContext().Recalculate(count);
            }
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e) {
            CalculationItem item = this.DataContext as CalculationItem;
            if (item != null) {
                item.Delete();
                // Siblings are renumbered only when the DataContext is also an Indicator;
                // otherwise the document is recalculated with sibling order untouched.
                D.B.DB.Indicator indicator = this.DataContext as D.B.DB.Indicator;
                if (indicator != null) {
                    var siblings = indicator.GetSiblings();
                    int position;
                    CalculationItem sibling;
                    // Each CalculationItem sibling gets its list index as its order, through
                    // CalculationItem.OrderLiteral if it has it and CalcLiterals.Order otherwise;
                    // other siblings still take an index, so [A, X, B] gives A 0 and B 2.
                    for (position = 0; position < siblings.Count; position++) {
                        sibling = siblings[position] as CalculationItem;
                        if (sibling != null) {
                            if (sibling.HasCalcerLiteral(CalculationItem.OrderLiteral)) {
                                sibling.SetCalcerLiteral(CalculationItem.OrderLiteral, false, position);
                            } else if (sibling.HasCalcerLiteral(CalcLiterals.Order)) {
                                sibling.SetCalcerLiteral(CalcLiterals.Order, false, position);
                            }
                        }
                    }
                }
                item.GetDocument().Recalculate();
            }
        }

        private void MoveUpButton_Click(object sender, RoutedEventArgs e) {
            D.B.DB.Indicator indicator = this.DataContext as D.B.DB.Indicator;
            if (indicator != null) {
                CalculationItem item = indicator as CalculationItem;
                if (item != null) {
                    int index = indicator.GetIndex();
                    // The first item can't move up; otherwise index 2 is removed and reinserted at
                    // 1, which pushes the former index-1 sibling to 2.
                    if (index > 0) {
                        var siblings = indicator.GetSiblings();
                        siblings.Remove(indicator);
                        siblings.Insert(index - 1, indicator);
                        int position;
                        CalculationItem sibling;
                        for (position = 0; position < siblings.Count; position++) {
                            sibling = siblings[position] as CalculationItem;
                            if (sibling != null) {
                                if (sibling.HasCalcerLiteral(CalculationItem.OrderLiteral)) {
                                    sibling.SetCalcerLiteral(CalculationItem.OrderLiteral, false, position);
                                } else if (sibling.HasCalcerLiteral(CalcLiterals.Order)) {
                                    sibling.SetCalcerLiteral(CalcLiterals.Order, false, position);
                                }
                            }
                        }
                        item.GetDocument().Recalculate();
                    }
                }
            }
        }

        private void MoveDownButton_Click(object sender, RoutedEventArgs e) {
            D.B.DB.Indicator indicator = this.DataContext as D.B.DB.Indicator;
            if (indicator != null) {
                CalculationItem item = indicator as CalculationItem;
                if (item != null) {
                    int index = indicator.GetIndex();
                    // The last item can't move down. After Remove the list is one shorter, so with
                    // 3 siblings index 1 is reinserted at 2, the new end.
                    if (index < indicator.GetSiblings().Count - 1) {
                        var siblings = indicator.GetSiblings();
                        siblings.Remove(indicator);
                        siblings.Insert(index + 1, indicator);
                        int position;
                        CalculationItem sibling;
                        for (position = 0; position < siblings.Count; position++) {
                            sibling = siblings[position] as CalculationItem;
                            if (sibling != null) {
                                if (sibling.HasCalcerLiteral(CalculationItem.OrderLiteral)) {
                                    sibling.SetCalcerLiteral(CalculationItem.OrderLiteral, false, position);
                                } else if (sibling.HasCalcerLiteral(CalcLiterals.Order)) {
                                    sibling.SetCalcerLiteral(CalcLiterals.Order, false, position);
                                }
                            }
                        }
                        item.GetDocument().Recalculate();
                    }
                }
            }
        }
    }
}
