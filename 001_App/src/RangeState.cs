using System;

/// <summary>
/// A range setting as the value of a property row; the property panel edits it with a
/// RangeStateEditor, as it edits a StateHolder2 with a StateHolderEditor. Like StateHolder2 it
/// carries no members of its own.
/// </summary>
[Serializable]
internal sealed class RangeState
{
}
