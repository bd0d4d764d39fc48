/// <summary>
/// Holds a mutable text value and one boolean flag; GetVisible and SetVisible read and write the
/// flag given as the constructor's second argument.
/// </summary>
internal sealed class LabelState
{
	private string text;

	private bool isTemporary;

	public LabelState(string type, bool temp)
	{
		this.text = type;
		this.isTemporary = temp;
	}

	public string GetText()
	{
		return this.text;
	}

	public void SetText(string value)
	{
		this.text = value;
	}

	public bool GetVisible()
	{
		return this.isTemporary;
	}

	public void SetVisible(bool value)
	{
		this.isTemporary = value;
	}
}
