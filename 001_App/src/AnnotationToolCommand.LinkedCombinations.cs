/*
 * Builds variants of an annotation by swapping cell sources for the reference blocks that point at
 * them. CollectNodes first notes the composite equations among the source's cells that have a
 * solid-body leading term whose load case is dynamic and in a primary or secondary state. It then
 * gathers, for each cell source, every reference block targeting it and forms the cartesian
 * product of those choices. Each combination whose swapped keys cover all noted composites yields
 * a new Annotation2 copying the source's cell literals, owners and descriptors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class AnnotationToolCommand : EntityBase
{
    /// <summary>
    /// Returns an empty list when skip is set, when a referenced cell has a negative literal, or
    /// when no reference block targets any cell source; otherwise it returns one annotation per
    /// accepted combination.
    /// </summary>
    private IEnumerable<Annotation2> CollectNodes(Annotation2 source, bool skip)
    {
        var result = new List<Annotation2>();
        if (skip)
        {
            return result;
        }

        // A set, so a composite reached through several cells or several qualifying terms is kept
        // once.
        var composites = new HashSet<TermEquation>();
        foreach (Cell3 cell in source.Items)
        {
            // The as-cast yields null for sources that are not TermEquation, and those cells are
            // passed over.
            var composite = (Assignment)cell.GetValue(Cell3.SourceKey) as TermEquation;
            if (composite != null)
            {
                foreach (BaseNode element in composite.LeadingTerms.Nodes.Where(DelegateCache.Instance.IsSolidBody))
                {
                    LoadCaseElement loadCase = element.GetValue(Accessor.ElementKey);
                    CalcItemHandle handle = loadCase.GetValue(LoadCaseElement.ActionKindProperty);
                    CalcerState state = loadCase.GetValue(LoadCaseElement.StateProperty);
                    // The two dynamic kinds, as the twin loop of StoryDriftTable tests the same handle of the same terms.
                    if (handle.Kind == ActionKind.LinearDynamic || handle.Kind == ActionKind.NonlinearDynamic)
                    {
                        // A null state never qualifies, even when the kind is dynamic.
                        if (state != null && (state.Code == AttributeCode.Primary || state.Code == AttributeCode.Secondary))
                        {
                            composites.Add(composite);
                        }
                    }
                }
            }
        }

        // The links are the reference blocks: the reference form of TermEquation (BlockKind.Reference) holds its flag and
        // the block it refers to under Assignment.TargetKey.
        Assignment[] links = Blocks.Where(a => a.GetKind() == BlockKind.Reference).ToArray();
        // Keyed by cell source; each list keeps links in Blocks order, which fixes the order of
        // options in the product below.
        var targets = new Dictionary<Assignment, List<Assignment>>();
        foreach (Cell3 cell in source.Items)
        {
            Assignment node = cell.GetValue(Cell3.SourceKey);
            double value = cell.GetValue(Cell3.LiteralKey);
            foreach (Assignment link in links)
            {
                var target = link.GetValue(Assignment.TargetKey) as Assignment;
                if (target != null && ReferenceEquals(target, node))
                {
                    // One negative literal on any referenced cell abandons the whole result, not
                    // just that cell.
                    if (value < 0d)
                    {
                        return result;
                    }
                    if (targets.TryGetValue(node, out List<Assignment> list))
                    {
                        list.Add(link);
                    }
                    else
                    {
                        targets[node] = new List<Assignment> { link };
                    }
                }
            }
        }
        if (!targets.Any())
        {
            return result;
        }

        // Starts with a single empty combination so the product can be built purely by extension.
        var combinations = new List<List<(Assignment, Assignment)>> { new List<(Assignment, Assignment)>() };
        foreach (KeyValuePair<Assignment, List<Assignment>> entry in targets)
        {
            // A single option needs no branching, so it is appended to every existing combination
            // in place.
            if (entry.Value.Count == 1)
            {
                foreach (var combination in combinations)
                {
                    combination.Add((entry.Key, entry.Value[0]));
                }
                continue;
            }
            // Example: source A with link a1 and source B with links b1 and b2 give
            // [(A,a1),(B,b1)] and [(A,a1),(B,b2)]; the count is the product of the list sizes.
            var expanded = new List<List<(Assignment, Assignment)>>();
            foreach (var combination in combinations)
            {
                foreach (Assignment option in entry.Value)
                {
                    // Copies the combination so that each option extends its own list.
                    var extended = new List<(Assignment, Assignment)>(combination);
                    extended.Add((entry.Key, option));
                    expanded.Add(extended);
                }
            }
            combinations = expanded;
        }

        foreach (var combination in combinations)
        {
            Assignment[] used = combination.Select(DelegateCache.Instance.FirstItem).Where(DelegateCache.Instance.IsSurfaceBody).Distinct().ToArray();
            // Accepts the combination only when every noted composite is among its keys that pass
            // IsSurfaceBody; with no noted composites, every combination is accepted.
            if (!composites.Any(c => !used.Contains(c)))
            {
                // The name is made unique in BuildingStore from the source name plus a decoded
                // suffix.
                var annotation = new Annotation2(BuildingStore, this, GetUniqueName(BuildingStore, source.GetName() + StringDecoder.GetString(994733441), 1, false, true, string.Empty), false, false, false, false, AnnotationFlags.None, false, false, false);
                foreach (Cell3 cell in source.Items)
                {
                    var anchorState = new GroupState();
                    anchorState.Anchor = cell.GetValue(Cell3.SourceKey);
                    _ = (double)cell.GetValue(Cell3.LiteralKey);
                    Cell3 added;
                    // A cell whose source has a chosen link gets that link as its entry; any other
                    // cell keeps its own source.
                    if (combination.Any(anchorState.IsFirstSame))
                    {
                        Assignment replacement = combination.Where(anchorState.IsFirstSameWithChildren).FirstOrDefault().Item2;
                        added = annotation.CreateEntry(replacement, 1d, false, false);
                    }
                    else
                    {
                        added = annotation.CreateEntry(anchorState.Anchor, 1d, false, false);
                    }
                    // Copies the source cell's literal and owner onto the new entry, which was
                    // created with 1d.
                    CopyValue(cell, added, Cell3.LiteralKey);
                    CopyValue(cell, added, CalcerBase.OwnerKey);
                }
                // Owner, value, layer and the active, visible, enabled and read-only descriptors
                // are taken from the source annotation.
                CopyValue(source, annotation, CalcerBase.OwnerKey);
                CopyValue(source, annotation, Annotation2.ValueDescriptor);
                CopyValue(source, annotation, CalcerKeys2.LayerKey);
                CopyValue(source, annotation, Annotation2.ActiveDescriptor);
                CopyValue(source, annotation, Annotation2.VisibleDescriptor);
                CopyValue(source, annotation, Annotation2.EnabledDescriptor);
                CopyValue(source, annotation, Annotation2.ReadOnlyDescriptor);
                result.Add(annotation);
            }
        }
        return result;
    }
}
