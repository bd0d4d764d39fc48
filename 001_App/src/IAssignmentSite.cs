/// <summary>
/// Where a picked item is to be assigned (a property of a model object): the host that holds the
/// value, the type of value it takes, the filter that offers the candidates, and whether adding
/// and choosing are allowed there.
/// </summary>
internal interface IAssignmentSite
{
    CalcerKeys2 GetHost();

    System.Type GetValueType();

    IItemFilter GetPresenter();

    /// <summary>New items may be added here.</summary>
    bool IsVisible();

    /// <summary>Another item may be chosen here.</summary>
    bool IsSelected();

    /// <summary>The value may not be replaced.</summary>
    bool IsLocked();

    /// <summary>The value taken when the host has none.</summary>
    object Value { get; }
}
