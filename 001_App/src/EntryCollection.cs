/*
 * Holds a list of ParsedCommand entries, created empty by the constructor.
 */
using System.Collections.Generic;

internal sealed class EntryCollection
{
    internal List<ParsedCommand> Entries;

    internal EntryCollection()
    {
        Entries = new List<ParsedCommand>();
    }
}
