namespace App.Views
{
    /// <summary>
    /// The number box of the App windows and property cells: a value with its limits (IDoubleForUI, bound
    /// through DoubleForUIProperty) edited in a text box. It is the Views control HorizontalScrollEditor under
    /// the name App's XAML and ColumnTemplateBuilder give it (generated code in App.* cannot name
    /// Views.HorizontalScrollEditor, as 'Views' binds to App.Views there).
    /// </summary>
    public sealed class NumericInput : global::Views.HorizontalScrollEditor
    {
    }
}
