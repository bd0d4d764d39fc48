/*
 * Hosts one labelled property editor: a title text, an optional colour marker and an editor
 * element placed in border1. The ArrangeCase setter docks the title at the top, left or bottom and
 * binds the panel width to a property of this control. The PropertyItem setter fills the title,
 * tooltip, marker and context menu from a looked-up entry, then builds the editor through
 * ColumnTemplateBuilder. The PropertyItem setter reads the current arrangement, so ArrangeCase
 * should be set first; assigning PropertyItem may itself switch a PropertyLevel arrangement to
 * PropertyVertical.
 */
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Dialogs;
using PrilaFens.UI;

namespace PrilaFens.UI
{
    /// <summary>
    /// UC_PropertyItem.xaml 的交互逻辑
    /// </summary>
    public partial class UC_PropertyItem : UserControl
    {

        /// <summary>
        /// A public parameterless constructor lets the control be created from markup; such an item
        /// is treated as not being on a ribbon.
        /// </summary>
        public UC_PropertyItem():this( false)
        {
        }

        /// <summary>
        /// Passed to ColumnTemplateBuilder.CreateEditor when the editor is built, and fixed at
        /// construction, so it is known before PropertyItem can be assigned.
        /// </summary>
        bool isOnRibbon;
        internal UC_PropertyItem(bool isOnRibbon)
        {
            InitializeComponent();
            this.isOnRibbon = isOnRibbon;
        }


        /// <summary>
        /// 标题宽度
        /// </summary>
        public static readonly DependencyProperty DaTitleWidthProperty = DependencyProperty.Register(StringDecoder.GetString(994815508), typeof(int), typeof(UC_PropertyItem),
            new FrameworkPropertyMetadata(50));

        /// <summary>
        /// 标题宽度
        /// </summary>
        public int DaTitleWidth
        {
            get { return (int)GetValue(DaTitleWidthProperty); }
            set { SetValue(DaTitleWidthProperty, value); }
        }

        /// <summary>
        /// 属性单元的控件
        /// </summary>
        internal UIElement DaCildControl
        {
            // Returns the editor element that the PropertyItem setter placed in border1.
            get { return border1.Child; }
        }

        ArrangeCase arrangeCase;
        /// <summary>
        /// 排序规则
        /// </summary>
        internal ArrangeCase ArrangeCase
        {
            get { return arrangeCase; }
            set
            {
                arrangeCase = value;
                // Vertical and level layouts differ only in where the title docks. Both bind
                // dockPanel11's width to the same name that DaTitleWidthProperty was registered
                // under, so changing DaTitleWidth resizes the title area.
                if (arrangeCase == ArrangeCase.PropertyVertical)
                {
                    DockPanel.SetDock(lable1, Dock.Top);
                    dockPanel11.SetBinding(DockPanel.WidthProperty, new Binding(StringDecoder.GetString(994815508)) { Source = this });

                    lable1.VerticalAlignment = VerticalAlignment.Center;
                    lable1.HorizontalAlignment = HorizontalAlignment.Left;
                    lable1.FlowDirection = FlowDirection.RightToLeft;
                    lable1.TextAlignment = TextAlignment.Right;
                }
                else if (arrangeCase == ArrangeCase.PropertyLevel)
                {
                    DockPanel.SetDock(lable1, Dock.Left);
                    dockPanel11.SetBinding(DockPanel.WidthProperty, new Binding(StringDecoder.GetString(994815508)) { Source = this,Mode= BindingMode.OneWay });

                    lable1.VerticalAlignment = VerticalAlignment.Center;
                    lable1.HorizontalAlignment = HorizontalAlignment.Left;
                    lable1.FlowDirection = FlowDirection.RightToLeft;
                    lable1.TextAlignment = TextAlignment.Right;
                }
                else if (arrangeCase == ArrangeCase.Command)
                {
                    // Command layout puts the title under the control and centres it, and binds
                    // the width to a different property name from the other two cases.
                    DockPanel.SetDock(lable1, Dock.Bottom);
                    dockPanel11.SetBinding(DockPanel.WidthProperty, new Binding(StringDecoder.GetString(994807373)) { Source = this });

                    lable1.VerticalAlignment = VerticalAlignment.Center;
                    lable1.HorizontalAlignment = HorizontalAlignment.Center;
                    lable1.TextAlignment = TextAlignment.Center;

                }
            }
        }

        internal IDisplayable propertyItemUI;
        internal IDisplayable PropertyItem
        {
            get { return propertyItemUI; }
            set
            {
                propertyItemUI = value;
                // Command-style items that provide a command or an action hide their title. This
                // check reads arrangeCase, so the arrangement must already be set when the item is
                // assigned.
                if (arrangeCase == ArrangeCase.Command)
                {
                    if (value is ICommandProvider || value is IActionProvider)
                    {
                        lable1.Visibility = Visibility.Collapsed;
                    }
                }
                // Looks up a language entry for the item's descriptor. When one is found, it
                // supplies the title, description and colour; otherwise the item's own header and
                // display name are used. A null value would fail here.
                var du = LanguageResolver.FindEntry(value.GetDescriptor(), null);
                if (du != null)
                {
                    lable1.Text = du.Title;

                    ToolTip = du.Description;
                    // The flag in Item1 decides whether a colour marker is shown. No marker is
                    // shown if GetDefaultValue returns null.
                    if (du.GetDefaultValue().HasValue && du.GetDefaultValue().Value.Item1)
                    {
                        var brush = AnnotationToolCommand.ToBrush(du.GetDefaultValue());

                        // Comparing string forms hides the marker for any brush whose colour
                        // matches Transparent, not only for the shared Transparent instance.
                        if (brush != null&& brush.ToString()!= Brushes.Transparent.ToString())
                        {
                            c_Color.Background = brush;
                        }
                        else
                        {
                            c_Color.Visibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        c_Color.Visibility = Visibility.Collapsed;
                    }
                  
                }
                else
                {
                    c_Color.Visibility = Visibility.Collapsed;
                    lable1.Text = value.GetHeader();

                    // An empty display name clears the tooltip rather than showing an empty one.
                    if (value.GetDisplayName() != string.Empty)
                        ToolTip = value.GetDisplayName();
                    else
                        ToolTip = null;
                }
                // When no entry was found, a CalcerDescriptor is built from the item's own values,
                // so the context menu below always receives a descriptor.
                var localdui = du ?? new CalcerDescriptor(value.GetDescriptor(), value.GetHeader(), value.GetDisplayName(), value.GetCategory(), null);
                //右击菜单
                if (value.GetDescriptor().GetLevel() != 13)
                {
                    // Descriptors at level 13 are skipped, so their titles get no menu from this
                    // setter.
                    RibbonContextMenu cMenu = new RibbonContextMenu(localdui, null);
                    lable1.ContextMenu = cMenu;
                }

                #region 生成属性单元控件并加载
                // Detaches the previous editor before the new one is created and placed.
                border1.Child = null;
                // The editor receives the ribbon flag and a one-way binding to the same width
                // property that DaTitleWidth uses.
                var uiElement = ColumnTemplateBuilder.CreateEditor(value, this.isOnRibbon, new Binding(StringDecoder.GetString(994815508)) { Source = this, Mode = BindingMode.OneWay }, out FrameworkElementFactory frameworkInputUIEleFt, out FrameworkElementFactory frameworkOutUIEleFt);
                border1.Child = uiElement;
                #endregion

                // For a sorted list of PropertyEntry, a PropertyLevel arrangement is re-applied as
                // PropertyVertical through the setter. This docks the title at the top after the
                // editor is already built.
                if (value is SortedObservableList<PropertyEntry> && ArrangeCase == ArrangeCase.PropertyLevel)
                {
                    ArrangeCase = ArrangeCase.PropertyVertical;
                }
            }
        }
    }
}
