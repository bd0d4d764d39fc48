/// <summary>
/// Holds a single private text string and exposes no members.
/// </summary>
internal sealed class PlaceholderState
{
	private string text;
}
