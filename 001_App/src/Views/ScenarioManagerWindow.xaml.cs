/*
 * Ribbon window for managing a list of items, with a detail property panel and a rendered page
 * preview. The constructor restores a name from the registry, turns the data context's commands
 * into ribbon buttons, adds editors for duplicable items, and subscribes weakly to two events on
 * Source. Those events, selection changes and edits to the name all call Source_onChange, which
 * draws the selected text style onto a bitmap. Closing unsubscribes and writes the name back to
 * the registry. Callers use IsAccepted to tell the Close button from Cancel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;
using Fluent;
using Aspose.Words;
using System.Drawing.Imaging;

namespace Views
{
    /// <summary>
    /// Interaction logic for ScenarioManagerWindow.xaml
    /// </summary>
    public sealed partial class ScenarioManagerWindow : RibbonWindow, IF.AUDD
    {
        /// <summary>
        /// Snapshot of ItemList's source taken at the last collection change. It is used to spot a
        /// single newly added item.
        /// </summary>
        internal List<Object> knownItems = new List<Object>();
        private ColorPalette source;
        private string importHeader;
        private IEnumerable<IF.IDisplayable> duplicableItems;
        private AnalysisOptions itemInfo;
        private MultiSelection multiSelectObject;

        internal ScenarioManagerWindow(
            ColorPalette Source, Object DataContext, AnalysisOptions info,
            IEnumerable<IF.IDisplayable> duplicables = null, string header = "" , Object importParameter = null, bool canDelete = true)
        {
            InitializeComponent();
            itemInfo = info;

            // Restores the last used name. Any registry exception is ignored and the default name
            // below is used instead.
            try
            {
                NameTextBox.Text = Microsoft.Win32.Registry.GetValue(ResourceStrings.dgn(-684923402), ResourceStrings.dgn(-684942819), string.Empty) as string;
            }
            catch { }

            if (NameTextBox.Text == null || NameTextBox.Text == string.Empty)
                NameTextBox.Text = ResourceStrings.dgn(-684942838);
            ((System.Collections.Specialized.INotifyCollectionChanged)ItemList.Items).CollectionChanged += ItemList_CollectionChanged;
            DuplicateButton.Command = BuildingDB.Commands.Scenarios.ComDuplicate.Duplicate;
            // Without delete rights the button stays visible but is disabled.
            if (canDelete)
                DeleteButton.Command = BuildingDB.Commands.Scenarios.ComDelete.Delete;
            else
                DeleteButton.IsEnabled = false;
            // A non-null importParameter shows Export, Import and Clone and becomes Import's
            // parameter. Otherwise all three buttons are collapsed.
            if (importParameter != null)
            {
                ExportButton.Command = BuildingDB.Commands.Scenarios.Com_IO.Export;
                ImportButton.Command = BuildingDB.Commands.Scenarios.Com_IO.Import;
                ImportButton.CommandParameter = importParameter;
                CloneButton.Command = BuildingDB.Commands.Scenarios.Com_IO.Clone;
            }
            else
            {
                ExportButton.Visibility = ImportButton.Visibility = CloneButton.Visibility = Visibility.Collapsed;
            }
            duplicableItems = duplicables;
            importHeader = header;
            Title = info.Title;
            source = Source;
            this.DataContext = DataContext;
            // Both events go to Source_onChange. Weak handlers keep Source's event list from
            // holding the window alive.
            WeakEventManager<CalcerNode, EventArgs>.AddHandler(Source, ResourceStrings.dgn(-684922735), Source_onChange);
            WeakEventManager<CalcerNode, EventArgs>.AddHandler(Source, ResourceStrings.dgn(-684922692), Source_onChange);
            Closing += OnClosing;
            if (Source != null)
            {
                Source.CM.Attach(this, false);
                ScenarioProperties.DataContext = Source.CM;
            }
            if (DataContext is IF.IEditableCollection)
            {
                // One ribbon button is built per action item. An icon is set only when the item
                // has a non-empty name. The help key is the target owner's id. Tag and
                // CommandParameter are bound one way to an ItemList property, so they follow the
                // list's current state.
                foreach (IActionItem i in ((IF.IEditableCollection)DataContext).GetCommands())
                {
                    var btn = new App.Views.CommandButton();
                    if (i.GetName() != string.Empty)
                    {
                        btn.Icon = ResourceStrings.dgn(-684923142) + i.GetName() + ResourceStrings.dgn(-684923165);
                        btn.LargeIcon = ResourceStrings.dgn(-684923142) + i.GetName() + ResourceStrings.dgn(-684923165);
                    }
                    btn.CanAddToQuickAccessToolBar = false;
                    btn.Header = i.GetTitle();
                    btn.HelpKey = i.GetTarget().GetOwner().GetId().ToString();
                    btn.SetTarget(i.GetTarget());
                    btn.SetBinding(TagProperty, new System.Windows.Data.Binding(ResourceStrings.dgn(-684923186)) { Source = ItemList, Mode = System.Windows.Data.BindingMode.OneWay });
                    // Each button gets its own RoutedUICommand, even though every one uses the
                    // same name text. The window's CommandBinding sends Executed and CanExecute to
                    // that action item's handlers.
                    var c = new System.Windows.Input.RoutedUICommand(ResourceStrings.dgn(-684923114), ResourceStrings.dgn(-684923114), typeof(ScenarioManagerWindow), new InputGestureCollection());
                    btn.Command = c; btn.SetBinding(System.Windows.Controls.Primitives.ButtonBase.CommandParameterProperty, new System.Windows.Data.Binding(ResourceStrings.dgn(-684923186)) { Source = ItemList, Mode = System.Windows.Data.BindingMode.OneWay });
                    var cb = new CommandBinding(c); cb.Executed += i.OnExecuted; cb.CanExecute += i.OnCanExecute; CommandBindings.Add(cb);
                    ScenarioGroup.Items.Add(btn);
                }
                // The import group appears only when the data context is an editable collection
                // and duplicables are given.
                if (duplicables != null)
                {
                    ImportGroup.Header = header;
                    ImportGroup.Visibility = Visibility.Visible;

                    foreach (var d in duplicables)
                    {
                        // Items with no editor are skipped. Each editor fills a 56-unit-high
                        // DockPanel above a centered label, because LastChildFill lets the editor
                        // take the space left over.
                        FrameworkElementFactory p, r; var UI = ColumnTemplateBuilder.CreateEditor(d, false, null, out p, out r);
                        if (UI != null)
                        {
                            var dp = new DockPanel();
                            dp.LastChildFill = true; dp.Height = 56; dp.MinWidth = 100; dp.Margin = new Thickness(3);
                            var l = new Label(); l.Content = d.GetHeader(); l.ToolTip = d.GetDisplayName(); l.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                            DockPanel.SetDock(l, System.Windows.Controls.Dock.Bottom);
                            dp.Children.Add(l);
                            dp.Children.Add(UI);
                            ImportGroup.Items.Add(dp);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// True only after the Close button. Cancel sets it false, and any other way of closing
        /// leaves the field at false.
        /// </summary>
        public bool IsAccepted() { return this.IsCloseConfirmed(); }
        internal bool IsCloseConfirmed() { return CloseConfirmed; } internal bool CloseConfirmed;
        void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close, whichever button or path closed the window.
            WeakEventManager<CalcerNode, EventArgs>.RemoveHandler(source, ResourceStrings.dgn(-684922735), Source_onChange);
            WeakEventManager<CalcerNode, EventArgs>.RemoveHandler(source, ResourceStrings.dgn(-684922692), Source_onChange);
            Microsoft.Win32.Registry.SetValue(ResourceStrings.dgn(-684923402), ResourceStrings.dgn(-684942819), NameTextBox.Text, Microsoft.Win32.RegistryValueKind.String);
        }
        /// <summary>
        /// Builds an A4 portrait document with 20-point margins. The name is written with the
        /// style's formatting only when the selection is a TextStyleCalcer; otherwise a blank page
        /// is rendered.
        /// </summary>
        internal void Source_onChange(object sender, EventArgs e)
        {
            if (PreviewImage == null) return;
            var doc = new Document(); var setup = new DocumentBuilder(doc); doc.PageColor = System.Drawing.Color.White;
            setup.PageSetup.Orientation = Aspose.Words.Orientation.Portrait; setup.PageSetup.PaperSize = PaperSize.A4;
            setup.PageSetup.LeftMargin = 20; setup.PageSetup.TopMargin = 20; setup.PageSetup.RightMargin = 20; setup.PageSetup.BottomMargin = 20;
            // pW1 holds the page height and pW2 the width.
            var pW1 = setup.PageSetup.PageHeight; var pW2 = setup.PageSetup.PageWidth;
            var st = ItemList.SelectedItem as TextStyleCalcer;
            if (st != null)
            {
                var sj = new BuildContext(st);
                DocumentHelpers.WriteFormattedText(setup, NameTextBox.Text, sj.GetPrefix(), sj.GetTitle(), sj.GetFontSize(), sj.GetItalic(), sj.GetAlignment(), sj.GetBold(), sj.GetColor(), false, null);
            }
            // The bitmap is 1000 × 1.25 = 1250 px wide, and its height follows the page's aspect
            // ratio. For A4 (about 595 × 842 points) that gives about 1250 × 842 / 595 ≈ 1768 px.
            float r = 1.25f;
            float pW = (float)(1000 * r);
            float pH = (float)(pW * pW1 / pW2);
            // Any exception while rendering or converting leaves the previous preview in place.
            try
            {
                using (var b = new System.Drawing.Bitmap((int)pW, (int)pH))
                {
                    using (var gr = System.Drawing.Graphics.FromImage(b))
                    {
                        gr.PageUnit = System.Drawing.GraphicsUnit.Point;
                        gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                        // Fill first so areas the document does not cover stay white.
                        gr.FillRectangle(System.Drawing.Brushes.White, 0f, 0f, pW, pH);
                        doc.RenderToScale(0, gr, 0f, 0f, r);
                        // Create a new memory stream and save to it.
                        var msPng = new MemoryStream();
                        b.Save(msPng, ImageFormat.Bmp);
                        // Rewinding to 0 lets BitmapImage read the stream from its start.
                        msPng.Position = 0;
                        var bI = new System.Windows.Media.Imaging.BitmapImage();
                        bI.BeginInit();
                        bI.StreamSource = msPng;
                        bI.EndInit();
                        PreviewImage.Source = bI;
                    }
                }
            }
            catch { };
        }
        void ItemList_CollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Example: known [A,B] and a source of [A,B,C] leaves one new item, so C is selected.
            // Two additions at once, or removals only, leave the selection as it was. The snapshot
            // is refreshed either way.
            var w = Enumerable.Cast<object>(ItemList.ItemsSource).Except(knownItems);
            if (w.Count() == 1)
                ItemList.SelectedItem = w.First();
            knownItems = new List<object>(Enumerable.Cast<object>(ItemList.ItemsSource));
        }
        private void NameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Re-renders the preview with the edited name, and any exception is ignored.
                Source_onChange(null, null);
            }
            catch { }
        }
        private void CloseButton_Clicked(object sender, RoutedEventArgs e)
        {
            CloseConfirmed = true; this.Close();
        }
        private void CancelButton_Clicked(object sender, RoutedEventArgs e)
        {
            CloseConfirmed = false; this.Close();
        }
        private void ItemList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Source_onChange(null, null);
            // Any earlier MultiSelection is reset before the new selection is handled.
            if (multiSelectObject != null) multiSelectObject.Reset();
            if (ItemList.SelectedItems.Count == 0)
            {
                DetailProperties.DataContext = null;
            }
            else if (ItemList.SelectedItems.Count == 1)
            {
                DetailProperties.DataContext = ItemList.SelectedItem;
            }
            else if (ItemList.SelectedItems.Count > 1)
            {
                // Every selected item must implement IF.IPropertyEntryList, or the cast throws.
                multiSelectObject = new MultiSelection(Enumerable.ToArray(Enumerable.Cast<IF.IPropertyEntryList>(ItemList.SelectedItems)));
                DetailProperties.DataContext = multiSelectObject;
            }
        }
        private void ButtonOpenHelp_Click(object sender, RoutedEventArgs e)
        {
            // Help opens for the id of the definition in the AnalysisOptions passed to the
            // constructor.
            RibbonContextMenu.ShowHelpWindow(new[] { itemInfo.GetDefinition().GetId().ToString() });
        }
    }
}
