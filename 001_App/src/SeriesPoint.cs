using System;

/// <summary>
/// A point of a series as a row of a list the property panel shows in a series gallery
/// (SortedObservableList&lt;SeriesPoint&gt;). No code makes a list of them, so it
/// carries no members.
/// </summary>
[Serializable]
internal sealed class SeriesPoint
{
}
