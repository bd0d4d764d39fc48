/*
 * Keeps a row of nine mutually exclusive toggle buttons in step with one selected mode value. A
 * button click stores a new SelectorItem of the matching kind in SelectedItem. The property setter
 * unchecks every toggle through Clear, checks the one mapped to that kind, and then writes the
 * dependency property. The change callback then raises SelectedItemChanged, and the constructor's
 * handler applies the same kind-to-toggle mapping. Because a two-way binding writes the dependency
 * property directly and skips the CLR setter, that handler is what updates the toggles when the
 * value comes from a bound source.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Views
{
    public sealed partial class ToggleSelectorPanel : UserControl
    {
        /// <summary>
        /// Registered under the name returned by ResourceStrings.dgn, with a null default. The
        /// metadata makes bindings two-way and pushes each change to the source at once, so a bound
        /// source sees a click immediately. It also routes every change to
        /// SelectedItemPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(ResourceStrings.dgn(-684923229), typeof(object), typeof(ToggleSelectorPanel), new FrameworkPropertyMetadata(null, SelectedItemPropertyChanged)
        {
            BindsTwoWayByDefault = true,
            DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });

        private bool isEntered;
        private bool isActive;
        public ToggleSelectorPanel()
        {
            // The handler is attached after InitializeComponent because it touches the named
            // toggles, which exist only once the markup has loaded.
            InitializeComponent();
            this.SelectedItemChanged += new System.ComponentModel.PropertyChangedEventHandler((s, e) =>
            {
                // A null value or one that is not a SelectorItem leaves the toggles as they are.
                // So does a kind that none of the branches below lists.
                var item = this.SelectedItem as SelectorItem;
                if (item == null)
                {
                    return;
                }

                if (item.Kind == ItemKind.ApplyLoadMode)
                {
                    // Clearing first keeps at most one toggle checked. For example, moving from
                    // WindLoadGenMode to OtherMode unchecks OneToggle before TwoToggle is checked.
                    this.Clear();
                    this.SixToggle.IsChecked = true;
                }
                else if (item.Kind == ItemKind.AssignMemberMode)
                {
                    this.Clear();
                    this.SevenToggle.IsChecked = true;
                }
                else if (item.Kind == ItemKind.DividePMMembersMode)
                {
                    this.Clear();
                    this.EightToggle.IsChecked = true;
                }
                else if (item.Kind == ItemKind.ManageMeshingMode)
                {
                    this.Clear();
                    this.ThreeToggle.IsChecked = true;
                }
                else if (item.Kind == ItemKind.DivideVertMode)
                {
                    this.Clear();
                    this.FourToggle.IsChecked = true;
                }
                else if (item.Kind == ItemKind.RebarByBeamsMode)
                {
                    this.Clear();
                    this.FiveToggle.IsChecked = true;
                }
                else if (item.Kind == ItemKind.RebarByColsMode)
                {
                    this.Clear();
                    this.ZeroToggle.IsChecked = true;
                }
                else if (item.Kind == ItemKind.WindLoadGenMode)
                {
                    this.Clear();
                    this.OneToggle.IsChecked = true;
                }
                else if (item.Kind == ItemKind.OtherMode)
                {
                    this.Clear();
                    this.TwoToggle.IsChecked = true;
                }
    });
}

public bool GetIsActive()
{
    return isActive;
}

public void SetIsActive(bool value)
{
    isActive = value;
}

/// <summary>
/// isEntered is true only while SelectedItem is exactly the Sentinels.Marker reference.
/// </summary>
private void CaptureSelectionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
{
    if (this.SelectedItem == Sentinels.Marker)
    {
        isEntered = true;
    }
    else
    {
        isEntered = false;
    }
}

public object SelectedItem
{
    get { return (object)GetValue(SelectedItemProperty); }
    set {
        // The setter applies the mapping before SetValue. Setting the value already stored raises
        // no property change, and this step still re-syncs the toggles in that case.
        if (value is SelectorItem)
        {
            switch ((value as SelectorItem).Kind)
            {
                case ItemKind.ApplyLoadMode:
                    this.Clear();
                    this.SixToggle.IsChecked = true;
                    break;
                case ItemKind.AssignMemberMode:
                    this.Clear();
                    this.SevenToggle.IsChecked = true;
                    break;
                case ItemKind.DividePMMembersMode:
                    this.Clear();
                    this.EightToggle.IsChecked = true;
                    break;
                case ItemKind.ManageMeshingMode:
                    this.Clear();
                    this.ThreeToggle.IsChecked = true;
                    break;
                case ItemKind.DivideVertMode:
                    this.Clear();
                    this.FourToggle.IsChecked = true;
                    break;
                case ItemKind.RebarByBeamsMode:
                    this.Clear();
                    this.FiveToggle.IsChecked = true;
                    break;
                case ItemKind.RebarByColsMode:
                    this.Clear();
                    this.ZeroToggle.IsChecked = true;
                    break;
                case ItemKind.WindLoadGenMode:
                    this.Clear();
                    this.OneToggle.IsChecked = true;
                    break;
                case ItemKind.OtherMode:
                    this.Clear();
                    this.TwoToggle.IsChecked = true;
                    break;
            }
        }

        // SetValue calls SelectedItemPropertyChanged only when the new value differs from the
        // stored one. The constructor handler then repeats the mapping, which leaves the same
        // single toggle checked.
        SetValue(SelectedItemProperty, value);
    }


}

/// <summary>
/// Unchecks all nine toggles. Every mapping branch calls this before checking exactly one, so the
/// row behaves like a radio group.
/// </summary>
void Clear()
{
    this.SixToggle.IsChecked = false;
    this.SevenToggle.IsChecked = false;
    this.EightToggle.IsChecked = false;
    this.ThreeToggle.IsChecked = false;
    this.FourToggle.IsChecked = false;
    this.FiveToggle.IsChecked = false;
    this.ZeroToggle.IsChecked = false;
    this.OneToggle.IsChecked = false;
    this.TwoToggle.IsChecked = false;
}
    public event System.ComponentModel.PropertyChangedEventHandler SelectedItemChanged;

    /// <summary>
    /// The callback is static, so it reaches the instance through d. It raises SelectedItemChanged
    /// with the same name the property was registered under, and only when a handler is attached.
    /// </summary>
    private static void SelectedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var myUserControl = d as ToggleSelectorPanel;
        if (myUserControl.SelectedItemChanged != null)
            myUserControl.SelectedItemChanged(myUserControl, new System.ComponentModel.PropertyChangedEventArgs(ResourceStrings.dgn(-684923229)));

    }
    private void ToggleButton0_Click(object sender, RoutedEventArgs e)
    {
        // The digits in the button names do not match the toggle names: ToggleButton0 selects
        // ApplyLoadMode, which checks SixToggle. Each click builds a new SelectorItem, so the
        // setter's mapping runs on every click.
        this.SelectedItem = new SelectorItem(ItemKind.ApplyLoadMode);
    }

    private void ToggleButton1_Click(object sender, RoutedEventArgs e)
    {
        this.SelectedItem = new SelectorItem(ItemKind.AssignMemberMode);
    }

    private void ToggleButton2_Click(object sender, RoutedEventArgs e)
    {
        this.SelectedItem = new SelectorItem(ItemKind.DividePMMembersMode);
    }

    private void ToggleButton3_Click(object sender, RoutedEventArgs e)
    {
        this.SelectedItem = new SelectorItem(ItemKind.ManageMeshingMode);
    }

    private void ToggleButton6_Click(object sender, RoutedEventArgs e)
    {
        // ToggleButton6 selects DivideVertMode, which checks FourToggle rather than any toggle
        // named six.
        this.SelectedItem = new SelectorItem(ItemKind.DivideVertMode);
    }

    private void ToggleButton5_Click(object sender, RoutedEventArgs e)
    {
        this.SelectedItem = new SelectorItem(ItemKind.RebarByBeamsMode);
    }

    private void ToggleButton7_Click(object sender, RoutedEventArgs e)
    {
        this.SelectedItem = new SelectorItem(ItemKind.RebarByColsMode);
    }

    private void ToggleButton4_Click(object sender, RoutedEventArgs e)
    {
        // ToggleButton4 selects WindLoadGenMode, which the mapping turns into OneToggle being
        // checked.
        this.SelectedItem = new SelectorItem(ItemKind.WindLoadGenMode);
    }

    private void ToggleButton8_Click(object sender, RoutedEventArgs e)
    {
        // ToggleButton8 selects OtherMode, which checks TwoToggle after Clear unchecks the rest.
        this.SelectedItem = new SelectorItem(ItemKind.OtherMode);
    }
}
}
