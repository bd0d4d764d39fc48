/*
 * Builds a one-line text summary of the load-case records linked to one frame plan item.
 * ResolveValues matches the object it is given against the primary keys of the vertices from
 * ItemSource. It then walks the builder's markers, entries, styled labels and sheet weights for
 * that vertex, appending one formatted piece per record. A display-state flag chooses between a
 * filtered, signed listing and a full listing that prints Item4 and adds sheet weights. FindValue
 * gives no value for typed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;


[Serializable]
internal sealed class FrameLoadSummary : NodeBase
{


    /// <summary>
    /// Passes every argument to NodeBase unchanged; the only local setup is the Context key built
    /// from 21 and a decoded string.
    /// </summary>
    internal FrameLoadSummary(ItemRegistry b, List<NodeBase> e, string i, Action m, Action<NodeBase> p, Action<NodeBase, bool, ChangeArgs> r, bool s, Action<NodeBase> x) : base(b, e, i, m, p, r, s, x)

    {

        Context = new ResourceKey(21, StringDecoder.GetString(995008165));
    }

    /// <summary>
    /// Always returns null, whatever the string or builder passed in.
    /// </summary>
    internal override object FindValue(string b, RegionBuilder2 e)
    {

        return null;
    }

    protected override IEnumerable<object> ResolveValues(ViewDisplayState b, object e, RegionBuilder2 i, object m, bool p)
    {

        // Anything that is not a NodeMerger, null included, drops through to the empty result at
        // the end.
        NodeMerger owner = e as NodeMerger;
        if (owner != null
           )
        {

            // Only the first vertex whose primary key equals the owner is used; any later match is
            // ignored.
            FramePlanItem item = ItemSource.GetVertices(i).Where(candidate => candidate.
GetPrimaryKey() == owner).FirstOrDefault();
            if (item != null
)
            {

                // Each record appends its own trailing suffix, picked by GetIsDefaultEnabled; the
                // trim near the end removes the last two characters of the final suffix.
                string text = string.Empty;
                if (b.GetShowLoadGravityOnly(
             ))
                {

                    // Gravity-only mode keeps just the records whose Item4 equals one of three
                    // decoded strings, and it does not print Item4 itself.
                    foreach ((FramePlanItem, LoadCaseElement, string, string, string, double, NamedItem) marker in i.Markers.Where(candidate => candidate.Item1 == item))
                    {

                        // The third string negates the value, and every factor is scaled by 100,
                        // so an Item6 of 0.25 prints as -25 rather than 25.
                        double sign = 1;
                        if (marker.Item4 == StringDecoder.GetString(994827259) ||
    marker.Item4 == StringDecoder.GetString(994827148) ||
    marker.Item4 == StringDecoder.GetString(994821719)
  )
                        {
                            if (marker.Item4 == StringDecoder.GetString(994821719))
                                sign = -1;
                            text += marker.Item2.ReadName() + StringDecoder.GetString(994826388) + (sign * marker.Item6 * 100).ToString() + (b.GetIsDefaultEnabled(
         ) ? StringDecoder.GetString(994827165)
   : StringDecoder.GetString(994830606));
                        }

                    }

                    // Entries carry two scaled factors, Item6 and Rest.Item1, which share the same
                    // sign; Rest.Item2 and Rest.Item3 are printed unscaled.
                    foreach ((FramePlanItem, LoadCaseElement, string, string, string, double, string, double, double, double, NamedItem) entry in i.GetEntries(item))
                    {

                        double sign = 1;
                        if (entry.Item4 == StringDecoder.GetString(994827259) ||
    entry.Item4 == StringDecoder.GetString(994827148) ||
    entry.Item4 == StringDecoder.GetString(994821719)
  )
                        {
                            if (entry.Item4 == StringDecoder.GetString(994821719))
                                sign = -1;
                            text += entry.Item2.ReadName() + StringDecoder.GetString(994827155) + entry.Rest.Item2.ToString(
                 ) + StringDecoder.GetString(994827170) + entry.Item5 + StringDecoder.GetString(994829768) + (sign * entry.Item6 * 100).ToString(
               ) + StringDecoder.GetString(994827187) + entry.Rest.Item3.ToString(
                ) + StringDecoder.GetString(994826847) + entry.Item7 + StringDecoder.GetString(994829768) + (sign * entry.Rest.Item1 * 100).ToString(
              ) + (b.GetIsDefaultEnabled(
              ) ? StringDecoder.GetString(994826863)
    : StringDecoder.GetString(994826403));
                        }

                    }

                    // Labels print Item3, Item5 and Item7 beside the signed, scaled Item6.
                    foreach ((FramePlanItem, LoadCaseElement, string, string, string, double, double, NamedItem) label in i.styledLabels.Where(candidate => candidate.Item1 == item))
                    {

                        double sign = 1;
                        if (label.Item4 == StringDecoder.GetString(994827259) ||
    label.Item4 == StringDecoder.GetString(994827148) ||
    label.Item4 == StringDecoder.GetString(994821719)
  )
                        {
                            if (label.Item4 == StringDecoder.GetString(994821719))
                                sign = -1;
                            text += label.Item2.ReadName() + StringDecoder.GetString(994826879) + label.Item3 + StringDecoder.GetString(994829768) + label.Item5 + StringDecoder.GetString(994826757) + label.Item7.ToString(
                   ) + StringDecoder.GetString(994826779) + (sign * label.Item6 * 100).ToString(
         ) + (b.GetIsDefaultEnabled(
         ) ? StringDecoder.GetString(994826792)
   : StringDecoder.GetString(994826403));
                        }

                    }

                }

                // The four blocks from here each repeat the flag test and run only in the full
                // listing, where nothing is filtered, Item4 is printed and no sign is applied.
                if (!b.GetShowLoadGravityOnly(
             ))
                {

                    foreach ((FramePlanItem, LoadCaseElement, string, string, string, double, NamedItem) marker in i.Markers.Where(candidate => candidate.Item1 == item))
                        text += marker.Item2.ReadName(
              ) + StringDecoder.GetString(994826809) + marker.Item4 + StringDecoder.GetString(994826954) + (marker.Item6 * 100).ToString(
             ) + (b.GetIsDefaultEnabled(
             ) ? StringDecoder.GetString(994826792)
 : StringDecoder.GetString(994826403));
                }

                if (!b.GetShowLoadGravityOnly(
             ))
                {

                    foreach ((FramePlanItem, LoadCaseElement, string, string, string, double, string, double, double, double, NamedItem) entry in i.GetEntries(item))
                        text += entry.Item2.ReadName() + StringDecoder.GetString(994826973) + entry.Item4 + StringDecoder.GetString(994826984) + entry.Rest.Item2.ToString(
             ) + StringDecoder.GetString(994827170) + entry.Item5 + StringDecoder.GetString(994829768) + (entry.Item6 * 100).ToString(
           ) + StringDecoder.GetString(994827187) + entry.Rest.Item3.ToString(
            ) + StringDecoder.GetString(994826847) + entry.Item7 + StringDecoder.GetString(994829768) + (entry.Rest.Item1 * 100).ToString(
          ) + (b.GetIsDefaultEnabled(
          ) ? StringDecoder.GetString(994826863)
    : StringDecoder.GetString(994826403));
                }

                if (!b.GetShowLoadGravityOnly(
             ))
                {

                    foreach ((FramePlanItem, LoadCaseElement, string, string, string, double, double, NamedItem) label in i.styledLabels.Where(candidate => candidate.Item1 == item))
                        text += label.Item2.ReadName() + StringDecoder.GetString(994826879) + label.Item4 + StringDecoder.GetString(994826954) + label.Item3 + StringDecoder.GetString(994829768) + label.Item5 + StringDecoder.GetString(994827003) + label.Item7.ToString(
           ) + StringDecoder.GetString(994829768) + (label.Item6 * 100).ToString(
         ) + (b.GetIsDefaultEnabled(
         ) ? StringDecoder.GetString(994826792)
   : StringDecoder.GetString(994826403));
                }

                if (!b.GetShowLoadGravityOnly(
             ))
                {

                    // Sheet weights appear only in the full listing, and Item3 is printed without
                    // the factor of 100.
                    foreach ((FramePlanItem, LoadCaseElement, double, string) weight in i.sheetWeights.Where(candidate => candidate.Item1 == item))
                        text += weight.Item2.ReadName() + StringDecoder.GetString(994826894) + weight.Item3 + (b.GetIsDefaultEnabled(
         ) ? StringDecoder.GetString(994827239)
   : StringDecoder.GetString(994826403));
                }

                // Text of two characters or fewer is kept whole; a vertex with no printable
                // records still returns an array holding one empty string.
                if (text.Length > 2
  )
                    text = text.Substring(0, text.Length - 2);
                return new object[] { text };
            }

        }

        // A missing owner or vertex gives an empty sequence instead of the one-element result
        // above.
        return new object[] { };
    }

}
