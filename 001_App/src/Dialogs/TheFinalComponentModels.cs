/*
 * Declares only interfaces, with no implementations. IKeyed sits at the root: IDisplayable extends
 * it, and the action, command, value and property-item contracts build on IDisplayable.
 * ICalcerHost answers queries and updates for a CalcerKey. IPropertyValueItem and IItemNode both
 * return an ICalcerHost from GetHost, which ties items to a host.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Dialogs
{
    /// <summary>
    /// Every member takes a CalcerKey, so an implementation must map each key it accepts to its
    /// value, state and reference. The bool-returning Try methods hand their result back through
    /// the out parameter.
    /// </summary>
    internal interface ICalcerHost : ICalcerProvider, IPropertyEntryList
    {
        object GetValue(CalcerKey p0);
        bool TryGetValue2(CalcerKey p0, out object p1);
        bool TryGetSource(CalcerKey p0, out IValueSource p1);
        bool IsEmpty(CalcerKey p0);
        bool IsValid(CalcerKey p0);
        bool IsEnabled(CalcerKey p0);
        bool? GetFlag(CalcerKey p0);
        FilterContext GetCalcerRef(CalcerKey p0);
        FilterContext CreateCalcerRef(CalcerKey p0);
        void SetCalcerLiteral(CalcerKey p0, bool p1, object p2);
        void SetCalcer(CalcerKey p0, bool p1, string p2, FilterContext p3, CalcerKey[] p4);
        bool IsSameHost(ICalcerHost p0);
    }

    internal interface ICalcerOwner
    {
        AlignmentProperty Evaluate(CalcerKeys2 p0, ColumnMode p1, bool p2);
        CalcerKey GetCalcer();
        ColumnMode GetOwner();
    }

    internal interface IActionProvider : IDisplayable, IKeyed
    {
        Action ToAction();
    }

    internal interface ICommandProvider : IDisplayable, IKeyed
    {
        object GetParameter();
        object GetTag();
        ICommand GetCommand();
    }

    internal interface IResettable
    {
        void Reset();
    }

    /// <summary>
    /// Through INotifyDataErrorInfo and INotifyPropertyChanged, WPF bindings on ValueString can
    /// show validation errors and refresh when the implementation raises ErrorsChanged or
    /// PropertyChanged.
    /// </summary>
    public interface IValueEditor : System.ComponentModel.INotifyDataErrorInfo, System.ComponentModel.INotifyPropertyChanged
    {
        string ValueString { get; set; }
    }

    public interface IPropertyItem
    {
        object Key { get; }
    }

    /// <summary>
    /// Interfaces that list IKeyed next to IDisplayable gain no extra members, because IDisplayable
    /// already inherits it.
    /// </summary>
    internal interface IDisplayable : IKeyed
    {
        ResourceKey GetDescriptor();
        ButtonStyle GetFormatter();
        string GetDisplayName();
        string GetCategory();
        string GetHeader();
    }

    internal interface IPropertyItemValue : IDisplayable, IKeyed
    {
        object GetDefaultValue();
        string GetFormat();
        Type GetValueType();
        /// <summary>
        /// IsReadOnly is a property, while the other flags here are methods, so implementers must
        /// supply a getter.
        /// </summary>
        bool IsReadOnly { get; }
        bool IsRequired();
        System.Windows.HorizontalAlignment GetHorizontalAlignment();
        object GetValue();
        void SetValue(object value);
    }

    internal interface IEditableCollection
    {
        ViewMode GetSource();
        IEnumerable<ItemCommand> GetCommands();
        System.Collections.IEnumerable GetEnumerable();
        bool HasItems();
    }

    internal interface IActivatable
    {
        string GetLabel();
        bool IsActive();
    }

    /// <summary>
    /// Combines value, display and matching contracts, and links the item to its host through
    /// GetHost.
    /// </summary>
    internal interface IPropertyValueItem : IValueItem, IDisplayable, IKeyed, IMatchable
    {
        CalcerKey GetCalcer();
        ICalcerHost GetHost();
        bool IsDirty();
        ColumnMode GetOwner();
        bool IsLocked();
        object Value { get; }
        string GetCaption();
        bool IsVisible();
        bool IsSelected();
        bool IsExpanded();
        ICalcResolver GetPresenter();
    }

    internal interface IItemNode : IActivatable
    {
        bool HasChildren();
        string GetName();
        object GetItemsSource();
        ICalcerHost GetHost();
    }

    /// <summary>
    /// Unlike IItemNode, which returns its items source as object, this returns a non-generic
    /// IEnumerable.
    /// </summary>
    internal interface IItemSource : IActivatable
    {
        bool HasChildItems();
        System.Collections.IEnumerable GetItemsEnumerable();
    }

    internal interface IMatchable : IKeyed
    {
        bool IsCompleted();
        bool IsReady();
        IKeyed FindFirst(IEnumerable<IKeyed> p0);
    }
}
