using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

/// <summary>
/// The frame scope of the building (AnnotationToolCommand.GetPrimaryKey, frameRule): a rule host that the slab, wall and
/// beam scopes chain to under the frame-rule key, and that holds the groups (FilterContext) made in it. The building
/// sets its owner key to itself; the groups of the owner are the ones this scope takes over.
/// </summary>
[Serializable]
internal sealed class WeatherState : CalcerKeys2
{
    private readonly ItemCollection<FilterContext> groups;

    internal WeatherState(AnnotationToolCommand command, CalcerContext context) : base(command, context)
    {
        groups = new ItemCollection<FilterContext>(this, false, context);
    }

    /// <summary>The list the scope's groups are made in.</summary>
    internal ItemCollection<FilterContext> GetContainer()
    {
        return groups;
    }

    /// <summary>The scope's own groups.</summary>
    internal IEnumerable<FilterContext> GetFilters()
    {
        return groups;
    }

    /// <summary>The groups offered in the group list (the same descriptor as the building's slab group list, titled as the group dialog).</summary>
    internal SortedObservableList<FilterContext> GetFilterList()
    {
        return SortedObservableList<FilterContext>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994735521)), StringDecoder.GetString(994773383), StringDecoder.GetString(994773383), StringDecoder.GetString(994818859), null), groups, true, CaseTextSource, false, false, default(ViewMode), new ItemCommand[0], null, null, null, false);
    }

    // The group dialog of the main window opens the frame scope's groups (the title of its first group, 994773383).
    internal SortedObservableList<FilterContext> GetItems() => GetFilterList();

    /// <summary>Every group of the scope (their names must be unique together with the building's).</summary>
    internal IEnumerable<FilterContext> GetAllGroups() => GetFilters();

    /// <summary>The scope's own groups, which the element rules are applied to.</summary>
    internal IEnumerable<FilterContext> GetRuleGroups() => GetFilters();

    /// <summary>The groups of the owner (the building under the owner key), which the scope takes over.</summary>
    internal IEnumerable<FilterContext> GetOwnerGroups()
    {
        AnnotationToolCommand owner = GetCalcerValue(AnnotationToolCommand.OwnerKey) as AnnotationToolCommand;
        return owner == null ? Enumerable.Empty<FilterContext>() : owner.GetFilters();
    }

    /// <summary>Deletes a group from the scope's groups (the group list's delete button, ShapeListWindow).</summary>
    internal bool RemoveGroup(FilterContext group) => group != null && groups.Remove(group);

    /// <summary>Whether a group may stand in this scope's groups: it has a name and no other of them has it.</summary>
    internal bool IsSatisfyWithOutFrame(FilterContext group)
    {
        string name = group?.ToString();
        return !string.IsNullOrEmpty(name) && !groups.Any(other => !ReferenceEquals(other, group) && other.ToString() == name);
    }

    /// <summary>
    /// Whether a group's name is free across the scope and its owner, whose group names must be unique together (the
    /// validation pools the building's and the frame scope's names).
    /// </summary>
    internal bool IsSatisfyForFrame(FilterContext group)
    {
        string name = group?.ToString();
        return !string.IsNullOrEmpty(name) && !groups.Concat(GetOwnerGroups()).Any(other => !ReferenceEquals(other, group) && other.ToString() == name);
    }

    // The two group sets of the scope that the story grids show as two column groups (StoriesWindow, CMPropertyWindow), in
    // the order the rule check walks them (AnnotationToolCommand.Recalculation.cs): the scope's own groups, then its owner's.
    internal IEnumerable<FilterContext> GetStoryTemplates() => GetRuleGroups();
    internal IEnumerable<FilterContext> GetMaterialTemplates() => GetOwnerGroups();
}
