using PrilaFens.UI;
using Dialogs;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace PrilaFens.UI
{
    public partial class UC_PropertyItem2 : UserControl
    {
        /// <summary>
        /// Delegates with isOnRibbon set to false, so XAML, which needs a public parameterless
        /// constructor, gets the non-ribbon editor layout.
        /// </summary>
        public UC_PropertyItem2() : this(false)
        {
        }

        /// <summary>
        /// Read only by the PropertyItem setter, where it is passed to
        /// ColumnTemplateBuilder.CreateEditor to choose how the editor is built.
        /// </summary>
        bool isOnRibbon;
        internal UC_PropertyItem2(bool isOnRibbon)
        {
            InitializeComponent();
            this.isOnRibbon = isOnRibbon;
        }
        /// <summary>
        /// Width of the title column, 50 by default. The title area's Width is bound to it in the
        /// two property layouts, and the editor builder receives it as a binding.
        /// </summary>
        public static readonly DependencyProperty DaTitleWidthProperty =
             DependencyProperty.Register("DaTitleWidth", typeof(int),
                  typeof(UC_PropertyItem2), new FrameworkPropertyMetadata(50));

        internal UIElement DaCildControl
        {
            get
            {
                return this.border1.Child;
            }
        }
        internal IDisplayable propertyItemUI;
        private ArrangeCase arrangeCase;
        /// <summary>
        /// Setting this re-docks and realigns the title text and rebinds the title area's width.
        /// Set it before PropertyItem, because that setter reads the current case to decide whether
        /// to hide the title.
        /// </summary>
        internal ArrangeCase ArrangeCase
        {
            get
            {
                return arrangeCase;
            }
            set
            {
                arrangeCase = value;
                if (arrangeCase == ArrangeCase.PropertyVertical)
                {
                    DockPanel.SetDock(this.lable1, Dock.Top);
                    this.dockPanel11.SetBinding(WidthProperty, new Binding("DaTitleWidth") { Source = this });
                    this.lable1.VerticalAlignment = VerticalAlignment.Center;
                    this.lable1.HorizontalAlignment = HorizontalAlignment.Left;
                    this.lable1.FlowDirection = FlowDirection.RightToLeft;
                    this.lable1.TextAlignment = TextAlignment.Right;
                }
                else if (arrangeCase == ArrangeCase.Property)
                {
                    DockPanel.SetDock(this.lable1, Dock.Left);
                    this.dockPanel11.SetBinding(WidthProperty, new Binding("DaTitleWidth") { Source = this, Mode = BindingMode.OneWay });
                    this.lable1.VerticalAlignment = VerticalAlignment.Center;
                    this.lable1.HorizontalAlignment = HorizontalAlignment.Left;
                    this.lable1.FlowDirection = FlowDirection.RightToLeft;
                    this.lable1.TextAlignment = TextAlignment.Right;
                }
                else if (arrangeCase == ArrangeCase.Command)
                {
                    // In the Command layout the title sits under the control and is centred. The
                    // title area is bound to the control's own ActualWidth, so it spans the whole
                    // item. FlowDirection is left as it was.
                    DockPanel.SetDock(this.lable1, Dock.Bottom);
                    this.dockPanel11.SetBinding(WidthProperty, new Binding("ActualWidth") { Source = this });
                    this.lable1.VerticalAlignment = VerticalAlignment.Center;
                    this.lable1.HorizontalAlignment = HorizontalAlignment.Center;
                    this.lable1.TextAlignment = TextAlignment.Center;
                }
            }
        }
        internal IDisplayable PropertyItem
        {
            get
            {
                return this.propertyItemUI;
            }
            // The value must not be null, because GetDescriptor and GetHeader are called on it
            // without a check.
            set
            {
                propertyItemUI = value;

                if (this.arrangeCase == ArrangeCase.Command)
                {
                    // Command and action providers in the Command layout show no title text, so
                    // only their editor is visible.
                    if (value is ICommandProvider || value is IActionProvider)
                    {
                        this.lable1.Visibility = Visibility.Collapsed;
                    }
                }
                // A resolved entry supplies the title, the tooltip and the optional colour swatch.
                // Without one, the item's own header and display name are used and the swatch is
                // hidden.
                var ji = LanguageResolver.FindEntry(value.GetDescriptor(), null);
                if (ji != null)
                {
                    this.lable1.Text = ji.Title;
                    this.ToolTip = ji.Description;
                    if (ji.GetDefaultValue().HasValue)
                    {
                        if (ji.GetDefaultValue().Value.Item1)
                        {
                            var backGround = AnnotationToolCommand.ToBrush(ji.GetDefaultValue());
                            // Brushes are compared by their text form, so a default that gives a
                            // transparent brush collapses the swatch instead of painting it
                            // invisibly.
                            if (backGround != null && backGround.ToString() != Brushes.Transparent.ToString())
                            {
                                this.c_Color.Background = backGround;
                            }
                            else
                            {
                                this.c_Color.Visibility = Visibility.Collapsed;
                            }
                        }
                        else
                        {
                            this.c_Color.Visibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        this.c_Color.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    this.c_Color.Visibility = Visibility.Collapsed;
                    this.lable1.Text = value.GetHeader();
                    // An empty display name clears the tooltip rather than showing an empty one.
                    if (value.GetDisplayName() != string.Empty)
                    {
                        this.ToolTip = value.GetDisplayName();
                    }
                    else
                    {
                        this.ToolTip = null;
                    }
                }
                // If no entry was resolved, the context menu still gets a descriptor, built from
                // the item's descriptor, header, display name and category.
                var FJson = ji ?? new CalcerDescriptor(value.GetDescriptor(), value.GetHeader(), value.GetDisplayName(), value.GetCategory(), null);
                if (value.GetDescriptor().GetLevel() != 13)
                {
                    var cm = new RibbonContextMenu(FJson, null);
                    this.lable1.ContextMenu = cm;
                }

                // The previous editor is detached before the new one is created, so a control that
                // is reused for another item never keeps the old editor.
                this.border1.Child = null;
                FrameworkElementFactory ChildF;
                FrameworkElementFactory parentF;
                var result = ColumnTemplateBuilder.CreateEditor(value, isOnRibbon, new Binding("DaTitleWidth") { Source = this, Mode = BindingMode.OneWay }, out ChildF, out parentF);
                border1.Child = result;


                // A sorted list shown in the Property layout switches to PropertyVertical. This
                // re-runs the ArrangeCase setter, which docks the title on top above the editor
                // that was just built.
                if (value is SortedObservableList<PropertyEntry> && this.ArrangeCase == ArrangeCase.Property)
                {
                    this.ArrangeCase = ArrangeCase.PropertyVertical;
                }
            }
        }

        /// <summary>
        /// CLR wrapper over DaTitleWidthProperty. Bindings and styles go through the dependency
        /// property, not this accessor.
        /// </summary>
        public int DaTitleWidth
        {
            get { return (int)GetValue(DaTitleWidthProperty); }
            set { SetValue(DaTitleWidthProperty, value); }
        }
    }
}
