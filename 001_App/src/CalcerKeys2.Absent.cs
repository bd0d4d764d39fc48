using System;
using System.Collections.Generic;

internal partial class CalcerKeys2
{
    /// <summary>
    /// The id of a key declared with plain-text descriptors (ShellSettings, GridLevelCommand),
    /// which name no id of their own: each key gets a new one, as ResourceKey(byte) gives a key
    /// without an id.
    /// </summary>
    internal static Guid ResourceCategory => Guid.NewGuid();

    // The group picker (ItemPickerWindow) offers, besides the building's and the frame scope's
    // groups, those of the host it is opened on when the host is a rule scope (WeatherState) that
    // holds groups of its own: as BuildScene makes the frame scope's own group, a new one is made
    // in the scope's container, with the scope as its owner, under the Section key.

    /// <summary>The scope whose own groups the picker offers and adds to: the host itself when it is a rule scope, else none.</summary>
    internal CalcerKeys2 GetPrincipal() => this as WeatherState;

    /// <summary>The key a scope's own group is made under (BuildScene's SectionKey).</summary>
    internal CalcerKey GetVenue() => AnnotationToolCommand.Section;

    /// <summary>Whether groups can be added to the host's own list: it is a scope and is not removed.</summary>
    internal bool CanAddChildren() => this is WeatherState && CanBeVerified();

    /// <summary>The list the host's own groups are made in (a scope's container); a plain host has none.</summary>
    internal ItemCollection<FilterContext> GetGroupContainer() => (this as WeatherState)?.GetContainer();

    /// <summary>The host's own groups: a scope's groups, else its calculations (GetChildContexts).</summary>
    internal IEnumerable<FilterContext> GetGroups() => (this as WeatherState)?.GetFilters() ?? GetChildContexts();
}

