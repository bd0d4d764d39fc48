/// <summary>
/// Pairs an integer id with text; ToString shows only the text.
/// </summary>
internal struct LabeledValue
{
	internal int Id;

	internal string Text;

	internal LabeledValue(int b, string e)
	{
		this.Id = b;
		this.Text = e;
	}

	public override string ToString()
	{
		return this.Text;
	}
}
