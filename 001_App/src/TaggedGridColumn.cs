/// <summary>
/// A WPF DataGrid template column that carries an arbitrary object in Tag.
/// </summary>
public sealed class TaggedGridColumn : System.Windows.Controls.DataGridTemplateColumn
{
	public object Tag;

	public TaggedGridColumn()
	{
	}
}
