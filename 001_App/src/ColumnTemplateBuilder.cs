/*
 * Builds WPF editors for property items, picking one control per item by testing the item's
 * interfaces and its value type in a fixed order. CreateEditor sends writable table items whose
 * values are not colors to a PropertyItemEditor and passes every other item to
 * CreateDefaultEditor. Each returned control is bound straight to the item's value object through
 * CreateValueBinding. The two out factories, when set, describe a grid column's display cell and
 * edit cell, bound by paths relative to the row. CreateTextCell and CreateNullableComboBox hold
 * the pieces several branches share, and no state is kept between calls.
 */
using App.Views;
using DaDB.UI;
using DaDB.UI.PropertyItemValue;
using Dialogs;
using Fluent;
using GongSolutions.Wpf.DragDrop;
using GongSolutions.Wpf.DragDrop.Utilities;
using Microsoft.Win32;
using OxyPlot.Axes;
using OxyPlot.Wpf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using Label = System.Windows.Controls.Label;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using TextBox = System.Windows.Controls.TextBox;
using Slider = System.Windows.Controls.Slider;
using ToggleButton = System.Windows.Controls.Primitives.ToggleButton;

/// <summary>
/// Holds no fields, so every method works only on its arguments and builds new controls and
/// bindings each time.
/// </summary>
internal static class ColumnTemplateBuilder
{
    /// <summary>
    /// Returns the control to show for item and, through cellFactory and editFactory, templates for
    /// a grid column; either factory can come back null when no column template applies. inRibbon
    /// selects ribbon-styled controls where the default path has them, and titleWidthBinding is
    /// used only by the gallery editors.
    /// </summary>
    internal static UIElement CreateEditor(IPropertyItem item, bool inRibbon, Binding titleWidthBinding, out FrameworkElementFactory cellFactory, out FrameworkElementFactory editFactory)
    {
        // Out parameters must be assigned on every path; starting from null lets the fallback call
        // below overwrite both.
        cellFactory = null;
        editFactory = null;
        IPropertyValueItem tableItem = item as IPropertyValueItem;
        // Read-only table items and values whose type is assignable to Color? skip this branch, so
        // a writable color still reaches the color picker in CreateDefaultEditor.
        if (tableItem != null && !tableItem.IsReadOnly && !typeof(Color?).IsAssignableFrom(tableItem.GetValueType()))
        {
            PropertyItemEditor editor = new PropertyItemEditor(inRibbon);
            editor.PropertyItemFromTable = tableItem;
            editor.IsEnabled = !tableItem.IsReadOnly;
            // The grid's display template is the one the editor itself exposes, so a grid cell and
            // the standalone editor render alike.
            cellFactory = editor.editorFactory;
            editFactory = new FrameworkElementFactory(typeof(PropertyItemEditor));
            // The edit template binds through the caption used as a path relative to the row it
            // sits in, so GetCaption must name a property reachable from the row objects.
            editFactory.SetBinding(PropertyItemEditor.PropertyItemFromTableProperty, new Binding(tableItem.GetCaption()));
            return editor;
        }
        // Everything not handled above, including read-only table items, takes the general
        // type-driven path.
        return CreateDefaultEditor(item, inRibbon, titleWidthBinding, out cellFactory, out editFactory);
    }

    /// <summary>
    /// Tests run top to bottom and the first match returns, so a type that passes several tests
    /// gets the earliest branch, and reordering the tests changes which editor such items receive.
    /// Command items and action providers come first because they need no value; after them the
    /// item must be an IPropertyItemValue or the result is null. Grid factories are set only when
    /// the value is also an AlignmentProperty, with display cells bound through GetLabel and edit
    /// cells through GetDescription2. Any exception is swallowed and yields null with both
    /// factories null.
    /// </summary>
    internal static UIElement CreateDefaultEditor(IPropertyItem item, bool inRibbon, Binding titleWidthBinding, out FrameworkElementFactory cellFactory, out FrameworkElementFactory editFactory)
    {
        cellFactory = null;
        editFactory = null;
        try
        {
            ICommandItem commandItem = item as ICommandItem;
            if (commandItem != null)
            {
                // In a ribbon the command becomes a Fluent button carrying header and icons;
                // elsewhere it is a plain WPF button whose content is the header.
                if (inRibbon)
                {
                    Fluent.Button ribbonButton = new Fluent.Button();
                    ribbonButton.Command = commandItem.GetCommand();
                    ribbonButton.CommandParameter = commandItem.GetParameter();
                    ribbonButton.Header = commandItem.GetHeader();
                    // Unless the tag and string.Empty compare equal as objects, the icon path is
                    // the tag placed between two decoded strings, and the same path feeds both the
                    // small and the large icon.
                    if (commandItem.GetTag() != (object)string.Empty)
                    {
                        ribbonButton.Icon = StringDecoder.GetString(994813910) + commandItem.GetTag()?.ToString() + StringDecoder.GetString(994813945);
                        ribbonButton.LargeIcon = StringDecoder.GetString(994813910) + commandItem.GetTag()?.ToString() + StringDecoder.GetString(994813945);
                    }
                    return ribbonButton;
                }
                Button commandButton = new Button();
                commandButton.Command = commandItem.GetCommand();
                commandButton.CommandParameter = commandItem.GetParameter();
                commandButton.Content = commandItem.GetHeader();
                return commandButton;
            }

            IActionProvider actionProvider = item as IActionProvider;
            if (actionProvider != null)
            {
                Button actionButton = new Button();
                // ToAction is called on every click, so the action run is whatever the provider
                // returns at that moment rather than one captured when the button is built.
                actionButton.Click += (sender, args) => actionProvider.ToAction().Invoke();
                actionButton.Content = actionProvider.GetHeader();
                // Column templates for an action provider come only when the item is also an
                // AlignmentProperty; the cell binds its action through GetLabel and the edit cell
                // through GetDescription2, both captioned by GetTitle.
                AlignmentProperty actionColumn = item as AlignmentProperty;
                if (actionColumn != null)
                {
                    cellFactory = new FrameworkElementFactory(typeof(ActionInvokeButton));
                    cellFactory.SetBinding(ActionInvokeButton.ActionProperty, new Binding(actionColumn.GetLabel()));
                    cellFactory.SetValue(UIElement.IsEnabledProperty, !actionColumn.IsReadOnly);
                    cellFactory.SetValue(ContentControl.ContentProperty, actionColumn.GetTitle());
                    editFactory = new FrameworkElementFactory(typeof(ActionInvokeButton));
                    editFactory.SetBinding(ActionInvokeButton.ActionProperty, new Binding(actionColumn.GetDescription2()));
                    editFactory.SetValue(UIElement.IsEnabledProperty, !actionColumn.IsReadOnly);
                    editFactory.SetValue(ContentControl.ContentProperty, actionColumn.GetTitle());
                }
                return actionButton;
            }

            // Every later branch reads value, so an item that is not an IPropertyItemValue stops
            // here with no editor and both factories null.
            IPropertyItemValue value = item as IPropertyItemValue;
            if (value == null)
            {
                return null;
            }
            // valueType drives most of the tests below; a few branches test the item itself
            // instead.
            Type valueType = value.GetValueType();
            // column is null when the value is not an AlignmentProperty, and each later branch
            // uses that to skip building grid templates.
            AlignmentProperty column = value as AlignmentProperty;

            // IsAssignableFrom matches the named type and anything derived from or implementing
            // it. These five branches bind two-way so edits in the control write back into the
            // value's source, and none of them builds grid templates.
            if (typeof(DynamicResult19).IsAssignableFrom(valueType))
            {
                Binding binding = CreateValueBinding(value);
                binding.Mode = BindingMode.TwoWay;
                ToggleSelectorControl selector = new ToggleSelectorControl();
                selector.SetBinding(ToggleSelectorControl.SelectedItemProperty, binding);
                selector.IsEnabled = !value.IsReadOnly;
                return selector;
            }
            if (typeof(ToggleState).IsAssignableFrom(valueType))
            {
                Binding binding = CreateValueBinding(value);
                binding.Mode = BindingMode.TwoWay;
                ArrayEditor arrayEditor = new ArrayEditor();
                arrayEditor.SetBinding(ArrayEditor.SelectedItemProperty, binding);
                arrayEditor.IsEnabled = !value.IsReadOnly;
                return arrayEditor;
            }
            if (typeof(StateHolder2).IsAssignableFrom(valueType))
            {
                Binding binding = CreateValueBinding(value);
                binding.Mode = BindingMode.TwoWay;
                StateHolderEditor stateEditor = new StateHolderEditor();
                stateEditor.SetBinding(StateHolderEditor.ValueProperty, binding);
                stateEditor.IsEnabled = !value.IsReadOnly;
                return stateEditor;
            }
            if (typeof(RangeState).IsAssignableFrom(valueType))
            {
                Binding binding = CreateValueBinding(value);
                binding.Mode = BindingMode.TwoWay;
                RangeStateEditor rangeEditor = new RangeStateEditor();
                rangeEditor.SetBinding(RangeStateEditor.ValueProperty, binding);
                rangeEditor.IsEnabled = !value.IsReadOnly;
                return rangeEditor;
            }
            if (typeof(LayoutInfo).IsAssignableFrom(valueType))
            {
                Binding binding = CreateValueBinding(value);
                binding.Mode = BindingMode.TwoWay;
                LayoutInfoEditor layoutEditor = new LayoutInfoEditor();
                layoutEditor.SetBinding(LayoutInfoEditor.SelectedItemProperty, binding);
                layoutEditor.IsEnabled = !value.IsReadOnly;
                return layoutEditor;
            }

            // A leaf node, one without children, edits as a single-choice combo over the node's
            // own items; nodes with children fall through to the multi-select branch further down.
            IItemNode singleNode = item as IItemNode;
            if (singleNode != null && !singleNode.HasChildren())
            {
                return CreateNullableComboBox(singleNode, singleNode.GetItemsSource(), value, out cellFactory, out editFactory);
            }

            // These three tests look at the item's own type, not its value type, and show a
            // gallery whose data context is the bound value; titleWidthBinding keeps the gallery's
            // title width in step with the caller's.
            if (item is MergedCollection<GridRow> || item is SortedObservableList<CandlePair> || item is SortedObservableList<BarPair>)
            {
                ButtonGalleryView gallery = new ButtonGalleryView();
                gallery.SetBinding(FrameworkElement.DataContextProperty, CreateValueBinding(value));
                gallery.SetBinding(ButtonGalleryView.DaTitleWidthProperty, titleWidthBinding);
                return gallery;
            }

            // A wrapper gets a combo only when its inner item is a leaf IItemNode; then the inner
            // item's own items and value binding are used instead of the wrapper's. Any other
            // wrapper falls through to the later tests.
            WrappedPropertyItem wrapped = item as WrappedPropertyItem;
            if (wrapped != null)
            {
                IItemNode innerNode = wrapped.Inner as IItemNode;
                if (innerNode != null && !innerNode.HasChildren())
                {
                    IPropertyItemValue innerValue = wrapped.Inner;
                    if (innerValue != null)
                    {
                        return CreateNullableComboBox(innerNode, innerNode.GetItemsSource(), innerValue, out cellFactory, out editFactory);
                    }
                }
            }

            IItemNode multiNode = item as IItemNode;
            // Any IItemNode that was neither a leaf nor a gallery type ends here, so nodes never
            // reach the IItemSource tests below.
            if (multiNode != null && multiNode.HasChildren())
            {
                // An empty path with Source set makes the binding yield the source object itself,
                // here the node's item collection.
                Binding itemsBinding = new Binding(string.Empty) { Source = multiNode.GetItemsSource(), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                Binding selectedBinding = CreateValueBinding(value);
                selectedBinding.Mode = BindingMode.TwoWay;
                selectedBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                MultiSelectComboBox multiSelect = new MultiSelectComboBox();
                multiSelect.SetBinding(MultiSelectComboBox.ItemsSourceProperty, itemsBinding);
                multiSelect.SetBinding(MultiSelectComboBox.SelectedItemsProperty, selectedBinding);
                // Selection writes back on every change because the trigger is PropertyChanged
                // rather than the target's default.
                multiSelect.IsEnabled = !value.IsReadOnly;
                if (column != null)
                {
                    cellFactory = new FrameworkElementFactory(typeof(DirectionalTextBlock));
                    cellFactory.SetBinding(TextBlock.TextProperty, new Binding(multiNode.GetName()));
                    cellFactory.SetValue(UIElement.IsEnabledProperty, !value.IsReadOnly);
                    // The edit template uses the Xceed CheckComboBox, writing the checked items to
                    // the row through SelectedItemsOverride on each change, while the display cell
                    // shows the text found at the node's name path.
                    editFactory = new FrameworkElementFactory(typeof(Xceed.Wpf.Toolkit.CheckComboBox));
                    // The same itemsBinding instance serves both the standalone control and the
                    // template; WPF seals a binding once it is in use, so it cannot be changed
                    // after this point.
                    editFactory.SetBinding(ItemsControl.ItemsSourceProperty, itemsBinding);
                    editFactory.SetBinding(Xceed.Wpf.Toolkit.Primitives.Selector.SelectedItemsOverrideProperty, new Binding(column.GetDescription2()) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                    editFactory.SetValue(UIElement.IsEnabledProperty, !value.IsReadOnly);
                    editFactory.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Stretch);
                }
                return multiSelect;
            }

            IItemSource multiSource = item as IItemSource;
            // Sources with child items get a multi-select with no grid templates; sources without
            // them take the single-choice combo just below.
            if (multiSource != null && multiSource.HasChildItems())
            {
                // Items flow one way only, from the source's enumerable into the control.
                Binding itemsBinding = new Binding(string.Empty) { Source = multiSource.GetItemsEnumerable(), Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                Binding selectedBinding = CreateValueBinding(value);
                selectedBinding.Mode = BindingMode.TwoWay;
                selectedBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                MultiSelectComboBox multiSelect = new MultiSelectComboBox();
                multiSelect.SetBinding(MultiSelectComboBox.ItemsSourceProperty, itemsBinding);
                multiSelect.SetBinding(MultiSelectComboBox.SelectedItemsProperty, selectedBinding);
                multiSelect.IsEnabled = !value.IsReadOnly;
                return multiSelect;
            }

            IItemSource singleSource = item as IItemSource;
            if (singleSource != null && !singleSource.HasChildItems())
            {
                return CreateNullableComboBox(singleSource, singleSource.GetItemsEnumerable(), value, out cellFactory, out editFactory);
            }

            IGroupItem groupItem = item as IGroupItem;
            if (groupItem != null)
            {
                // A group item with no groups gets no editor at all, and both factories stay null.
                if (!groupItem.HasGroups())
                {
                    return null;
                }
                Binding groupsBinding = new Binding(string.Empty) { Source = groupItem.GetGroups(), Mode = BindingMode.OneWay };
                Binding selectedBinding = CreateValueBinding(value);
                selectedBinding.Mode = BindingMode.TwoWay;
                selectedBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                GroupSelectorControl groupSelector = new GroupSelectorControl();
                // The selector's data context is the group collection itself, bound one way, while
                // the chosen value flows back two way on every change.
                groupSelector.SetBinding(FrameworkElement.DataContextProperty, groupsBinding);
                groupSelector.SetBinding(GroupSelectorControl.SelectedValueProperty, selectedBinding);
                groupSelector.IsEnabled = !value.IsReadOnly;
                // LoadGroup runs last, after the bindings, enabled state and host have all been
                // set on the selector.
                // The row's host: value and groupItem are the same row, and a group row holds its host under GetHost.
                groupSelector.GripPoint = groupItem.GetHost();
                groupSelector.LoadGroup(groupItem);
                return groupSelector;
            }

            // Another test on the item's own type; series lists get their own gallery, which also
            // honours the read-only flag.
            if (item is SortedObservableList<SeriesPoint>)
            {
                SeriesGalleryView seriesGallery = new SeriesGalleryView();
                seriesGallery.SetBinding(FrameworkElement.DataContextProperty, CreateValueBinding(value));
                seriesGallery.SetBinding(SeriesGalleryView.TitleWidthProperty, titleWidthBinding);
                seriesGallery.IsEnabled = !value.IsReadOnly;
                return seriesGallery;
            }

            // One-way binding: the section control reads its items from the value but never writes
            // the value back.
            if (typeof(EmptyPayload).IsAssignableFrom(valueType))
            {
                Binding binding = CreateValueBinding(value);
                binding.Mode = BindingMode.OneWay;
                SectionPropertiesControl sectionControl = new SectionPropertiesControl();
                sectionControl.SetBinding(SectionPropertiesControl.ItemsSourceProperty, binding);
                return sectionControl;
            }

            // A slider from 0 to 1 with ticks every 0.1 and snapping on, so the thumb stops at 11
            // positions: 0, 0.1, and so on up to 1.
            if (typeof(StateHolder).IsAssignableFrom(valueType))
            {
                Label leftLabel = new Label();
                leftLabel.Content = StringDecoder.GetString(994808737);
                Label rightLabel = new Label();
                rightLabel.Content = StringDecoder.GetString(994808756);
                Slider slider = new Slider();
                slider.Minimum = 0d;
                slider.Maximum = 1d;
                slider.TickFrequency = 0.1;
                slider.IsSnapToTickEnabled = true;
                slider.TickPlacement = System.Windows.Controls.Primitives.TickPlacement.BottomRight;
                slider.SetBinding(System.Windows.Controls.Primitives.RangeBase.ValueProperty, CreateValueBinding(value));
                // The labels are added and docked first, so with LastChildFill the slider, added
                // last, takes whatever width is left between them.
                DockPanel panel = new DockPanel { LastChildFill = true };
                panel.Children.Add(leftLabel);
                DockPanel.SetDock(leftLabel, Dock.Left);
                panel.Children.Add(rightLabel);
                DockPanel.SetDock(rightLabel, Dock.Right);
                panel.Children.Add(slider);
                return panel;
            }

            // Same layout as the branch above, but with two stacked labels on each side and a
            // slider from 0 to 100 in steps of 10, again 11 snap positions.
            if (typeof(LookupType).IsAssignableFrom(valueType))
            {
                Binding binding = CreateValueBinding(value);
                Label topLeftLabel = new Label();
                // The size is read from a new label before anything is changed on it, so each of
                // the four labels ends up one unit smaller than that starting size.
                double fontSize = topLeftLabel.FontSize;
                topLeftLabel.Content = StringDecoder.GetString(994808385);
                topLeftLabel.FlowDirection = FlowDirection.RightToLeft;
                topLeftLabel.FontSize = fontSize - 1d;
                Label bottomLeftLabel = new Label();
                bottomLeftLabel.Content = StringDecoder.GetString(994808334);
                bottomLeftLabel.FlowDirection = FlowDirection.RightToLeft;
                bottomLeftLabel.FontSize = fontSize - 1d;
                Label topRightLabel = new Label();
                topRightLabel.Content = StringDecoder.GetString(994808377);
                topRightLabel.FlowDirection = FlowDirection.RightToLeft;
                topRightLabel.FontSize = fontSize - 1d;
                Label bottomRightLabel = new Label();
                bottomRightLabel.Content = StringDecoder.GetString(994808530);
                bottomRightLabel.FlowDirection = FlowDirection.RightToLeft;
                bottomRightLabel.FontSize = fontSize - 1d;
                StackPanel leftPanel = new StackPanel();
                leftPanel.Orientation = Orientation.Vertical;
                leftPanel.Children.Add(topLeftLabel);
                leftPanel.Children.Add(bottomLeftLabel);
                Slider slider = new Slider();
                slider.Minimum = 0d;
                slider.Maximum = 100d;
                slider.TickFrequency = 10d;
                slider.IsSnapToTickEnabled = true;
                slider.TickPlacement = System.Windows.Controls.Primitives.TickPlacement.BottomRight;
                slider.SetBinding(System.Windows.Controls.Primitives.RangeBase.ValueProperty, binding);
                StackPanel rightPanel = new StackPanel();
                rightPanel.Orientation = Orientation.Vertical;
                rightPanel.Children.Add(topRightLabel);
                rightPanel.Children.Add(bottomRightLabel);
                DockPanel panel = new DockPanel { LastChildFill = true };
                panel.Children.Add(leftPanel);
                DockPanel.SetDock(leftPanel, Dock.Left);
                panel.Children.Add(rightPanel);
                DockPanel.SetDock(rightPanel, Dock.Right);
                panel.Children.Add(slider);
                return panel;
            }

            IEditableCollection editableCollection = item as IEditableCollection;
            if (editableCollection != null)
            {
                // selfBinding yields value itself as its source; only the command panel below uses
                // it.
                Binding selfBinding = new Binding(string.Empty) { Source = value };
                // A collection that has items gets a button; the Action is built once here, so the
                // CommonEditCommand keeps this collection and header for as long as the button
                // lives, and each click calls its ShowEdit.
                if (editableCollection.HasItems())
                {
                    ActionInvokeButton editButton = new ActionInvokeButton();
                    editButton.SetValue(ActionInvokeButton.ActionProperty, new Action(new CommonEditCommand(editableCollection, value.GetHeader()).ShowEdit));
                    editButton.IsEnabled = !value.IsReadOnly;
                    editButton.Content = value.GetHeader();
                    return editButton;
                }
                // Without items the value object itself becomes the command panel's data context.
                CommandPanel commandPanel = new CommandPanel();
                commandPanel.SetBinding(FrameworkElement.DataContextProperty, selfBinding);
                commandPanel.IsEnabled = !value.IsReadOnly;
                return commandPanel;
            }

            if (typeof(CurveData).IsAssignableFrom(valueType))
            {
                Binding binding = CreateValueBinding(value);
                // PlotDataConverter turns the curve value into the model the OxyPlot view draws;
                // the view has a fixed height of 300.
                binding.Converter = new PlotDataConverter();
                PlotView plotView = new PlotView { Height = 300d };
                plotView.SetBinding(PlotViewBase.ModelProperty, binding);
                plotView.IsEnabled = !value.IsReadOnly;
                return plotView;
            }

            // Aspose.Words paragraph alignments get a two-way selector and no grid templates.
            if (typeof(Aspose.Words.ParagraphAlignment).IsAssignableFrom(valueType))
            {
                Binding binding = CreateValueBinding(value);
                binding.Mode = BindingMode.TwoWay;
                ParagraphAlignmentSelector alignmentSelector = new ParagraphAlignmentSelector();
                alignmentSelector.SetBinding(ParagraphAlignmentSelector.SelectedAlignmentProperty, binding);
                alignmentSelector.IsEnabled = !value.IsReadOnly;
                return alignmentSelector;
            }

            // Hidden values get no editor; returning here also keeps them out of the list and text
            // branches below.
            if (typeof(HiddenValue).IsAssignableFrom(valueType))
            {
                return null;
            }

            // Again a test on the item itself: an enumerable item that matched nothing above is
            // shown in a data grid fed from its value.
            if (item is IEnumerable)
            {
                DynamicDataGrid dataGrid = new DynamicDataGrid();
                dataGrid.SetBinding(DynamicDataGrid.ItemsSourceProperty, CreateValueBinding(value));
                dataGrid.IsEnabled = !value.IsReadOnly;
                return dataGrid;
            }

            // Numeric values: the edit cell commits on LostFocus, so typing writes nothing to the
            // row until focus leaves the input.
            if (typeof(IDoubleForUI).IsAssignableFrom(valueType))
            {
                NumericInput numericInput = new NumericInput();
                numericInput.SetBinding(NumericInput.DoubleForUIProperty, CreateValueBinding(value));
                numericInput.IsEnabled = !value.IsReadOnly;
                if (column != null)
                {
                    cellFactory = CreateTextCell(column.GetLabel(), !value.IsReadOnly);
                    editFactory = new FrameworkElementFactory(typeof(NumericInput));
                    editFactory.SetBinding(NumericInput.DoubleForUIProperty, new Binding(column.GetDescription2()) { UpdateSourceTrigger = UpdateSourceTrigger.LostFocus });
                    editFactory.SetValue(UIElement.IsEnabledProperty, !value.IsReadOnly);
                }
                return numericInput;
            }

            // The properties control takes the value as its data context; in the grid the edit
            // template takes the object at the description path instead.
            if (typeof(IPropertyList).IsAssignableFrom(valueType))
            {
                PrilaFens.UI.UC_Properties propertiesControl = new PrilaFens.UI.UC_Properties();
                propertiesControl.SetBinding(FrameworkElement.DataContextProperty, CreateValueBinding(value));
                propertiesControl.IsEnabled = !value.IsReadOnly;
                if (column != null)
                {
                    cellFactory = CreateTextCell(column.GetLabel(), !value.IsReadOnly);
                    editFactory = new FrameworkElementFactory(typeof(PrilaFens.UI.UC_Properties));
                    editFactory.SetBinding(FrameworkElement.DataContextProperty, new Binding(column.GetDescription2()));
                    editFactory.SetValue(UIElement.IsEnabledProperty, !value.IsReadOnly);
                }
                return propertiesControl;
            }

            // typeof(Action) matches only Action values, since delegate types cannot be derived
            // from. Display and edit cells are both buttons captioned by the header, bound to the
            // label and description paths respectively.
            if (typeof(Action).IsAssignableFrom(valueType))
            {
                ActionInvokeButton invokeButton = new ActionInvokeButton();
                invokeButton.SetBinding(ActionInvokeButton.ActionProperty, CreateValueBinding(value));
                invokeButton.IsEnabled = !value.IsReadOnly;
                invokeButton.Content = value.GetHeader();
                if (column != null)
                {
                    cellFactory = new FrameworkElementFactory(typeof(ActionInvokeButton));
                    cellFactory.SetBinding(ActionInvokeButton.ActionProperty, new Binding(column.GetLabel()));
                    cellFactory.SetValue(UIElement.IsEnabledProperty, !column.IsReadOnly);
                    cellFactory.SetValue(ContentControl.ContentProperty, value.GetHeader());
                    editFactory = new FrameworkElementFactory(typeof(ActionInvokeButton));
                    editFactory.SetBinding(ActionInvokeButton.ActionProperty, new Binding(column.GetDescription2()));
                    editFactory.SetValue(UIElement.IsEnabledProperty, !value.IsReadOnly);
                    editFactory.SetValue(ContentControl.ContentProperty, value.GetHeader());
                }
                return invokeButton;
            }

            // Same pattern as the Action branch, but with ActionButton and that control's
            // ActionProperty.
            if (typeof(ActionDaX).IsAssignableFrom(valueType))
            {
                ActionButton daxButton = new ActionButton();
                daxButton.SetBinding(ActionButton.ActionProperty, CreateValueBinding(value));
                daxButton.IsEnabled = !value.IsReadOnly;
                daxButton.Content = value.GetHeader();
                if (column != null)
                {
                    cellFactory = new FrameworkElementFactory(typeof(ActionButton));
                    cellFactory.SetBinding(ActionButton.ActionProperty, new Binding(column.GetLabel()));
                    cellFactory.SetValue(UIElement.IsEnabledProperty, !column.IsReadOnly);
                    cellFactory.SetValue(ContentControl.ContentProperty, value.GetHeader());
                    editFactory = new FrameworkElementFactory(typeof(ActionButton));
                    editFactory.SetBinding(ActionButton.ActionProperty, new Binding(column.GetDescription2()));
                    editFactory.SetValue(UIElement.IsEnabledProperty, !value.IsReadOnly);
                    editFactory.SetValue(ContentControl.ContentProperty, value.GetHeader());
                }
                return daxButton;
            }

            // string is sealed, so this matches string values only. Read-only values show as a
            // disabled text block and writable ones as a text box.
            if (typeof(string).IsAssignableFrom(valueType))
            {
                Binding binding = CreateValueBinding(value);
                FrameworkElement textElement;
                if (value.IsReadOnly)
                {
                    textElement = new DirectionalTextBlock();
                    textElement.SetBinding(TextBlock.TextProperty, binding);
                    textElement.IsEnabled = false;
                }
                else
                {
                    textElement = new RtlAwareTextBox();
                    textElement.SetBinding(TextBox.TextProperty, binding);
                    // Required values are laid out right to left, all other writable values left
                    // to right.
                    textElement.FlowDirection = value.IsRequired() ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                    textElement.IsEnabled = true;
                }
                // In the grid the display cell is plain text at the label path and the edit cell
                // is a text box that writes on LostFocus.
                if (column != null)
                {
                    cellFactory = CreateTextCell(column.GetLabel(), !value.IsReadOnly);
                    editFactory = new FrameworkElementFactory(typeof(RtlAwareTextBox));
                    editFactory.SetBinding(TextBox.TextProperty, new Binding(column.GetDescription2()) { UpdateSourceTrigger = UpdateSourceTrigger.LostFocus });
                    editFactory.SetValue(UIElement.IsEnabledProperty, !value.IsReadOnly);
                }
                return textElement;
            }

            if (typeof(DefaultOptions).IsAssignableFrom(valueType))
            {
                Binding binding = CreateValueBinding(value);
                // The standalone path box writes back on every change, while the grid edit cell
                // waits for LostFocus.
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                FrameworkElement pathBox = new FilePathBox();
                pathBox.SetBinding(FilePathBox.TextProperty, binding);
                pathBox.IsEnabled = !value.IsReadOnly;
                if (column != null)
                {
                    cellFactory = new FrameworkElementFactory(typeof(FilePathBox));
                    cellFactory.SetBinding(FilePathBox.TextProperty, new Binding(column.GetLabel()));
                    cellFactory.SetValue(UIElement.IsEnabledProperty, !value.IsReadOnly);
                    editFactory = new FrameworkElementFactory(typeof(FilePathBox));
                    editFactory.SetBinding(FilePathBox.TextProperty, new Binding(column.GetDescription2()) { UpdateSourceTrigger = UpdateSourceTrigger.LostFocus });
                    editFactory.SetValue(UIElement.IsEnabledProperty, !value.IsReadOnly);
                }
                return pathBox;
            }

            if (typeof(Color?).IsAssignableFrom(valueType))
            {
                Binding binding = CreateValueBinding(value);
                // ArgbTupleConverter converts between the stored value and the picker's color,
                // here and in both grid templates.
                binding.Converter = new ArgbTupleConverter();
                Xceed.Wpf.Toolkit.ColorPicker colorPicker = new Xceed.Wpf.Toolkit.ColorPicker();
                colorPicker.SetBinding(Xceed.Wpf.Toolkit.ColorPicker.SelectedColorProperty, binding);
                // Without its drop-down button the picker offers only the palette built below.
                colorPicker.ShowDropDownButton = false;
                colorPicker.AvailableColorsSortingMode = Xceed.Wpf.Toolkit.ColorSortingMode.HueSaturationBrightness;
                // Builds one palette: each channel takes 0, 83, 166 and 249, because the next
                // step, 332, passes 256, so the palette holds 4 x 4 x 4 = 64 colors, each named by
                // its three channel numbers joined with a decoded separator.
                ObservableCollection<Xceed.Wpf.Toolkit.ColorItem> colors = new ObservableCollection<Xceed.Wpf.Toolkit.ColorItem>();
                for (int red = 0; red <= 256; red += 83)
                {
                    for (int green = 0; green <= 256; green += 83)
                    {
                        for (int blue = 0; blue <= 256; blue += 83)
                        {
                            Color color = Color.FromRgb(red >= 256 ? (byte)255 : (byte)red, green >= 256 ? (byte)255 : (byte)green, blue >= 256 ? (byte)255 : (byte)blue);
                            string colorName = red.ToString() + StringDecoder.GetString(994836406) + green.ToString() + StringDecoder.GetString(994836406) + blue.ToString();
                            colors.Add(new Xceed.Wpf.Toolkit.ColorItem(color, colorName));
                        }
                    }
                }
                colorPicker.AvailableColors = colors;
                colorPicker.IsEnabled = !value.IsReadOnly;
                if (column != null)
                {
                    // Grid cells show a color swatch, and the edit template opens the picker
                    // directly in palette mode.
                    cellFactory = new FrameworkElementFactory(typeof(App.Scenarios.ColorSwatchControl));
                    cellFactory.SetBinding(App.Scenarios.ColorSwatchControl.ColorProperty, new Binding(column.GetLabel()) { Converter = new ArgbTupleConverter() });
                    cellFactory.SetValue(UIElement.IsEnabledProperty, !value.IsReadOnly);
                    editFactory = new FrameworkElementFactory(typeof(Xceed.Wpf.Toolkit.ColorPicker));
                    editFactory.SetBinding(Xceed.Wpf.Toolkit.ColorPicker.SelectedColorProperty, new Binding(column.GetDescription2()) { UpdateSourceTrigger = UpdateSourceTrigger.LostFocus, Converter = new ArgbTupleConverter() });
                    editFactory.SetValue(Xceed.Wpf.Toolkit.ColorPicker.ColorModeProperty, Xceed.Wpf.Toolkit.ColorMode.ColorPalette);
                    // The same collection instance goes to the edit template, so grid and
                    // standalone pickers list the same 64 colors.
                    editFactory.SetValue(Xceed.Wpf.Toolkit.ColorPicker.AvailableColorsProperty, colors);
                    editFactory.SetValue(UIElement.IsEnabledProperty, !value.IsReadOnly);
                }
                return colorPicker;
            }

            // Multiline text is right aligned, right to left and wrapped in both the read-only and
            // the writable form.
            if (typeof(MultilineText).IsAssignableFrom(valueType))
            {
                Binding binding = CreateValueBinding(value);
                FrameworkElement textElement;
                if (value.IsReadOnly)
                {
                    DirectionalTextBlock textBlock = new DirectionalTextBlock();
                    textBlock.SetBinding(TextBlock.TextProperty, binding);
                    textBlock.IsEnabled = false;
                    textBlock.TextAlignment = TextAlignment.Right;
                    textBlock.FlowDirection = FlowDirection.RightToLeft;
                    textBlock.TextWrapping = TextWrapping.Wrap;
                    textElement = textBlock;
                }
                else
                {
                    RtlAwareTextBox textBox = new RtlAwareTextBox();
                    textBox.SetBinding(TextBox.TextProperty, binding);
                    textBox.IsEnabled = true;
                    textBox.TextAlignment = TextAlignment.Right;
                    textBox.FlowDirection = FlowDirection.RightToLeft;
                    textBox.TextWrapping = TextWrapping.Wrap;
                    // AcceptsReturn lets Enter add a new line instead of leaving the box.
                    textBox.AcceptsReturn = true;
                    textElement = textBox;
                }
                if (column != null)
                {
                    cellFactory = CreateTextCell(column.GetLabel(), !value.IsReadOnly);
                    cellFactory.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap);
                    // For read-only values the edit template is a text block, enabled but unable
                    // to edit; writable values get a wrapping text box that accepts Enter.
                    if (value.IsReadOnly)
                    {
                        editFactory = new FrameworkElementFactory(typeof(DirectionalTextBlock));
                        editFactory.SetBinding(TextBlock.TextProperty, new Binding(column.GetDescription2()) { UpdateSourceTrigger = UpdateSourceTrigger.LostFocus });
                        editFactory.SetValue(UIElement.IsEnabledProperty, true);
                        editFactory.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap);
                    }
                    else
                    {
                        editFactory = new FrameworkElementFactory(typeof(RtlAwareTextBox));
                        editFactory.SetBinding(TextBox.TextProperty, new Binding(column.GetDescription2()) { UpdateSourceTrigger = UpdateSourceTrigger.LostFocus });
                        editFactory.SetValue(UIElement.IsEnabledProperty, true);
                        editFactory.SetValue(TextBox.TextWrappingProperty, TextWrapping.Wrap);
                        editFactory.SetValue(System.Windows.Controls.Primitives.TextBoxBase.AcceptsReturnProperty, true);
                    }
                }
                return textElement;
            }

            // XML values appear in a wrapping text box that is always disabled in the standalone
            // editor, while the grid edit cell is enabled whenever the value is writable.
            if (typeof(System.Xml.Linq.XElement).IsAssignableFrom(valueType))
            {
                RtlAwareTextBox xmlBox = new RtlAwareTextBox { TextWrapping = TextWrapping.Wrap };
                xmlBox.SetBinding(TextBox.TextProperty, CreateValueBinding(value));
                xmlBox.IsEnabled = false;
                if (column != null)
                {
                    cellFactory = CreateTextCell(column.GetLabel(), !value.IsReadOnly);
                    editFactory = new FrameworkElementFactory(typeof(RtlAwareTextBox));
                    editFactory.SetBinding(TextBox.TextProperty, new Binding(column.GetDescription2()) { UpdateSourceTrigger = UpdateSourceTrigger.LostFocus });
                    editFactory.SetValue(UIElement.IsEnabledProperty, !value.IsReadOnly);
                }
                return xmlBox;
            }

            // Matches int and double only, as both are sealed value types; the text box relies on
            // the binding converting between text and number.
            if (typeof(int).IsAssignableFrom(valueType) || typeof(double).IsAssignableFrom(valueType))
            {
                RtlAwareTextBox numberBox = new RtlAwareTextBox();
                numberBox.SetBinding(TextBox.TextProperty, CreateValueBinding(value));
                numberBox.IsEnabled = !value.IsReadOnly;
                if (column != null)
                {
                    cellFactory = CreateTextCell(column.GetLabel(), !value.IsReadOnly);
                    editFactory = new FrameworkElementFactory(typeof(RtlAwareTextBox));
                    editFactory.SetBinding(TextBox.TextProperty, new Binding(column.GetDescription2()) { UpdateSourceTrigger = UpdateSourceTrigger.LostFocus });
                    editFactory.SetValue(UIElement.IsEnabledProperty, !value.IsReadOnly);
                }
                return numberBox;
            }

            // Ribbon hosts get a Fluent checkbox and others a CheckItem; both are bound through
            // the ToggleButton IsChecked property.
            if (typeof(bool).IsAssignableFrom(valueType))
            {
                Binding binding = CreateValueBinding(value);
                FrameworkElement checkElement;
                if (inRibbon)
                {
                    checkElement = new Fluent.CheckBox();
                }
                else
                {
                    checkElement = new CheckItem();
                }
                checkElement.SetBinding(ToggleButton.IsCheckedProperty, binding);
                checkElement.IsEnabled = !value.IsReadOnly;
                if (column != null)
                {
                    // The display checkbox is always disabled so it only shows state; the edit
                    // checkbox writes on each change, so one click commits.
                    cellFactory = new FrameworkElementFactory(typeof(CheckBox));
                    cellFactory.SetBinding(ToggleButton.IsCheckedProperty, new Binding(column.GetLabel()));
                    cellFactory.SetValue(UIElement.IsEnabledProperty, false);
                    cellFactory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                    editFactory = new FrameworkElementFactory(typeof(CheckBox));
                    editFactory.SetBinding(ToggleButton.IsCheckedProperty, new Binding(column.GetDescription2()) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                    editFactory.SetValue(UIElement.IsEnabledProperty, !value.IsReadOnly);
                    editFactory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                }
                return checkElement;
            }

            // A value that matched no test is shown as text in the standalone editor and in both
            // grid templates, with no enabled state set.
            DirectionalTextBlock fallbackText = new DirectionalTextBlock();
            fallbackText.SetBinding(TextBlock.TextProperty, CreateValueBinding(value));
            if (column != null)
            {
                cellFactory = new FrameworkElementFactory(typeof(DirectionalTextBlock));
                cellFactory.SetBinding(TextBlock.TextProperty, new Binding(column.GetLabel()));
                editFactory = new FrameworkElementFactory(typeof(DirectionalTextBlock));
                editFactory.SetBinding(TextBlock.TextProperty, new Binding(column.GetDescription2()));
            }
            return fallbackText;
        }
        catch
        {
        }
        // Reached only after the catch; a branch may have set a factory before throwing, so both
        // are cleared again.
        cellFactory = null;
        editFactory = null;
        return null;
    }

    /// <summary>
    /// Builds a new binding on each call, with its path from GetFormat and its source from
    /// GetDefaultValue rather than value itself, so callers can set mode, converter or trigger
    /// without affecting any other binding. When no mode is set, the target property's default mode
    /// applies.
    /// </summary>
    private static Binding CreateValueBinding(IPropertyItemValue value)
    {
        return new Binding(value.GetFormat()) { Source = value.GetDefaultValue() };
    }

    /// <summary>
    /// Display-only cell template: a DirectionalTextBlock bound to path on the row, with its
    /// enabled state taken from isEnabled.
    /// </summary>
    private static FrameworkElementFactory CreateTextCell(string path, bool isEnabled)
    {
        FrameworkElementFactory factory = new FrameworkElementFactory(typeof(DirectionalTextBlock));
        factory.SetBinding(TextBlock.TextProperty, new Binding(path));
        factory.SetValue(UIElement.IsEnabledProperty, isEnabled);
        return factory;
    }

    /// <summary>
    /// Shared single-choice combo: items are bound one way and the selection writes back on every
    /// change. nullableSource decides through IsActive whether an empty choice is offered and gives
    /// that choice its title through GetLabel; the grid templates repeat those settings and are
    /// built only when the value is an AlignmentProperty.
    /// </summary>
    private static NullableComboBox CreateNullableComboBox(IActivatable nullableSource, object itemsSource, IPropertyItemValue value, out FrameworkElementFactory cellFactory, out FrameworkElementFactory editFactory)
    {
        cellFactory = null;
        editFactory = null;
        Binding itemsBinding = new Binding(string.Empty) { Source = itemsSource, Mode = BindingMode.OneWay };
        Binding selectedBinding = CreateValueBinding(value);
        selectedBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
        NullableComboBox comboBox = new NullableComboBox();
        comboBox.SetBinding(NullableComboBox.ItemsSourceProperty, itemsBinding);
        comboBox.SetBinding(NullableComboBox.SelectedItemProperty, selectedBinding);
        comboBox.IsEnabled = !value.IsReadOnly;
        comboBox.IsNullable = nullableSource.IsActive();
        comboBox.NullTitle = nullableSource.GetLabel();
        AlignmentProperty column = value as AlignmentProperty;
        if (column != null)
        {
            cellFactory = CreateTextCell(column.GetLabel(), !value.IsReadOnly);
            editFactory = new FrameworkElementFactory(typeof(NullableComboBox));
            // itemsBinding is shared with the standalone combo above, so it must stay unchanged
            // once applied.
            editFactory.SetBinding(NullableComboBox.ItemsSourceProperty, itemsBinding);
            editFactory.SetBinding(NullableComboBox.SelectedItemProperty, new Binding(column.GetDescription2()) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            editFactory.SetValue(UIElement.IsEnabledProperty, !value.IsReadOnly);
            editFactory.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Stretch);
            editFactory.SetValue(NullableComboBox.IsNullableProperty, nullableSource.IsActive());
            editFactory.SetValue(NullableComboBox.NullTitleProperty, nullableSource.GetLabel());
        }
        return comboBox;
    }
}
