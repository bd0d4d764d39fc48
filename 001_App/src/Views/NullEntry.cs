namespace Views
{
    /// <summary>
    /// The row a nullable picker shows for "no selection", under the picker's null title. Any two
    /// entries with the same title are equal, so a fresh entry selects the one in the list.
    /// </summary>
    internal sealed class NullEntry
    {
        internal NullEntry(string title)
        {
            Title = title;
        }

        public string Title { get; }

        public override bool Equals(object obj)
        {
            return obj is NullEntry other && other.Title == Title;
        }

        public override int GetHashCode()
        {
            return Title?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return Title ?? string.Empty;
        }
    }
}
