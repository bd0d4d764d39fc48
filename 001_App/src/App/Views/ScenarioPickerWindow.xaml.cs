/*
 * Hosts a ribbon dialog in which the user picks, edits and previews items from a list bound to the
 * supplied data context. The constructor restores the path box text from the registry, wires
 * ribbon buttons to shared scenario commands, and builds one button per item command and one
 * preview editor per displayable. Change events from the tool, edits to the path box and list
 * selection changes all lead into Source_onChange, which renders a page with Aspose.Words into a
 * bitmap shown in PreviewImage. Selection also decides what the details panel edits, and Confirmed
 * records whether OK or Cancel closed the window; the path text is written back to the registry on
 * closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Dialogs;
using Microsoft.Win32;

namespace App.Views
{
    public sealed partial class ScenarioPickerWindow : Fluent.RibbonWindow, IAcceptDialog
    {
        /// <summary>
        /// Set true only by the OK button and false by Cancel; closing the window any other way
        /// leaves its earlier value, false by default. Both IsAccepted and GetConfirmed read it.
        /// </summary>
        internal bool Confirmed;
        private AnnotationToolCommand _tool;
        private string _previewHeader;
        private IEnumerable<IDisplayable> _displayables;
        private CalcerDescriptor _descriptor;
        /// <summary>
        /// Aggregate edit target built when two or more items are selected; it is kept so the next
        /// selection change can reset it before it is replaced.
        /// </summary>
        private PropertyItemCollection _multiSelection;
        /// <summary>
        /// Snapshot of the list's items after the last collection change, compared against the
        /// current items to find which ones a change added.
        /// </summary>
        internal List<object> previousItems = new List<object>();

        internal ScenarioPickerWindow(AnnotationToolCommand tool, object dataContext, CalcerDescriptor descriptor, IEnumerable<IDisplayable> displayables = null, string previewHeader = "", object importParameter = null, bool allowDelete = true)
        {
            InitializeComponent();
            _descriptor = descriptor;

            try
            {
                // Any exception from the registry read is swallowed, leaving the text as the
                // markup set it; a missing key yields null here, which the check below handles.
                OutputPathBox.Text = (string)Registry.GetValue(UIChanger.GetFourthLabel(), StringDecoder.GetString(994814099), string.Empty);
            }
            catch
            {
            }

            // Covers both a null read and a stored empty string, so the box is never left blank.
            if (OutputPathBox.Text == null || OutputPathBox.Text == string.Empty)
            {
                OutputPathBox.Text = StringDecoder.GetString(994814114);
            }

            ((INotifyCollectionChanged)ScenarioList.Items).CollectionChanged += ScenarioList_ItemsChanged;

            DuplicateButton.Command = BuildingDB.Commands.Scenarios.ComDuplicate.Duplicate;

            // When deletion is not allowed the button keeps no command and is disabled rather than
            // hidden.
            if (allowDelete)
            {
                DeleteButton.Command = BuildingDB.Commands.Scenarios.ComDelete.Delete;
            }
            else
            {
                DeleteButton.IsEnabled = false;
            }

            // Export, import and clone are only offered when an import parameter is given, and
            // that parameter is passed to the import command; without one all three buttons are
            // collapsed.
            if (importParameter != null)
            {
                ExportButton.Command = BuildingDB.Commands.Scenarios.Com_IO.Export;
                ImportButton.Command = BuildingDB.Commands.Scenarios.Com_IO.Import;
                ImportButton.CommandParameter = importParameter;
                CloneButton.Command = BuildingDB.Commands.Scenarios.Com_IO.Clone;
            }
            else
            {
                ExportButton.Visibility = Visibility.Collapsed;
                ImportButton.Visibility = Visibility.Collapsed;
                CloneButton.Visibility = Visibility.Collapsed;
            }

            _displayables = displayables;
            _previewHeader = previewHeader;
            Title = descriptor.Title;
            _tool = tool;
            DataContext = dataContext;

            // Weak subscriptions keep the tool from holding this window alive; both events lead to
            // the same preview refresh.
            WeakEventManager<ModelSource, EventArgs>.AddHandler(tool, StringDecoder.GetString(994827604), Source_onChange);
            WeakEventManager<ModelSource, EventArgs>.AddHandler(tool, StringDecoder.GetString(994827617), Source_onChange);

            // On closing, the handlers are detached and the current path text is stored under the
            // same registry value read above, so the next window starts with it.
            Closing += (sender, args) =>
            {
                WeakEventManager<ModelSource, EventArgs>.RemoveHandler(_tool, StringDecoder.GetString(994827604), Source_onChange);
                WeakEventManager<ModelSource, EventArgs>.RemoveHandler(_tool, StringDecoder.GetString(994827617), Source_onChange);
                Registry.SetValue(UIChanger.GetFourthLabel(), StringDecoder.GetString(994814099), OutputPathBox.Text, RegistryValueKind.String);
            };

            // Attaching the command set and binding the properties panel are skipped when no tool
            // is given.
            if (tool != null)
            {
                tool.CommandSet.Attach(this, false);
                PropertiesPanel.DataContext = tool.CommandSet;
            }

            // Item command buttons and preview editors are built only when the data context is an
            // editable collection; otherwise the displayables are not shown.
            if (dataContext is IEditableCollection provider)
            {
                foreach (ItemCommand itemCommand in provider.GetCommands())
                {
                    var button = new CommandButton();
                    // Commands with an empty name get no icon; the others get an icon path built
                    // from the name between two fixed pieces.
                    if (itemCommand.GetName() != string.Empty)
                    {
                        button.Icon = StringDecoder.GetString(994813910) + itemCommand.GetName() + StringDecoder.GetString(994813945);
                        button.LargeIcon = StringDecoder.GetString(994813910) + itemCommand.GetName() + StringDecoder.GetString(994813945);
                    }
                    button.CanAddToQuickAccessToolBar = false;
                    button.Header = itemCommand.GetTitle();
                    button.HelpKey = itemCommand.GetTarget().GetOwner().GetId().ToString();
                    button.SetTarget(itemCommand.GetTarget());
                    // Tag and CommandParameter follow the same one-way ScenarioList property, so
                    // the handlers see its value at the time the command runs.
                    button.SetBinding(FrameworkElement.TagProperty, new Binding(StringDecoder.GetString(994813898)) { Source = ScenarioList, Mode = BindingMode.OneWay });

                    // Each button gets its own routed command so the window-level binding below
                    // ties it to exactly this item command's Executed and CanExecute handlers.
                    var command = new RoutedUICommand(StringDecoder.GetString(994813938), StringDecoder.GetString(994813938), typeof(ScenarioPickerWindow), new InputGestureCollection());
                    button.Command = command;
                    button.SetBinding(ButtonBase.CommandParameterProperty, new Binding(StringDecoder.GetString(994813898)) { Source = ScenarioList, Mode = BindingMode.OneWay });

                    var commandBinding = new CommandBinding(command);
                    commandBinding.Executed += itemCommand.OnExecuted;
                    commandBinding.CanExecute += itemCommand.OnCanExecute;
                    // The binding is added to the window, so the routed command bubbles up from
                    // the button to reach it.
                    CommandBindings.Add(commandBinding);

                    ScenarioGroup.Items.Add(button);
                }

                if (displayables != null)
                {
                    PreviewGroup.Header = previewHeader;
                    PreviewGroup.Visibility = Visibility.Visible;

                    foreach (IDisplayable displayable in displayables)
                    {
                        // Displayables for which no editor is produced are skipped; the two
                        // template factories are discarded.
                        UIElement element = ColumnTemplateBuilder.CreateEditor(displayable, false, null, out FrameworkElementFactory _, out FrameworkElementFactory _);
                        if (element != null)
                        {
                            // Each preview cell has a fixed height of 56 with the label docked at
                            // the bottom and the editor filling the rest.
                            var panel = new DockPanel
                            {
                                LastChildFill = true,
                                Height = 56d,
                                MinWidth = 100d,
                                Margin = new Thickness(3d)
                            };

                            var label = new Label
                            {
                                Content = displayable.GetHeader(),
                                ToolTip = displayable.GetDisplayName(),
                                HorizontalAlignment = HorizontalAlignment.Center
                            };
                            DockPanel.SetDock(label, Dock.Bottom);

                            panel.Children.Add(label);
                            panel.Children.Add(element);
                            PreviewGroup.Items.Add(panel);
                        }
                    }
                }
            }
        }

        bool IAcceptDialog.IsAccepted()
        {
            return Confirmed;
        }

        internal bool GetConfirmed()
        {
            return Confirmed;
        }

        internal void Source_onChange(object sender, EventArgs e)
        {
            // Guards calls that arrive while the named preview element is not yet available.
            if (PreviewImage == null)
            {
                return;
            }

            // A new A4 portrait document with 20-point margins is built on every call; only a
            // selected TextStyleCalcer adds content, so any other selection renders a blank white
            // page.
            var document = new Aspose.Words.Document();
            var builder = new Aspose.Words.DocumentBuilder(document);
            document.PageColor = System.Drawing.Color.White;
            builder.PageSetup.Orientation = Aspose.Words.Orientation.Portrait;
            builder.PageSetup.PaperSize = Aspose.Words.PaperSize.A4;
            builder.PageSetup.LeftMargin = 20d;
            builder.PageSetup.TopMargin = 20d;
            builder.PageSetup.RightMargin = 20d;
            builder.PageSetup.BottomMargin = 20d;

            double pageHeight = builder.PageSetup.PageHeight;
            double pageWidth = builder.PageSetup.PageWidth;

            if (ScenarioList.SelectedItem is TextStyleCalcer item)
            {
                var context = new BuildContext(item);
                // The path box text is written using the style values read through BuildContext
                // from the selected item.
                DocumentHelpers.WriteFormattedText(builder, OutputPathBox.Text, context.GetTitle(), context.GetPrefix(), context.GetFontSize(), context.GetBold(), context.GetAlignment(), context.GetItalic(), context.GetColor(), false, null);
            }

            // Worked sizes: width = 1000 × 1.25 = 1250 pixels, and for an A4 page of about 595 ×
            // 842 points, height ≈ 1250 × 842 / 595 ≈ 1768, keeping the page's aspect ratio.
            float scale = 1.25f;
            float width = (float)(1000d * scale);
            float height = (float)(width * pageHeight / pageWidth);

            // Any failure while drawing or decoding is swallowed and leaves the previous preview
            // image in place.
            try
            {
                using (var bitmap = new Bitmap((int)width, (int)height))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    // Units are points to match the scale given to RenderToScale; the white fill
                    // covers the whole bitmap before page 0 is drawn over it.
                    graphics.PageUnit = GraphicsUnit.Point;
                    graphics.SmoothingMode = SmoothingMode.HighQuality;
                    graphics.FillRectangle(System.Drawing.Brushes.White, 0f, 0f, width, height);
                    document.RenderToScale(0, graphics, 0f, 0f, scale);

                    var stream = new MemoryStream();
                    bitmap.Save(stream, ImageFormat.Bmp);
                    // Rewound after Save so the BitmapImage decodes from the start of the stream.
                    stream.Position = 0L;

                    var image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = stream;
                    image.EndInit();
                    PreviewImage.Source = image;
                }
            }
            catch
            {
            }
        }

        private void ScenarioList_ItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Items present now but missing from the snapshot; when exactly one appears it becomes
            // the selection, while removals or additions of several items leave the selection
            // unchanged.
            IEnumerable<object> added = ScenarioList.ItemsSource.Cast<object>().Except(previousItems);
            if (added.Count() == 1)
            {
                ScenarioList.SelectedItem = added.First();
            }
            // The snapshot is refreshed on every change so the next comparison sees only later
            // additions.
            previousItems = new List<object>(ScenarioList.ItemsSource.Cast<object>());
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Confirmed = true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Confirmed = false;
            Close();
        }

        private void OutputPathBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Path edits re-render the preview; any exception is swallowed so typing in the
                // box cannot throw.
                Source_onChange(null, null);
            }
            catch
            {
            }
        }

        private void ScenarioList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The preview is refreshed first, then any earlier aggregate is reset before the
            // details target is chosen by selection count: none clears it, one binds the item
            // directly, more builds a new aggregate.
            Source_onChange(null, null);

            if (_multiSelection != null)
            {
                ((IResettable)_multiSelection).Reset();
            }

            if (ScenarioList.SelectedItems.Count == 0)
            {
                DetailsPanel.DataContext = null;
                return;
            }

            if (ScenarioList.SelectedItems.Count == 1)
            {
                DetailsPanel.DataContext = ScenarioList.SelectedItem;
                return;
            }

            if (ScenarioList.SelectedItems.Count > 1)
            {
                // Every selected item must be a IPropertyEntryList. Otherwise the cast throws when two
                // or more items are selected.
                _multiSelection = new PropertyItemCollection(ScenarioList.SelectedItems.Cast<Dialogs.IPropertyEntryList>().ToArray());
                DetailsPanel.DataContext = _multiSelection;
            }
        }

        private void OpenButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens help keyed by the id of the descriptor's owner, the same kind of key the item
            // command buttons use as their help key.
            RibbonContextMenu.ShowHelpWindow(new[] { _descriptor.GetOwner().GetId().ToString() });
        }
    }
}
