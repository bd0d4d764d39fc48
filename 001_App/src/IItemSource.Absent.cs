/// <summary>The item lists as import targets (ScenarioIoCommands' import parameter).</summary>
internal abstract partial class IItemSource<T> : ImportDataGroup
{
    bool ImportDataGroup.AddImported(object item)
    {
        return item is T value && this is CalcerList<T> list && list.DoAddValue(value);
    }
}
