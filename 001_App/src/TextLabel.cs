/// <summary>
/// Wraps optional text and shows it with decoded surrounding strings. Null text displays as an
/// empty string.
/// </summary>
internal sealed class TextLabel : NamedObject
{
	internal TextLabel(string text)
	{
		this.text = text;
	}

	internal override string GetDisplayName()
	{
		if (this.text == null)
		{
			return string.Empty;
		}
		return StringDecoder.GetString(994821893) + this.text + StringDecoder.GetString(994821909) + StringDecoder.GetString(994830606);
	}

	private string text;
}
