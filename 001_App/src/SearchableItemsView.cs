/*
 * Filters a list for a bound view by an extra predicate and a case-insensitive search text, and
 * binds one toolbar command. Setting SearchText raises PropertyChanged under the name in
 * Constants._itemsView, the same name given to the FilteredCollectionView when it is built. The
 * command binding handles only BuildingCommands.AddNewStoryLayer.
 */
using BuildingDB;
using BuildingDB.Commands.Scenarios;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;

internal sealed class SearchableItemsView : INotifyPropertyChanged
{
    internal System.Collections.IList sourceItems;
    private Func<object, bool> _additionalFilter;
    private ICollectionView _itemsView;
    private string _searchText;

    public SearchableItemsView(System.Collections.IList list, Func<object, bool> additionalFilter)
    {
        sourceItems = list;
        // A null filter is replaced by one that accepts everything.
        _additionalFilter = additionalFilter ?? (obj => true);
    }

    /// <summary>
    /// Built on first read, then reused.
    /// </summary>
    public ICollectionView ItemsView => _itemsView ??= new FilteredCollectionView(sourceItems, this, MatchesSearch, Constants._itemsView, true);

    public string SearchText
    {
        get => _searchText;
        set
        {
            _searchText = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(Constants._itemsView));
        }
    }

    /// <summary>
    /// A null search text matches every item that passes the filter. An empty one matches too,
    /// because IndexOf returns 0 for it.
    /// </summary>
    internal bool MatchesSearch(object o) => _additionalFilter(o) && (SearchText == null || o.ToString().IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) != -1);

    internal BindingBase CreateSearchTextBinding() => new Binding(Constants._itemsView) { Source = this, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };

    internal BindingBase CreateSourceBinding() => new Binding(Constants._list) { Source = this };

    public event PropertyChangedEventHandler PropertyChanged;
}

internal sealed class AddStoryLayerCommandBinding : ToolBase
{
    internal AddStoryLayerCommandBinding(ToolContext context) : base(context, context.nrt())
    {
    }

    internal override IEnumerable<ICommand> GetCommands() => new[] { BuildingCommands.AddNewStoryLayer };

    /// <summary>
    /// Any other command is reported as not executable.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState state)
    {
        if (state.GetCommand() == BuildingCommands.AddNewStoryLayer)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    internal override void UpdateCommandState(CommandState state)
    {
        if (state.GetCommand() == BuildingCommands.AddNewStoryLayer)
        {
            state.SetEnabled(true);
            state.SetKeepOpen(true);
        }
    }

    /// <summary>
    /// Refreshes, then adds a label through the StopLayout. Returns the default CommandResult in
    /// every case.
    /// </summary>
    internal override CommandResult ExecuteCommand(CommandState state)
    {
        if (state.GetCommand() == BuildingCommands.AddNewStoryLayer)
        {
            Refresh();
            (nry() as StopLayout).CreateLabel("17");
            state.SetEnabled(true);
        }
        return default(CommandResult);
    }
}
