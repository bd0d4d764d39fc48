/*
 * Sets per-entry active flags and links nearby annotations for the command's build passes.
 * ApplyCalcRules treats only the last entry specially, comparing its header with
 * WinMain.winMainThis._points[7]. LinkRelatedItems groups annotations per container. The Is*
 * predicates forward to IsSingleValueRow or MatchesCheckState.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PrilaFens;
using static PrilaFens.WinMain;


internal sealed partial class AnnotationToolCommand : EntityBase
{
    private void ApplyCalcRules(BuildOptions options)
    {
        int i = 0;
        foreach (CalcEntry entry in Entries)
        {
            i++;
            string label = entry.GetCalcerValue(CalcEntry.Header);
            // i is 1-based, so with 3 entries only the third can reach this branch, and only when
            // its header matches.
            if (i == Entries.GetCount() && WinMain.winMainThis._points[7] == label)
            {
                if (entry.GetCalcerValue(CalcEntry.IsActive))
                {
                    entry.SetCalcerLiteral(CalcEntry.IsActive, false, false);
                }
            }
            else
            {
                if (!entry.GetCalcerValue(CalcEntry.IsActive))
                {
                    // Every other entry that is not active gets SetCalcerLiteral with a final
                    // true.
                    entry.SetCalcerLiteral(CalcEntry.IsActive, false, true);
                }
            }
        }
    }

    private void LinkRelatedItems(BuildOptions e)
    {
        if (IsInSubDialogsAlllll)
        {
            return;
        }
        foreach (BuildingElement d in Containers)
        {
            List<Annotation> f = new List<Annotation>();
            // Without a building, nothing is linked; f restarts for each container.
            if (WinMain.MBuilding != null)
            {
                SceneObject[] n = d.PickElemname().Where(b => b is Annotation).ToArray();
                for (int i = 0; i < n.Length; i++)
                {
                    Annotation g = (Annotation)n[i];
                    // Annotations already added as a neighbour are not used again as a seed within
                    // this container.
                    if (!f.Contains(g))
                    {
                        f.Add(g);
                        foreach (Annotation q in d.PickElemname().Where(b => b is Annotation && b != g && g.PointInRangeWithAll(b)).ToArray())
                        {
                            f.Add(q);
                            g.LinkTo(q);
                        }
                    }
                }
            }
        }
    }

    private bool IsEnabled(Assignment g)
    {
        return IsSingleValueRow(g);
    }

    private bool IsEnabledByDefault(Assignment g)
    {
        // null is the default state; true and false are forced on and off.
        return MatchesCheckState(g, null);
    }
    private bool IsForcedOn(Assignment g)
    {
        return MatchesCheckState(g, true);
    }
    private bool IsForcedOff(Assignment g)
    {
        return MatchesCheckState(g, false);
    }
}
