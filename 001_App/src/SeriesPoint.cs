using System;

/// <summary>
/// A point of a series as a row of a list the property panel shows in a series gallery
/// (SortedObservableList&lt;SeriesPoint&gt;). No list of them is made in the first commit, so it
/// carries no members.
/// </summary>
[Serializable]
internal sealed class SeriesPoint
{
}
