/*
 * RowControl shows one editable row for an item and the actions that go with it. When the item
 * property changes, it builds an editor through ElementBuilder.rtc, swaps it into RootGrid and
 * refreshes the row. UpdateStatus reads the item's owner and key to decide which actions are
 * enabled, whether the editor or a message is shown, what the drop-down says, and whether the
 * whole control is enabled. ListBox_SelectionChanged runs the chosen action inside the building's
 * history: on a cancel or an exception it restores a snapshot, and it folds any new steps into one
 * stop point before committing. The static property callbacks only raise the two change events,
 * and the control handles those events itself.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
namespace Views;

/// <summary>
/// Interaction logic for RowControl.xaml
/// </summary>
public sealed partial class RowControl : UserControl
{

    #region Fields

    /// <summary>
    /// Set once by the constructor and passed to ElementBuilder.rtc on every rebuild of the editor.
    /// </summary>
    private bool isDesignMode;

    /// <summary>
    /// Copy of PropertyItemFromTable taken when that property changes; status and action code read
    /// this field and return early while it is null.
    /// </summary>
    private IF.IPropertyValueItem propertyItem;
    /// <summary>
    /// The editor now in RootGrid, kept so the next rebuild removes exactly this element and no
    /// other.
    /// </summary>
    private UIElement editorElement;
    
    /// <summary>
    /// Both factories are filled as out arguments by ElementBuilder.rtc on each rebuild, so they
    /// always belong to the newest editor.
    /// </summary>
    internal System.Windows.FrameworkElementFactory ValueFactory;
    internal System.Windows.FrameworkElementFactory LabelFactory;

    #endregion

    public RowControl() : this(false)
    {

    }

    internal RowControl(bool designMode)
    {
        // Runs first so that RootGrid, ActionList and the other named parts exist before any
        // handler can reach them.
        InitializeComponent();

        this.isDesignMode = designMode;

        // The static callbacks only raise these events, so without these subscriptions a new item
        // would never build an editor or refresh the status.
        this.IsOverridedChanged += new PropertyChangedEventHandler(RowControl_IsOverridedChanged);
        this.PropertyItemFromTableChanged += new PropertyChangedEventHandler(RowControl_PropertyItemFromTableChanged);
    }


    #region PropertyItemFromTable

    /// <summary>
    /// Default is null, and the callback runs on every change of value, including one pushed by a
    /// binding.
    /// </summary>
    public static readonly System.Windows.DependencyProperty PropertyItemProperty =
        System.Windows.DependencyProperty.Register(ResourceStrings.dgn(-684948000), typeof(IF.IPropertyValueItem),
            typeof(RowControl),
                 new System.Windows.FrameworkPropertyMetadata(null,
                    new PropertyChangedCallback(OnPropertyItemFromTableChanged)));

    internal IF.IPropertyValueItem PropertyItemFromTable
    {
        get
		{
            return (IF.IPropertyValueItem)GetValue(PropertyItemProperty);
        }
        set
		{
            SetValue(PropertyItemProperty, value);
        }
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyItemFromTableChanged;

    /// <summary>
    /// Raises the instance event with the same name the property was registered under.
    /// </summary>
    private static void OnPropertyItemFromTableChanged(DependencyObject b, DependencyPropertyChangedEventArgs e)
    {
        RowControl control = b as RowControl;
        if (control.PropertyItemFromTableChanged != null)
        {
            control.PropertyItemFromTableChanged(control, new System.ComponentModel.PropertyChangedEventArgs(ResourceStrings.dgn(-684948000)));
        }
    }

    #endregion

    #region IsOverrided

    /// <summary>
    /// Nullable, with a default of null; its value is not read anywhere in this control, only its
    /// changes.
    /// </summary>
    public static readonly System.Windows.DependencyProperty IsOverridedProperty =
        System.Windows.DependencyProperty.Register(ResourceStrings.dgn(-684934652), typeof(System.Nullable<bool>),
            typeof(RowControl),
                 new System.Windows.FrameworkPropertyMetadata(null,
                    new PropertyChangedCallback(OnIsOverridedChanged)));

    public System.Nullable<bool> IsOverrided
    {
        get
		{
            return (System.Nullable<bool>)GetValue(IsOverridedProperty);
        }
        set
		{
            SetValue(IsOverridedProperty, value);
        }
    }

    public event System.ComponentModel.PropertyChangedEventHandler IsOverridedChanged;

    private static void OnIsOverridedChanged(DependencyObject b, DependencyPropertyChangedEventArgs e)
    {
        RowControl control = b as RowControl;
        if (control.IsOverridedChanged != null)
        {
            control.IsOverridedChanged(control, new System.ComponentModel.PropertyChangedEventArgs(ResourceStrings.dgn(-684934652)));
        }
    }

    #endregion

    /// <summary>
    /// Any change of IsOverrided simply reruns the full status refresh.
    /// </summary>
    private void RowControl_IsOverridedChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        UpdateStatus();
    }

    private void RowControl_PropertyItemFromTableChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        this.propertyItem = PropertyItemFromTable;

        // The new editor is built before the old one is removed, so a failure in rtc leaves the
        // old editor in place.
        UIElement element = ElementBuilder.rtc(propertyItem, this.isDesignMode, null, out this.ValueFactory, out this.LabelFactory);

        if (editorElement != null)
        {
            this.RootGrid.Children.Remove(editorElement);
        }

        // Remove comes before Add, so column 0 holds only one editor at a time.
        Grid.SetColumn(element, 0);
        this.RootGrid.Children.Add(element);

        editorElement = element;
        // An item set directly is then bound one-way to itself; a binding from outside is kept, so
        // later changes of its source still reach this handler. Each later change of the property
        // runs this handler again and replaces the editor, so only the newest one is in the grid
        // and in editorElement.
        if (!BindingOperations.IsDataBound(this, PropertyItemProperty))
        {
            SetBinding(PropertyItemProperty, new Binding() { Source = propertyItem, Mode = BindingMode.OneWay });
        }

        // Runs after editorElement is set, because the four-argument overload only touches the
        // editor when it is non-null.
        UpdateStatus();

    }

    /// <summary>
    /// Applies one outcome of the checks. The editorEnabled argument is overridden when the owner
    /// is a CalculatedColumn, the key equals (CalcerKey)EntryKinds.aghy and avoy() is true; the
    /// editor is then disabled whatever was passed.
    /// </summary>
    private void UpdateStatus(bool editorEnabled, bool showMessage, string dropDownText, string message)
    {
        if (editorElement != null)
        {
            CalculatedColumn assemInfo = propertyItem.__n952bcfee68f19d350f13ea25() as CalculatedColumn;
            if (assemInfo != null && propertyItem.__n124ebc3cbe3d63f2d75c19fb() == (CalcerKey)EntryKinds.aghy && assemInfo.avoy())
            {
                editorElement.IsEnabled = false;
            }
            else
            {
                editorElement.IsEnabled = editorEnabled;
            }
        }
        // The drop-down label is set in every case, even when there is no editor.
        this.ValueDropDown.Content = dropDownText;

        // The message and the editor are never visible together: true shows the message and
        // collapses the editor, false does the reverse. The text is assigned in both branches.
        if (showMessage)
        {
            this.MessageText.Text = message;
            this.MessageText.Visibility = Visibility.Visible;
            if (editorElement != null)
            {
                editorElement.Visibility = Visibility.Collapsed;
            }
        }
        else
        {
            this.MessageText.Text = message;
            this.MessageText.Visibility = Visibility.Collapsed;
            if (editorElement != null)
            {
                editorElement.Visibility = Visibility.Visible;
            }
        }
    }

    private void UpdateStatus()
    {
        // Until an item is set, all controls keep their current state.
        if (propertyItem == null) return;

        if (propertyItem.__n866340daaf1f0b759f20b15d())
        {
            this.ClearItem.IsEnabled = true;
        }
        else
        {
            this.ClearItem.IsEnabled = false;
        }

        // ViewItem is enabled only for a CalculatedColumn owner with the aghy key; in every other
        // case it is collapsed.
        if ((propertyItem.__n952bcfee68f19d350f13ea25() is CalculatedColumn) && propertyItem.__n124ebc3cbe3d63f2d75c19fb() == (CalcerKey)EntryKinds.aghy)
        {
            this.ViewItem.IsEnabled = true;
        }
        else
        {
            this.ViewItem.Visibility = Visibility.Collapsed;
        }

        #region check value

        // The check result is fetched once and used by both inner branches below.
        ElementEntry check = propertyItem.__n952bcfee68f19d350f13ea25().__n93ffbd1697a7650f038ed849(propertyItem.__n124ebc3cbe3d63f2d75c19fb());
        // Three cases. If this test is false, the editor is enabled, no message is shown, and the
        // first label is used. If it is true and the next test is also true, the editor stays
        // enabled unless check is non-null, in which case check's text is shown. If the next test
        // is false, the second label is used and the editor is disabled either way.
        if (propertyItem.__n952bcfee68f19d350f13ea25().__n82556affd50ac7358b11e46e(propertyItem.__n124ebc3cbe3d63f2d75c19fb()))
        {
            if (propertyItem.__n952bcfee68f19d350f13ea25().__n8e5a3f6c29bc1d6a5e23463f(propertyItem.__n124ebc3cbe3d63f2d75c19fb()))
            {
                if (check != null)
                {
                    UpdateStatus(false, true, ResourceStrings.dgn(-684927472), check.ToString());
                }
                else
                {
                    UpdateStatus(true, false, ResourceStrings.dgn(-684927472), ResourceStrings.dgn(-684925285));
                }
            }
            else
            {
                if (check != null)
                {
                    UpdateStatus(false, true, ResourceStrings.dgn(-684934606), check.ToString());
                }
                else
                {
                    UpdateStatus(false, false, ResourceStrings.dgn(-684934606), ResourceStrings.dgn(-684925285));
                }
            }
        }
        else
        {
            UpdateStatus(true, false, ResourceStrings.dgn(-684927472), ResourceStrings.dgn(-684925285));
        }
        #endregion

        // When the lock state equals LockState.xge the whole row is disabled, including its action
        // list.
        if (propertyItem.__n8c203118cce0806764d1abac() == LockState.xge)
        {
            this.IsEnabled = false;
        }
        else
        {
            this.IsEnabled = true;
        }

    }

    private void ListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        if (propertyItem == null) return;

        // The step count and snapshot taken before the action are the baseline for restoring,
        // collapsing and committing below.
        int conds = PrilaFens.WinMain.Building.GetHistory().GetAppliedStepCount();
        SavedPosition oldVals = PrilaFens.WinMain.Building.GetHistory().TakeSnapshot();

        try
        {
            if (this.ActionList.SelectedItem == this.EditItem)
            {
                ItemPickerWindow2 dlg2 = new ItemPickerWindow2(PrilaFens.WinMain.Building,
                    propertyItem.__n952bcfee68f19d350f13ea25(), propertyItem.__n124ebc3cbe3d63f2d75c19fb(), propertyItem);
                dlg2.Owner = Window.GetWindow(this);
                // The flag is set only by the outermost dialog, so a nested call leaves it true
                // and only the outermost one clears it afterwards.
                if (PrilaFens.WinMain.IsInSubDialogs)
                {
                    dlg2.ShowDialog();
                }
                else
                {
                    PrilaFens.WinMain.IsInSubDialogs = true;
                    dlg2.ShowDialog();
                    PrilaFens.WinMain.IsInSubDialogs = false;
                }
                // A cancel or an empty selection restores the snapshot, which undoes whatever the
                // dialog changed.
                if (!dlg2.Accepted || dlg2.GetSelectedItem() == null)
                {
                    PrilaFens.WinMain.Building.GetHistory().RestoreSnapshot(oldVals);
                }
                else
                {
                    dlg2.GetSelectedItem().awfx(propertyItem.__n952bcfee68f19d350f13ea25(), propertyItem.__n124ebc3cbe3d63f2d75c19fb());
                }
            }
            else if (this.ActionList.SelectedItem == this.ClearItem)
            {
                // Uses the same test that enables ClearItem in UpdateStatus.
                if (propertyItem.__n866340daaf1f0b759f20b15d())
                {
                    propertyItem.__n952bcfee68f19d350f13ea25().__n1d6358d67a55e506dbf72f8d(propertyItem.__n124ebc3cbe3d63f2d75c19fb());
                }
            }
            else if (this.ActionList.SelectedItem == this.ViewItem)
            {
                // TableItem owners are skipped, and only a CalculationItem owner gets a TableView
                // built from aqsc with the aghy kind.
                if (!(propertyItem.__n952bcfee68f19d350f13ea25() is TableItem))
                {
                    CalculationItem action = propertyItem.__n952bcfee68f19d350f13ea25() as CalculationItem;
                    if (action != null)
                    {
                        new TableView(action.aqsc(EntryKinds.aghy, false),
                            EntryKinds.aghy);
                    }
                }
            }
            else if (this.ActionList.SelectedItem == this.SetItem)
            {
                // A TableItem owner takes the key through ugg; any other owner is set through one
                // of two late-bound calls.
                TableItem assembly = propertyItem.__n952bcfee68f19d350f13ea25() as TableItem;
                if (assembly != null)
                {
                    assembly.ugg(propertyItem.__n124ebc3cbe3d63f2d75c19fb());
                }
                else
                {
				
                    object option;
				
                    if (propertyItem.__n952bcfee68f19d350f13ea25().__ndd821d04925506721391ffe7(propertyItem.__n124ebc3cbe3d63f2d75c19fb(), out option))
                    {
                        // Each call site is created on first use and cached in a static field
                        // shared by all RowControl instances. The member name is resolved at run
                        // time against the owner's actual type, and false is passed as a constant
                        // third argument.
                        if (CallSiteCache.SetValueSite == null)
                        {
                            CallSiteCache.SetValueSite = CallSite<Action<CallSite, IF.EditContext, CalcerKey, bool, object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, ResourceStrings.dgn(-684934614), null, typeof(RowControl), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
                        }
                        CallSiteCache.SetValueSite.Target(CallSiteCache.SetValueSite, propertyItem.__n952bcfee68f19d350f13ea25(), propertyItem.__n124ebc3cbe3d63f2d75c19fb(), false, option);
                    }
                    else
                    {
                        // Used when the lookup above returns false; it calls a different member
                        // and passes the key's awkd in place of the found option.
                        if (CallSiteCache.SetByNameSite == null)
                        {
                            CallSiteCache.SetByNameSite = CallSite<Action<CallSite, IF.EditContext, CalcerKey, bool, object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, ResourceStrings.dgn(-684934623), null, typeof(RowControl), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
                        }
                        CallSiteCache.SetByNameSite.Target(CallSiteCache.SetByNameSite, propertyItem.__n952bcfee68f19d350f13ea25(), propertyItem.__n124ebc3cbe3d63f2d75c19fb(), false, propertyItem.__n124ebc3cbe3d63f2d75c19fb().awkd);
                    }
                }
            }

        }
        catch (Exception ex)
        {
            // Any exception is reported and the snapshot restored, and the history bookkeeping and
            // reset below still run.
            ErrorReporter.xxd(ex.ToString(), ResourceStrings.dgn(-684934572));
            PrilaFens.WinMain.Building.GetHistory().RestoreSnapshot(oldVals);
        }

        // Example: with conds at 5 and an action that added 3 steps, the count is 8, so steps
        // after 5 are collapsed and one stop point is added, named with the item's text. A
        // restored or empty action adds nothing.
        if (PrilaFens.WinMain.Building.GetHistory().GetAppliedStepCount() > conds)
        {
            PrilaFens.WinMain.Building.GetHistory().Collapse(conds);
            PrilaFens.WinMain.Building.GetHistory().AddStopPoint(ResourceStrings.dgn(-684934541) + propertyItem.__n630fd0d4154e3e3d49e00968());
        }

        // Commit runs on every path, with the baseline count taken before the action.
        PrilaFens.WinMain.Building.GetHistory().Commit(conds);

        // Clearing the selection lets the same action be chosen again, since SelectionChanged only
        // fires when the selection changes.
        this.ActionList.SelectedItem = null;
        this.ValueDropDown.IsOpen = false;
        UpdateStatus();
    }

    /// <summary>
    /// Holds the two late-bound call sites between calls so they are built only once.
    /// </summary>
    private static class CallSiteCache
    {

        public static CallSite<Action<CallSite, IF.EditContext, CalcerKey, bool, object>> SetValueSite;
        public static CallSite<Action<CallSite, IF.EditContext, CalcerKey, bool, object>> SetByNameSite;
    }
}
