/// <summary>
/// Holds four independent flags (visible, locked, selected and enabled) set together by position in
/// the constructor. Each flag is then read or changed alone through its get and set pair, with no
/// checks or links between them.
/// </summary>
internal sealed class VisibilityFlags
{
	private bool visible;

	private bool locked;

	private bool selected;

	private bool enabled;

	internal VisibilityFlags(bool b, bool e, bool i, bool m)
	{
		this.visible = b;
		this.locked = e;
		this.selected = i;
		this.enabled = m;
	}

	internal bool GetVisible()
	{
		return this.visible;
	}

	internal void SetVisible(bool b)
	{
		this.visible = b;
	}

	internal bool GetLocked()
	{
		return this.locked;
	}

	internal void SetLocked(bool b)
	{
		this.locked = b;
	}

	internal bool GetSelected()
	{
		return this.selected;
	}

	internal void SetSelected(bool b)
	{
		this.selected = b;
	}

	internal bool GetEnabled()
	{
		return this.enabled;
	}

	internal void SetEnabled(bool b)
	{
		this.enabled = b;
	}
}
