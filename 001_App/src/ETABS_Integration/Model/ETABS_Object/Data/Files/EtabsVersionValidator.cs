/*
 * Evaluates a list of setting groups for a host node, where each group is an array of (text key,
 * argument array) pairs built from the host's sheet values. TryEvaluate needs the version value
 * and then twelve sheet values, fetched in a fixed order. If any one of them is missing, it
 * returns an empty list at once. The first group describes the column section's shape; the next
 * three groups collect numeric values, each included only when it differs from 1. Every path
 * returns true, so callers tell the outcomes apart by how many groups the result holds.
 */
namespace ETABS_Integration.Model.ETABS_Object.Data.Files
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Threading.Tasks;

    /// <summary>
    /// A value source registered against a node and key; all of its work happens in TryEvaluate.
    /// </summary>
    [global::System.Serializable]
    internal sealed class EtabsVersionValidator : global::ValueSourceBase
    {
        /// <summary>
        /// Passes the node and key straight to the base together with a fixed flag and name; the
        /// class holds no state of its own.
        /// </summary>
        internal EtabsVersionValidator
        (
            global::CalcerNode b,
            global::CalcerKey e

        )
            : base(b, e, false, StringDecoder.GetString(994725065))
        {
        }

        /// <summary>
        /// The output e is always a List of groups. On success it holds exactly four groups, in the
        /// order shape, then margin/padding/height/depth, then border/offset/width, then
        /// ratio/total/scale/weight, and any group may be empty.
        /// </summary>
        internal override bool TryEvaluate(CalcerInterop.ICalcerHost b, out object e)
        {
            object i;
            {
                if (b is ValuePair pair)
                {
                    pair.First();
                }
                else
                {
                    new EmptyDataSource(Array.Empty<CalcerInterop.ICalcerHost>());
                }
                // x is never changed, so the method returns true on every path.
                bool x = true;
                // r collects the finished groups and is handed out as e only after all four have
                // been built.
                List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>    r;
                {
                    r = new List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
                }

                // Without a version value, nothing else is read and e becomes an empty list, not
                // null.
                if (
                    b.TryGetValue2
                    (
                        CalcerBase.Version2,
                        out object versionValue
                    )
                    is false
                )
                {
                    e = new List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
                    return true;
                }
                // The dynamic conversion throws at runtime if the stored value cannot become an
                // EtabsVersion.
                BuildingDB.DB.EtabsVersion etabsVersion = (dynamic)versionValue;
                List<System.ValueTuple<string, object[]>>    p;
                {
                    // p is reused: each group starts with a new list, and the previous group has
                    // already been copied out with ToArray before that happens.
                    p = new List<System.ValueTuple<string, object[]>>();

                    // A missing title value ends evaluation with an empty list.
                    if (
                        b.TryGetValue2
                        (
                            SheetLayout.TitleCell,
                            out i
                        )
                        is false
                    )
                    {
                        e = new List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
                        return true;
                    }
                    // The title value must convert to ColumnSection2; its StatusCode supplies the
                    // shape.
                    ColumnShape shape = ((ColumnSection2)(dynamic)i).StatusCode;
                    // Each of the four known shapes adds one pair with the same key and a
                    // shape-specific argument; any other shape adds nothing, which leaves the
                    // first group empty.
                    switch (shape)
                    {
                        case ColumnShape.Rectangular:
                            p.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994801269), new object[] { StringDecoder.GetString(994681220) }));
                            break;
                        case ColumnShape.Circular:
                            p.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994801269), new object[] { StringDecoder.GetString(994681242) }));
                            break;
                        case ColumnShape.LShaped:
                            p.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994801269), new object[] { StringDecoder.GetString(994681255) }));
                            break;
                        case ColumnShape.TShaped:
                            p.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994801269), new object[] { StringDecoder.GetString(994681268) }));
                            break;
                    }
                    r.Add(p.ToArray());
                }

                {
                    p = new List<ValueTuple<string, object[]>>();

                    // From here on the same rule applies to every remaining value: if it is
                    // missing, e becomes an empty list and the method returns, dropping the groups
                    // already in r.
                    if (
                        b.TryGetValue2
                        (
                            SheetLayout.MarginCell,
                            out i
                        )
                        is false
                    )
                    {
                        e = new List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
                        return true;
                    }
                    // Only a boxed double counts. For example, margin 1.5 adds a pair whose
                    // argument is 1.5, margin 1.0 adds nothing, and a boxed int 2 is skipped
                    // because the pattern does not match.
                    if (i is double margin)
                    {
                        // The comparison with 1 is exact, so 1.0000001 counts as different and is
                        // added.
                        if (margin != 1d)
                        {
                            p.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994680906), new object[] { i }));
                        }
                    }
                    // Padding is read only after the margin check, so a missing padding also
                    // discards any margin pair already in p.
                    if (
                        b.TryGetValue2
                        (
                            SheetLayout.PaddingCell,
                            out i
                        )
                        is false
                    )
                    {
                        e = new List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
                        return true;
                    }
                    if (i is double padding)
                    {
                        if (padding != 1d)
                        {
                            p.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994680921), new object[] { i }));
                        }
                    }
                    if (
                        b.TryGetValue2
                        (
                            SheetLayout.HeightCell,
                            out i
                        )
                        is false
                    )
                    {
                        e = new List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
                        return true;
                    }
                    if (i is double height)
                    {
                        if (height != 1d)
                        {
                            p.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994680940), new object[] { i }));
                        }
                    }
                    if (
                        b.TryGetValue2
                        (
                            SheetLayout.DepthCell,
                            out i
                        )
                        is false
                    )
                    {
                        e = new List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
                        return true;
                    }
                    if (i is double depth)
                    {
                        if (depth != 1d)
                        {
                            p.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994680931), new object[] { i }));
                        }
                    }
                    // The second group holds zero to four pairs, in the order margin, padding,
                    // height, depth.
                    r.Add(p.ToArray());
                }

                {
                    // The third group covers border, offset and width under the same missing-value
                    // and not-equal-to-1 rules.
                    p = new List<ValueTuple<string, object[]>>();

                    if (
                        b.TryGetValue2
                        (
                            SheetLayout.BorderCell,
                            out i
                        )
                        is false
                    )
                    {
                        e = new System.Collections.Generic.List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
                        return true;
                    }
                    if (i is double border)
                    {
                        if (border != 1d)
                        {
                            p.Add(new System.ValueTuple<string, object[]>(StringDecoder.GetString(994680950), new object[] { i }));
                        }
                    }
                    if (
                        b.TryGetValue2
                        (
                            SheetLayout.OffsetCell,
                            out i
                        )
                        is false
                    )
                    {
                        e = new System.Collections.Generic.List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
                        return true;
                    }
                    if (i is double offset)
                    {
                        if (offset != 1d)
                        {
                            p.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994680836), new object[] { i }));
                        }
                    }
                    if (
                        b.TryGetValue2
                        (
                            SheetLayout.WidthCell,
                            out i
                        )
                        is false
                    )
                    {
                        e = new System.Collections.Generic.List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
                        return true;
                    }
                    if (i is double width)
                    {
                        if (width != 1d)
                        {
                            p.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994690869), new object[] { i }));
                        }
                    }
                    // The third group holds zero to three pairs, in the order border, offset,
                    // width.
                    r.Add(p.ToArray());
                }

                {
                    // The fourth group covers ratio, total, scale and weight under the same rules.
                    p = new List<ValueTuple<string, object[]>>();

                    if (
                        b.TryGetValue2
                        (
                            SheetLayout.RatioCell,
                            out i
                        )
                        is false
                    )
                    {
                        e = new System.Collections.Generic.List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
                        return true;
                    }
                    if (i is double ratio)
                    {
                        if (ratio != 1d)
                        {
                            p.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994680858), new object[] { i }));
                        }
                    }
                    if (
                        b.TryGetValue2
                        (
                            SheetLayout.TotalCell,
                            out i
                        )
                        is false
                    )
                    {
                        e = new System.Collections.Generic.List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
                        return true;
                    }
                    if (i is double total)
                    {
                        if (total != 1d)
                        {
                            p.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994680872), new object[] { i }));
                        }
                    }
                    if (
                        b.TryGetValue2
                        (
                            SheetLayout.ScaleCell,
                            out i
                        )
                        is false
                    )
                    {
                        e = new System.Collections.Generic.List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
                        return true;
                    }
                    if (i is double scale)
                    {
                        if (scale != 1d)
                        {
                            p.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994680894), new object[] { i }));
                        }
                    }
                    if (
                        b.TryGetValue2
                        (
                            SheetLayout.WeightCell,
                            out i
                        )
                        is false
                    )
                    {
                        e = new List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
                        return true;
                    }
                    if (i is double weight)
                    {
                        if (weight != 1d)
                        {
                            p.Add(new ValueTuple<string, object[]>(StringDecoder.GetString(994681039), new object[] { i }));
                        }
                    }
                    // For example, ratio 1, total 1, scale 0.5 and weight 1 make this group a
                    // single pair whose argument is 0.5.
                    r.Add(p.ToArray());
                }
                // This point is reached only when every value was present; e is the list r itself,
                // holding its four groups.
                e = r;
                return x;
            }
        }
    }
}
