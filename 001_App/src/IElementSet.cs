using System.Collections.Generic;
using Dialogs;

/// <summary>A set of model elements a calculation walks: its children, and the hosts they stand for.</summary>
internal interface IElementSet
{
    IEnumerable<IChild> GetChildren();

    bool MatchesKind(NamedItem3 item);

    IEnumerable<ICalcerHost> EnumerateChildren();
}
