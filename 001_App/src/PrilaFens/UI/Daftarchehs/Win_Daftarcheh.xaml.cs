/*
 * Provides a ribbon window for editing the report lists kept in the building's materials folder.
 * The list box picks a ListEntry, the tree view shows that entry's nested chapters and items, and
 * the property panel prop3 edits whatever is selected in the tree. Each edit (add, move, delete)
 * changes the model and then calls Source_onChange, which rebuilds the whole tree from the model.
 * Expansion state survives rebuilds through a static dictionary, and the selection set
 * allSelecteds drives the check icons and the property panel; both are keyed by model object. The
 * selected entry can be exported to Word or PDF, and an auto-open toggle is kept in the registry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BuildingDB.Commands.Scenarios;
using System.ComponentModel;
using Microsoft.Win32;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using App.Views;
using Dialogs;
using Interfaces.Database;

namespace PrilaFens.UI.Daftarchehs
{
	/// <summary>
	/// Interaction logic for Win_Daftarcheh.xaml
	/// </summary>
    public partial class Win_Daftarcheh : Fluent.RibbonWindow, IModalDialog
    {


        /// <summary>
        /// Read through IModalDialog.IsAccepted. Only the OK button sets it true, so closing the
        /// window any other way reports not accepted.
        /// </summary>
        internal bool isOk = false;
        BuildingModel building;

        /// <summary>
        /// Holds the merged property view shown in prop3 when more than one tree item is selected.
        /// It is rebuilt on each such selection change.
        /// </summary>
        private PropertyItemCollection multiSelectionProperties;

        /// <summary>
        /// Holds model objects (the tree item tags), not tree items, so membership survives tree
        /// rebuilds. A tree click without Ctrl or Shift clears it, and choosing a list entry resets
        /// it to that entry alone.
        /// </summary>
        internal System.Collections.Generic.HashSet<object> allSelecteds = new System.Collections.Generic.HashSet<object>();

        internal Win_Daftarcheh(BuildingModel building)
        {
           InitializeComponent();
           btn_Delete.Command = ComDelete.Delete;
            // Registry.GetValue returns its third argument when the value is missing under an
            // existing key. That argument is the same string the next line tests for, so auto-open
            // starts checked until the user turns it off. If the key itself is missing, GetValue
            // returns null and the box starts unchecked.
            string autoOpen = (string)Microsoft.Win32.Registry.GetValue(global::App.Views.UIChanger.GetFourthLabel(), StringDecoder.GetString(994814915), StringDecoder.GetString(994826559));
            btn_AutoOpen.IsChecked = autoOpen == StringDecoder.GetString(994826559);
            this.building = building;
            DataContext = building;


            // The tree is filled by hand with IconTreeItem nodes in DisplayList, so it must not
            // have an ItemsSource while items are added.
            listView1.ItemsSource = null;
            listView1.OwnerWindow = this;
            listView1.Focusable = true;

            btnExport.Command = Com_IO.Export;
            btnImport.Command = Com_IO.Import;
            // Imports go into the same materials folder that supplies the list entries.
            btnImport.CommandParameter = building.materialsFolder;

            btnClone.Command = Com_IO.Clone;
            building.CommandSet.Attach(this, false);
            this.Closing += new CancelEventHandler(this.Win_Grides_Edit2_Closing);
            // These are weak subscriptions to two change events of the materials folder, so the
            // folder does not keep a closed window alive. Either event rebuilds the tree through
            // Source_onChange, and both are removed again in the Closing handler.
            System.Windows.WeakEventManager<ModelElement, EventArgs>.AddHandler((ModelElement)building.materialsFolder, StringDecoder.GetString(994827604), new System.EventHandler<System.EventArgs>(this.Source_onChange));
            System.Windows.WeakEventManager<ModelElement, EventArgs>.AddHandler((ModelElement)building.materialsFolder, StringDecoder.GetString(994827617), new System.EventHandler<System.EventArgs>(this.Source_onChange));
            // The tree view acts as its own drop handler for drag and drop.
            GongSolutions.Wpf.DragDrop.DragDrop.SetDropHandler(listView1, listView1);
        }


        /// <summary>
        /// Static, so expansion state is shared by every instance of this window for the life of
        /// the process and is never pruned. Keys are the model objects used as tree item tags.
        /// </summary>
        private static Dictionary<object, bool> dicIsExpanded = new Dictionary<object, bool>();

        /// <summary>
        /// Exports the selected list entry to a Word file. Nothing happens unless a ListEntry is
        /// selected in the list box.
        /// </summary>
        private void btn_Export_Word_Click(object sender, RoutedEventArgs e)
        {
            if (!(listBox1.SelectedItem is ListEntry df)) return;

            var sfd = new SaveFileDialog();
            sfd.Filter = StringDecoder.GetString(994814930);
            sfd.AddExtension = true;
            sfd.CheckPathExists = true;

            if ((bool)sfd.ShowDialog())
            {
                ExportToFile(df, sfd.FileName, isPdf: false);
                // When auto-open is on, the saved file is started with Process.Start. If that
                // throws, the exception is swallowed, and the backstage stays open because
                // CloseBackStage comes after the start.
                if (btn_AutoOpen.IsChecked == true)
                {
                    try
                    {
                        Process.Start(sfd.FileName);
                        WinMain.winMainThis.CloseBackStage();
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Same flow as the Word export, but with its own file filter and isPdf set, so
        /// ExportToFile writes PDF.
        /// </summary>
        private void btn_Export_Pdf_Click(object sender, RoutedEventArgs e)
        {
            if (!(listBox1.SelectedItem is ListEntry df)) return;

            var sfd = new SaveFileDialog();
            sfd.Filter = StringDecoder.GetString(994814967);
            sfd.AddExtension = true;
            sfd.CheckPathExists = true;

            if ((bool)sfd.ShowDialog())
            {
                ExportToFile(df, sfd.FileName, isPdf: true);
                if (btn_AutoOpen.IsChecked == true)
                {
                    try
                    {
                        Process.Start(sfd.FileName);
                        WinMain.winMainThis.CloseBackStage();
                    }
                    catch { }
                }
            }
        }


        /// <summary>
        /// Renders a list entry into a ReportBuilder and saves it as PDF or DOCX. If the main
        /// window's activation flag is off, or the tested _points entries hold any of the checked
        /// values, it calls Report on the main window and writes no file.
        /// </summary>
        void ExportToFile(ListEntry df, string fileName, bool isPdf)
        {

            if (!WinMain.MBuilding.IsActivated
                || WinMain.winMainThis._points[6] == 0
                || WinMain.winMainThis._points[13] < 0
                || WinMain.winMainThis._points[13] == 1
                || WinMain.winMainThis._points[13] == 3)
            {
                WinMain.winMainThis.Report();
                return;
            }

            // Replaces the main window's EtabsData with a fresh EtabsData2 before rendering
            // starts.
            WinMain.winMainThis.EtabsData = new EtabsData2();
            // Sets a white background, portrait A4 pages, and four margin values of 72 each.
            ReportBuilder builder = new ReportBuilder(System.Drawing.Color.White, Aspose.Words.Orientation.Portrait, Aspose.Words.PaperSize.A4, new ValueTuple<int, int, int, int>(72, 72, 72, 72));
            // Render fills the builder first. The item value and the four column strings are read
            // from the entry afterwards and passed to SaveToFile along with the chosen format.
            df.Render(builder, string.Empty, false, new BuildContext(), null, 0);
            PageRegionChoice items = df.GetCalcerValue(ListEntry.ItemsKey);
            string firstColumn = df.GetCalcerValue(ListEntry.FirstColumnKey);
            string secondColumn = df.GetCalcerValue(ListEntry.SecondColumnKey);
            string thirdColumn = df.GetCalcerValue(ListEntry.ThirdColumnKey);
            string fourthColumn = df.GetCalcerValue(ListEntry.FourthColumnKey);

            if (isPdf)
            {
                builder.SaveToFile(fileName, Aspose.Words.SaveFormat.Pdf, items.Value, firstColumn, secondColumn, thirdColumn, fourthColumn);
                return;
            }
            else
            {
                builder.SaveToFile(fileName, Aspose.Words.SaveFormat.Docx, items.Value, firstColumn, secondColumn, thirdColumn, fourthColumn);
                return;
            }
        }


        /// <summary>
        /// Only the left Ctrl and left Shift keys are read. These two properties decide in
        /// listView1_SelectedItemChanged whether a click adds to the selection, selects a range, or
        /// replaces the selection.
        /// </summary>
        private bool CtrlPressed
        {
            get
            {
                return Keyboard.IsKeyDown(Key.LeftCtrl);
            }
        }

        private bool ShiftPressed
        {
            get
            {
                return Keyboard.IsKeyDown(Key.LeftShift);
            }
        }

        bool IModalDialog.IsAccepted()
        {
            return this.isOk;
        }

        /// <summary>
        /// Hides the check icon of one tree item. Items that are not IconTreeItem, or that have no
        /// icon, are left as they are, and allSelecteds is not touched.
        /// </summary>
        void Deselect(TreeViewItem treeViewItem)
        {
            if (treeViewItem is IconTreeItem tvie)
            {
                if (tvie.Icon != null)
                {
                    tvie.Icon.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Brings a tree item's icon in line with allSelecteds: shown when its tag is in the set,
        /// hidden otherwise.
        /// </summary>
        void ChangeSelectedState(TreeViewItem treeViewItem)
        {
            if (allSelecteds.Contains(treeViewItem.Tag))
            {
                if (treeViewItem is IconTreeItem tvie1)
                {
                    if (tvie1.Icon != null)
                    {
                        tvie1.Icon.Visibility = Visibility.Visible;
                    }
                }

            }
            else
            {
                Deselect(treeViewItem);
            }
        }

        /// <summary>
        /// Removes the two weak handlers added in the constructor. WeakEventManager matches
        /// handlers by target and method, so the new delegate instances here remove the original
        /// ones.
        /// </summary>
        private void Win_Grides_Edit2_Closing(object sender, CancelEventArgs e)
        {
            System.Windows.WeakEventManager<ModelElement, EventArgs>.RemoveHandler((ModelElement)building.materialsFolder, StringDecoder.GetString(994827604), new System.EventHandler<System.EventArgs>(this.Source_onChange));
            System.Windows.WeakEventManager<ModelElement, EventArgs>.RemoveHandler((ModelElement)building.materialsFolder, StringDecoder.GetString(994827617), new System.EventHandler<System.EventArgs>(this.Source_onChange));
        }


        /// <summary>
        /// OK marks the dialog accepted before closing.
        /// </summary>
        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            isOk = true;
            Close();
        }

        /// <summary>
        /// Cancel marks the dialog not accepted before closing.
        /// </summary>
        private void RadButton_Click_1(object sender, RoutedEventArgs e)
        {
            isOk = false;
            Close();
        }

        /// <summary>
        /// Records IsExpanded for every tagged item at every depth of the current tree, so the next
        /// rebuild can restore it. It must run before each rebuild, because a rebuild throws the
        /// old items away.
        /// </summary>
        private void SaveExpands()
        {
            if (listView1 != null)
            {
                foreach (TreeViewItem item in listView1.Items)
                {
                    var tag = item.Tag;
                    if (tag != null) dicIsExpanded[tag] = item.IsExpanded;
                    SaveExpands2(item);
                }
            }
        }
        /// <summary>
        /// Recursive half of SaveExpands: it stores each child's state, then descends into that
        /// child.
        /// </summary>
        private void SaveExpands2(TreeViewItem item0)
        {
            foreach (TreeViewItem item in item0.Items)
            {
                var tag = item.Tag;
                if (tag != null) dicIsExpanded[tag] = item.IsExpanded;
                SaveExpands2(item);
            }
        }

        /// <summary>
        /// Objects never seen before default to expanded, so new chapters appear open the first
        /// time they are shown.
        /// </summary>
        private bool GetExpands(object obj)
        {
            bool ans;
            if (dicIsExpanded.TryGetValue(obj, out ans))
            {
                return ans;
            }
            return true;
        }

        /// <summary>
        /// Choosing a list entry saves the old tree's expansion, enables the three export buttons,
        /// points the property panel at the entry, makes the entry the only selected object and
        /// rebuilds the tree. Clearing the choice disables the buttons and clears ItemsSource.
        /// </summary>
        private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SaveExpands();
            if (listBox1.SelectedItem is ListEntry daftarcheh)
            {
                btn_Export_Word.IsEnabled = true;
                btn_Export_Pdf.IsEnabled = true;
                btn_Export_Excel.IsEnabled = true;
                if (prop3.DataContext != daftarcheh)
                {
                    prop3.DataContext = daftarcheh;
                }
                allSelecteds = new System.Collections.Generic.HashSet<object>();
                allSelecteds.Add(daftarcheh);

                DisplayList(daftarcheh);

                return;
            }
            btn_Export_Word.IsEnabled = false;
            btn_Export_Pdf.IsEnabled = false;
            btn_Export_Excel.IsEnabled = false;
            listView1.ItemsSource = null;
        }

        /// <summary>
        /// Rebuilds the tree from scratch. It adds one root item for the entry, then each direct
        /// child of its Chapter sorted by GetOrder, and the recursive overload walks GetChildren
        /// below each of those. Passing null only saves expansion and empties the tree.
        /// </summary>
        private void DisplayList(ListEntry df)
        {
            SaveExpands();
            // ItemsSource is cleared first because WPF does not allow Items to be modified while
            // ItemsSource is set.
            listView1.ItemsSource = null;
            listView1.Items.Clear();
            if (df == null) return;
            var treeView = new IconTreeItem();
            treeView.Tag = df;
            BuildItemUI(treeView, df);
            treeView.IsExpanded = GetExpands(df);

            listView1.Items.Add(treeView);
            if (allSelecteds.Contains(df))
            {
                ChangeSelectedState(treeView);
            }

            // Only this level is sorted by GetOrder. Deeper levels keep the order that GetChildren
            // returns.
            foreach (IBatchWriter ind in df.Chapter.Children.OrderBy(u => u.GetOrder()))
            {
                var treeViewChapter = new IconTreeItem();
                treeViewChapter.Tag = ind;
                BuildItemUI(treeViewChapter, ind);
                treeViewChapter.IsExpanded = GetExpands(ind);
                treeView.Items.Add(treeViewChapter);
                if (allSelecteds.Contains(ind))
                {
                    ChangeSelectedState(treeViewChapter);
                }
                DisplayList(treeViewChapter, ind);
            }
        }
        /// <summary>
        /// Builds the header of one tree item: a gray bordered DockPanel with a check icon on the
        /// left, then buttons docked right and a preview image, depending on the item's type. Each
        /// button carries the model object in Tag, and its click handler reads it back from there.
        /// </summary>
        private void BuildItemUI(TreeViewItem parentItem, object item)
        {
            DockPanel dp = new DockPanel() { LastChildFill = true };
            Border bordh = new Border();
            bordh.BorderThickness = new Thickness(1);
            bordh.BorderBrush = Brushes.Gray;
            bordh.Child = dp;
            bordh.Padding = new Thickness(1);
            bordh.MinWidth = 300;
            bordh.CornerRadius = new CornerRadius(2);

            parentItem.Header = bordh;
            if (parentItem is IconTreeItem iconItem)
            {
                Image img = new Image();
                var uri = new Uri(StringDecoder.GetString(994814879), UriKind.Relative);
                img.Source = new BitmapImage(uri);
                img.Height = 22;
                img.Width = 22;
                // The icon is created visible or hidden according to allSelecteds. It is stored in
                // IconTreeItem.Icon so that Deselect and ChangeSelectedState can toggle it later.
                if (allSelecteds.Contains(item))
                {
                    img.Visibility = Visibility.Visible;
                }
                else
                {
                    img.Visibility = Visibility.Hidden;
                }
                DockPanel.SetDock(img, Dock.Left);
                dp.Children.Add(img);
                iconItem.Icon = img;
            }
            // Nodes other than the list entry root get delete, down and up buttons. Right-docked
            // children stack inward from the right edge in the order they are added, so delete
            // sits at the far right with down and up to its left.
            if (item is BaseNode && !(item is ListEntry))
            {
                Button DeleteButton = new Button();
                var uri = new Uri(StringDecoder.GetString(994814896), UriKind.Relative);
                Image img = new Image();
                img.Source = new BitmapImage(uri);
                DeleteButton.Content = img;
                DeleteButton.BorderBrush = Brushes.Transparent;
                DeleteButton.Background = Brushes.Transparent;
                DeleteButton.Height = 22;
                DeleteButton.Width = 22;
                DeleteButton.IsTabStop = false;
                DeleteButton.Tag = item;
                DeleteButton.Click += new RoutedEventHandler(Btn_Click_Delete);
                DockPanel.SetDock(DeleteButton, Dock.Right);
                dp.Children.Add(DeleteButton);
            }
            if (item is BaseNode && !(item is ListEntry))
            {
                Button DownButton = new Button();
                var uri = new Uri(StringDecoder.GetString(994814575), UriKind.Relative);
                Image img = new Image();
                img.Source = new BitmapImage(uri);
                DownButton.Content = img;
                DownButton.BorderBrush = Brushes.Transparent;
                DownButton.Background = Brushes.Transparent;
                DownButton.Height = 22;
                DownButton.Width = 22;
                DownButton.IsTabStop = false;
                DownButton.Tag = item;
                DownButton.Click += new RoutedEventHandler(Btn_Click_Down);
                DockPanel.SetDock(DownButton, Dock.Right);
                dp.Children.Add(DownButton);
            }
            if (item is BaseNode && !(item is ListEntry))
            {
                Button UpButton = new Button();
                var uri = new Uri(StringDecoder.GetString(994814473), UriKind.Relative);
                Image img = new Image();
                img.Source = new BitmapImage(uri);
                UpButton.Content = img;
                UpButton.BorderBrush = Brushes.Transparent;
                UpButton.Background = Brushes.Transparent;
                UpButton.Height = 22;
                UpButton.Width = 22;
                UpButton.IsTabStop = false;
                UpButton.Tag = item;
                UpButton.Click += new RoutedEventHandler(Btn_Click_Up);
                DockPanel.SetDock(UpButton, Dock.Right);
                dp.Children.Add(UpButton);
            }
            // Container nodes also get an add button, which lands to the left of any move buttons.
            if (item is ContainerNode)
            {
                Button AddNewButton = new Button();
                var uri = new Uri(StringDecoder.GetString(994814505), UriKind.Relative);
                Image img = new Image();
                img.Source = new BitmapImage(uri);
                AddNewButton.Content = img;
                AddNewButton.BorderBrush = Brushes.Transparent;
                AddNewButton.Background = Brushes.Transparent;
                AddNewButton.Height = 22;
                AddNewButton.Width = 22;
                AddNewButton.IsTabStop = false;
                AddNewButton.Tag = item;
                AddNewButton.Click += new RoutedEventHandler(Btn_Click_AddNew_Chapter);
                DockPanel.SetDock(AddNewButton, Dock.Right);
                dp.Children.Add(AddNewButton);
            }
            // For render option items, a preview bitmap of the item is drawn against the entry
            // chosen in the list box. If no entry is selected, the image stays empty. It is added
            // last, so with LastChildFill it takes the remaining width.
            if (item is RenderOptions options)
            {
                Image img5 = new Image();
                if (listBox1.SelectedItem is ListEntry selectedEntry)
                {
                    img5.Source = DocumentHelpers.RenderBitmapImage(selectedEntry, options, item.ToString(), 2, 600, 32);
                }
                img5.Margin = new Thickness(0, 0, 10, 0);
                dp.Children.Add(img5);
            }
        }

        /// <summary>
        /// Calls PromoteItem on the binder of the node held in the button's Tag, then rebuilds the
        /// tree.
        /// </summary>
        private void Btn_Click_Down(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                if (fe.Tag is BaseNode chapter)
                {

                    chapter.GetBinder().PromoteItem(chapter);
                    Source_onChange(null, null);
                }

            }

        }
        /// <summary>
        /// Calls DemoteItem on the binder of the node held in the button's Tag, then rebuilds the
        /// tree.
        /// </summary>
        private void Btn_Click_Up(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                if (fe.Tag is BaseNode chapter)
                {

                    chapter.GetBinder().DemoteItem(chapter);
                    Source_onChange(null, null);
                }

            }

        }
        /// <summary>
        /// Calls ReindexItem on the node's binder, then resets the selection to the list entry
        /// alone, rebinds the property panel to it and rebuilds. Source_onChange then runs as well,
        /// which rebuilds again or moves to another entry.
        /// </summary>
        private void Btn_Click_Delete(object sender, RoutedEventArgs e)
        {

            if (sender is FrameworkElement fe)
            {
                if (fe.Tag is BaseNode chapter)
                {
                    chapter.GetBinder().ReindexItem(chapter);
                    allSelecteds = new System.Collections.Generic.HashSet<object>();
                    if (listBox1.SelectedItem is ListEntry daftarcheh)
                    {
                        allSelecteds.Add(listBox1.SelectedItem);
                        prop3.DataContext = daftarcheh;

                        DisplayList(daftarcheh);
                    }
                    Source_onChange(null, null);
                }
            }

        }

        /// <summary>
        /// Appends a child to the container in the button's Tag. The new child is anchored on the
        /// container's current last child (null when it has none), with null as the second
        /// argument.
        /// </summary>
        private void Btn_Click_AddNew_Chapter(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                if (fe.Tag is ContainerNode parentChapter)
                {
                    parentChapter.Chapter.AddItemAfter(parentChapter.Chapter.Children.LastOrDefault(), null);
                    Source_onChange(null, null);
                }
            }
        }

        /// <summary>
        /// Recursive overload. It adds one tree item for each GetChildren result under ParentItem,
        /// restores that item's expansion and selection icon, then descends into it. A null node
        /// ends the branch.
        /// </summary>
        void DisplayList(TreeViewItem ParentItem, IBatchWriter fasl0)
        {
            if (fasl0 == null) return;
            foreach (IBatchWriter item in fasl0.GetChildren())
            {
                var treeView = new IconTreeItem();
                treeView.Tag = item;
                BuildItemUI(treeView, item);
                treeView.IsExpanded = GetExpands(item);
                if (allSelecteds.Contains(item))
                {
                    ChangeSelectedState(treeView);
                }
                ParentItem.Items.Add(treeView);
                DisplayList(treeView, item);

            }
        }


        /// <summary>
        /// Creates an empty list entry in the materials folder under a unique name built from a
        /// decoded base string, then selects it. NotifyChanged then signals the building's context.
        /// </summary>
        private void btn_New_Daftarcheh_Click(object sender, RoutedEventArgs e)
        {
            ListEntry ti = new ListEntry(building.materialsFolder, building, BuildingModel.GetUniqueName(building.materialsFolder, StringDecoder.GetString(994814679), 1, false, true, string.Empty), Array.Empty<ICalcerHost>());
            listBox1.SelectedItem = ti;
            building.GetContext().NotifyChanged();
        }

        /// <summary>
        /// Creates a list entry with a preset outline. Each step appends after the current last
        /// child, so the outline keeps this order: a PageBreakBlock with an item-count literal, a
        /// ChapterCalcer, a second PageBreakBlock, a visible table of contents, then four
        /// ContainerNodes that each get an item-count literal and one child.
        /// </summary>
        private void btn_New_Daftarcheh_Click2(object sender, RoutedEventArgs e)
        {
            ListEntry daftarcheh = new ListEntry(building.materialsFolder, building, BuildingModel.GetUniqueName(building.materialsFolder, StringDecoder.GetString(994814679), 1, false, true, string.Empty), Array.Empty<ICalcerHost>());
            ((PageBreakBlock)daftarcheh.Chapter.AddItemAfter(daftarcheh.Chapter.Children.LastOrDefault(), PageBreakBlock.Create)).SetCalcerLiteral(CalcerKeys2.ItemCountKey, record: false, StringDecoder.GetString(994814688));
            _ = (ChapterCalcer)daftarcheh.Chapter.AddItemAfter(daftarcheh.Chapter.Children.LastOrDefault(), ChapterCalcer.CreateInstance);
            ((PageBreakBlock)daftarcheh.Chapter.AddItemAfter(daftarcheh.Chapter.Children.LastOrDefault(), PageBreakBlock.Create)).SetCalcerLiteral(CalcerKeys2.ItemCountKey, record: false, StringDecoder.GetString(994814615));
            ((TableOfContents)daftarcheh.Chapter.AddItemAfter(daftarcheh.Chapter.Children.LastOrDefault(), TableOfContents.CreateInstance)).SetCalcerLiteral(RenderOptions.VisibleKey, record: false, true);
            // The first container holds a PageDrawingsOptions with title, header, footer and
            // summary shown and notes hidden.
            ContainerNode chapter = (ContainerNode)daftarcheh.Chapter.AddItemAfter(daftarcheh.Chapter.Children.LastOrDefault(), ContainerNode.CreateInstance);
            chapter.SetCalcerLiteral(CalcerKeys2.ItemCountKey, record: false, StringDecoder.GetString(994815304));
            PageDrawingsOptions floorLoads = (PageDrawingsOptions)chapter.Chapter.AddItemAfter(chapter.Chapter.Children.LastOrDefault(), PageDrawingsOptions.CreateInstance);
            floorLoads.SetCalcerLiteral(PageDrawingsOptions.ShowTitleLiteral, record: false, true);
            floorLoads.SetCalcerLiteral(PageDrawingsOptions.ShowHeaderLiteral, record: false, true);
            floorLoads.SetCalcerLiteral(PageDrawingsOptions.ShowFooterLiteral, record: false, true);
            floorLoads.SetCalcerLiteral(PageDrawingsOptions.ShowSummaryLiteral, record: false, true);
            floorLoads.SetCalcerLiteral(PageDrawingsOptions.ShowNotesLiteral, record: false, false);
            // The second container holds a BuildingSummarySection. The third and fourth hold a
            // SummaryTableSection and a StoryDriftTable, both with ExpandedKey set to false.
            ContainerNode chapter2 = (ContainerNode)daftarcheh.Chapter.AddItemAfter(daftarcheh.Chapter.Children.LastOrDefault(), ContainerNode.CreateInstance);
            chapter2.SetCalcerLiteral(CalcerKeys2.ItemCountKey, record: false, StringDecoder.GetString(994815313));
            _ = (BuildingSummarySection)chapter2.Chapter.AddItemAfter(chapter2.Chapter.Children.LastOrDefault(), BuildingSummarySection.NewInstance);
            ContainerNode chapter3 = (ContainerNode)daftarcheh.Chapter.AddItemAfter(daftarcheh.Chapter.Children.LastOrDefault(), ContainerNode.CreateInstance);
            chapter3.SetCalcerLiteral(CalcerKeys2.ItemCountKey, record: false, StringDecoder.GetString(994815350));
            ((SummaryTableSection)chapter3.Chapter.AddItemAfter(chapter3.Chapter.Children.LastOrDefault(), SummaryTableSection.CreateDefault)).SetCalcerLiteral(RenderOptions.ExpandedKey, record: false, false);
            ContainerNode chapter4 = (ContainerNode)daftarcheh.Chapter.AddItemAfter(daftarcheh.Chapter.Children.LastOrDefault(), ContainerNode.CreateInstance);
            chapter4.SetCalcerLiteral(CalcerKeys2.ItemCountKey, record: false, StringDecoder.GetString(994815253));
            ((StoryDriftTable)chapter4.Chapter.AddItemAfter(chapter4.Chapter.Children.LastOrDefault(), StoryDriftTable.CreateInstance)).SetCalcerLiteral(RenderOptions.ExpandedKey, record: false, false);
            // Selecting the new entry builds its tree through the list box selection handler.
            listBox1.SelectedItem = daftarcheh;
            building.GetContext().NotifyChanged();
        }

        /// <summary>
        /// Handles clicks in the tree. Without Ctrl or Shift, the set is cleared and every icon
        /// hidden first; then the clicked item's tag is added. With Shift, the set grows to a
        /// contiguous range. Finally the property panel shows the single selected object, a merged
        /// view of several, or nothing.
        /// </summary>
        private void listView1_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (listView1.SelectedItem == null) return;

            TreeViewItem tie = listView1.SelectedItem as TreeViewItem;
            tie.Focus();
            bool ctrl = CtrlPressed;
            bool shift = ShiftPressed;
            if (!ctrl && !shift)
            {
                allSelecteds.Clear();
                foreach (var it in AllItems(listView1))
                {
                    Deselect(it);
                }
            }
            if (tie.Tag != null)
            {
                allSelecteds.Add(tie.Tag);
            }
            ChangeSelectedState(tie);
            if (shift)
            {
                var aaa = 0;
                // Range selection numbers all items in depth-first order and fills everything from
                // the first to the last index whose tag is selected. For example, with flat order
                // A0 B1 C2 D3 E4 and B and D selected, min is 1 and max is 3, so C is added and B,
                // C and D show their icons. Shift does not clear the set, so the range runs from
                // the earliest to the latest selected item anywhere in the tree.
                var allItemsSelect = AllItems(listView1).Select(b => (b, aaa++)).ToArray();
                var min = allItemsSelect.Where(x => allSelecteds.Contains(x.b.Tag)).First().Item2;
                var max = allItemsSelect.Where(x => allSelecteds.Contains(x.b.Tag)).Last().Item2;
                foreach (var item in allItemsSelect)
                {
                    if (item.Item2 >= min && item.Item2 <= max)
                    {
                        if (item.b.Tag != null)
                        {
                            allSelecteds.Add(item.b.Tag);
                        }
                        ChangeSelectedState(item.b);
                    }
                }
            }
            // A single selected object is shown only if it is an IBatchWriter. A single object of
            // another type leaves the panel as it was.
            if (allSelecteds.Count == 1)
            {
                if (allSelecteds.First() is IBatchWriter m3)
                {
                    if (prop3.DataContext != m3)
                    {
                        prop3.DataContext = m3;
                    }
                    return;
                }
            }
            else
            {
                if (allSelecteds.Count > 1)
                {
                    // Only objects that are both IBatchWriter and IPropertyEntryList join the
                    // merged view; other selected objects are left out of it.
                    List<Dialogs.IPropertyEntryList> laf2 = new List<Dialogs.IPropertyEntryList>(allSelecteds.Where(b => b is IBatchWriter && b is Dialogs.IPropertyEntryList).Cast<Dialogs.IPropertyEntryList>().ToArray());
                    multiSelectionProperties = new PropertyItemCollection(laf2.ToArray());
                    prop3.DataContext = multiSelectionProperties;
                    return;
                }
                // Reached only when the selection set is empty.
                prop3.DataContext = null;
            }
        }

        /// <summary>
        /// Flattens the tree depth-first, each parent before its children. This order defines the
        /// indexes used by Shift range selection.
        /// </summary>
        IEnumerable<TreeViewItem> AllItems(ExtendedTreeView listView1)
        {
            var ans = new List<TreeViewItem>();
            foreach (TreeViewItem item in listView1.Items)
            {
                AddChilds(ans, item);
            }
            return ans;
        }

        void AddChilds(List<TreeViewItem> ans, TreeViewItem item)
        {
            ans.Add(item);
            if (item.Items != null)
            {
                foreach (TreeViewItem item2 in item.Items)
                {
                    AddChilds(ans, item2);
                }
            }
        }
        /// <summary>
        /// Event responder when the input source changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void Source_onChange(object sender, EventArgs e)
        {
            // If the selected entry reports IsVerified, the tree is emptied and the folder's first
            // entry is selected instead, or everything is cleared when the folder has no entries.
            // Otherwise the selected entry's tree is rebuilt. Each edit handler here ends by
            // calling this with null arguments.
            if (listBox1.SelectedItem is ListEntry selected)
            {
                if (selected.IsVerified())
                {
                    DisplayList(null);
                    if (((IEnumerable<ListEntry>)building.materialsFolder).FirstOrDefault() is ListEntry selected2)
                    {
                        listBox1.SelectedItem = selected2;
                    }
                    else
                    {
                        listBox1.SelectedItem = null;
                        prop3.DataContext = null;
                        allSelecteds.Clear();
                        listView1.ItemsSource = null;
                    }

                }
                else
                {
                    DisplayList(selected);
                }
            }
            else
            {
                listView1.ItemsSource = null;
            }
        }

        /// <summary>
        /// All the add handlers below follow one rule. They act only when exactly one object is
        /// selected and it is a ContainerNode; they then append the new item after the container's
        /// last child and rebuild. With zero or several objects selected, or a non-container
        /// selected, the click does nothing.
        /// </summary>
        private void btn_Add_Chapter_Click(object sender, RoutedEventArgs e)
        {
            if (allSelecteds.Count == 1)
            {
                if (allSelecteds.First() is ContainerNode selected)
                {
                    selected.Chapter.AddItemAfter(selected.Chapter.Children.LastOrDefault(), ContainerNode.CreateInstance);
                    Source_onChange(null, null);
                }
            }
        }

        private void btn_Add_TOC_Click(object sender, RoutedEventArgs e)
        {
            if (allSelecteds.Count == 1)
            {
                if (allSelecteds.First() is ContainerNode selected)
                {
                    selected.Chapter.AddItemAfter(selected.Chapter.Children.LastOrDefault(), TableOfContents.CreateInstance);
                    Source_onChange(null, null);
                }
            }
        }

        private void btn_Add_Image3D_Click(object sender, RoutedEventArgs e)
        {
            if (allSelecteds.Count == 1)
            {
                if (allSelecteds.First() is ContainerNode selected)
                {
                    selected.Chapter.AddItemAfter(selected.Chapter.Children.LastOrDefault(), ChapterCalcer.CreateInstance);
                    Source_onChange(null, null);
                }
            }
        }

        private void btn_Add_Info_Click(object sender, RoutedEventArgs e)
        {
            if (allSelecteds.Count == 1)
            {
                if (allSelecteds.First() is ContainerNode selected)
                {
                    selected.Chapter.AddItemAfter(selected.Chapter.Children.LastOrDefault(), SummaryTable.NewField);
                    Source_onChange(null, null);
                }
            }
        }

        private void btn_Add_Text_Click(object sender, RoutedEventArgs e)
        {
            if (allSelecteds.Count == 1)
            {
                if (allSelecteds.First() is ContainerNode selected)
                {
                    selected.Chapter.AddItemAfter(selected.Chapter.Children.LastOrDefault(), PageBreakBlock.Create);
                    Source_onChange(null, null);
                }
            }
        }

        /// <summary>
        /// Appends a ParagraphField through the same single-container rule.
        /// </summary>
        private void btn_Add_Break_Click(object sender, RoutedEventArgs e)
        {
            if (allSelecteds.Count == 1)
            {
                if (allSelecteds.First() is ContainerNode selected)
                {
                    selected.Chapter.AddItemAfter(selected.Chapter.Children.LastOrDefault(), ParagraphField.CreateParagraphField);
                    Source_onChange(null, null);
                }
            }
        }

        private void btn_Add_LoadFloor_Click(object sender, RoutedEventArgs e)
        {
            if (allSelecteds.Count == 1)
            {
                if (allSelecteds.First() is ContainerNode selected)
                {
                    selected.Chapter.AddItemAfter(selected.Chapter.Children.LastOrDefault(), PageDrawingsOptions.CreateInstance);
                    Source_onChange(null, null);
                }
            }
        }

        private void btn_Add_LoadDefinitions_Click(object sender, RoutedEventArgs e)
        {
            if (allSelecteds.Count == 1)
            {
                if (allSelecteds.First() is ContainerNode selected)
                {
                    selected.Chapter.AddItemAfter(selected.Chapter.Children.LastOrDefault(), BuildingSummarySection.NewInstance);
                    Source_onChange(null, null);
                }
            }
        }

        private void btn_Add_LoadCombo_Click(object sender, RoutedEventArgs e)
        {
            if (allSelecteds.Count == 1)
            {
                if (allSelecteds.First() is ContainerNode selected)
                {
                    selected.Chapter.AddItemAfter(selected.Chapter.Children.LastOrDefault(), SummaryTableSection.CreateDefault);
                    Source_onChange(null, null);
                }
            }
        }

        private void btn_Add_Drift_Click(object sender, RoutedEventArgs e)
        {
            if (allSelecteds.Count == 1)
            {
                if (allSelecteds.First() is ContainerNode selected)
                {
                    selected.Chapter.AddItemAfter(selected.Chapter.Children.LastOrDefault(), StoryDriftTable.CreateInstance);
                    Source_onChange(null, null);
                }
            }
        }


        internal void DialogShow(IModalDialog daDialog, Window owner, string undoTitle)
        {
        }

        /// <summary>
        /// Asks for one existing file, appends an ImageLoader, and stores the chosen path under
        /// FilePathKey. Cancelling the dialog adds nothing.
        /// </summary>
        private void btn_Add_File_Image_Click(object sender, RoutedEventArgs e)
        {
            if (allSelecteds.Count == 1)
            {
                if (allSelecteds.First() is ContainerNode selected)
                {
                    OpenFileDialog sfd = new OpenFileDialog();
                    sfd.Filter = StringDecoder.GetString(994815448);
                    sfd.Multiselect = false;
                    sfd.AddExtension = true;
                    sfd.CheckFileExists = true;
                    sfd.CheckPathExists = true;
                    if ((bool)sfd.ShowDialog())
                    {
                        ((ImageLoader)selected.Chapter.AddItemAfter(selected.Chapter.Children.LastOrDefault(), ImageLoader.CreateInstance)).SetCalcerLiteral(FileBlock.FilePathKey, record: false, sfd.FileName);
                        Source_onChange(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Same as the image handler, but with its own filter and an ExcelLoader.
        /// </summary>
        private void btn_Add_File_Excel_Click(object sender, RoutedEventArgs e)
        {
            if (allSelecteds.Count == 1)
            {
                if (allSelecteds.First() is ContainerNode selected)
                {
                    OpenFileDialog sfd = new OpenFileDialog();
                    sfd.Filter = StringDecoder.GetString(994815367);
                    sfd.Multiselect = false;
                    sfd.AddExtension = true;
                    sfd.CheckFileExists = true;
                    sfd.CheckPathExists = true;
                    if ((bool)sfd.ShowDialog())
                    {
                        ((ExcelLoader)selected.Chapter.AddItemAfter(selected.Chapter.Children.LastOrDefault(), ExcelLoader.CreateInstance)).SetCalcerLiteral(FileBlock.FilePathKey, record: false, sfd.FileName);
                        Source_onChange(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one of two decoded strings to the registry value read in the constructor. The
        /// checked string is the one the constructor tests for, so the choice is restored the next
        /// time the window opens. Registry.SetValue creates the key if it does not exist.
        /// </summary>
        void btnClick_AutoOpen(object sender, RoutedEventArgs e)
        {
            string val = (bool)btn_AutoOpen.IsChecked ? StringDecoder.GetString(994826559) : StringDecoder.GetString(994815396);
            Microsoft.Win32.Registry.SetValue(global::App.Views.UIChanger.GetFourthLabel(), StringDecoder.GetString(994814915), val, RegistryValueKind.String);
        }
    }
}
