/*
 * Builds one row per id, each holding a summed value and two summed moments. The first constructor
 * computes rows from raw data: for each cache item it walks the matching records and then the
 * matching inputs, and multiplies the share, the factor and one per-input quantity. The second
 * constructor merges the rows of several region layouts by id and shifts their moments by the
 * difference between each region's layout size and the given width and height. Both constructors
 * set Width, Height and rows, but only the first sets MaxX, MaxY and MaxZ.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#nullable disable

internal sealed class ElementTotals
{
    internal double Width;

    internal double Height;

    internal double MaxX;

    internal double MaxY;

    internal double MaxZ;

    internal
        List<(string ID, double val, double momentX, double momentY)>
        rows = [];

    public ElementTotals(
        double width, double height,
        IEnumerable<ValuationInputs> inputs,
        IEnumerable<CacheItem> cacheItems,
        IEnumerable<ItemRecord> records)
    {
        Width = width;
        Height = height;
        // Max has no element to return on an empty sequence, so an empty inputs sequence throws
        // here.
        MaxX = inputs.Max(input => input.Bounds.X);

        MaxY = inputs.Max(input => input.Bounds.Y);

        MaxZ = inputs.Max(input => input.Bounds.Z);

        ItemRecord record;
        ValueTuple<string, double> share;
        ValuationInputs current;
        ValueTuple<string, double> factor;
        foreach (var cacheItem in cacheItems)
        {
            double total = 0d;
            double momentX = 0d;
            double momentY = 0d;
            foreach (var candidate in records)
            {
                record = candidate;

                // When no entry matches, FirstOrDefault yields the default tuple, whose Item2 is
                // 0. The check below then skips the record. When several entries match, only the
                // first counts.
                share = cacheItem.Items.Where(item => item.Item1 == record.Name).FirstOrDefault();

                if (share.Item2 != 0d)
                {
                    foreach (var input in inputs)
                    {
                        current = input;

                        // The same rule applies here: a missing or zero factor for this input adds
                        // nothing, and only the first entry with a matching name is used.
                        factor = record.Items.Where(item => item.Item1 == current.Name).FirstOrDefault();
                        if (factor.Item2 != 0d)
                        {
                            // For example, share 0.5, factor 2 and Price 10 add 10 to total. The
                            // two moments use the same product, scaled by Depth and Height.
                            total += share.Item2 * factor.Item2 * current.Price;
                            momentX += share.Item2 * factor.Item2 * current.Depth;
                            momentY += share.Item2 * factor.Item2 * current.Height;
                        }
                    }
                }
            }

            // A cache item that matches nothing still gets a row, with all sums at zero. Cache
            // items with the same name give separate rows.
            rows.Add((cacheItem.Name, total, momentX, momentY));
        }
    }

    public ElementTotals(
        double width, double height,
        IEnumerable<RegionBuilder> regions,
        IEnumerable<string> ids)
    {
        Width = width;
        Height = height;

        foreach (string id in ids)
        {
            double total = 0d;
            double momentX = 0d;
            double momentY = 0d;

            foreach (var region in regions)
            {
                foreach (var row in
                    region.Layout.rows.Where(match => match.ID == id))
                {
                    total += row.val;
                    // The moments are shifted into the combined frame. For example, val 3, momentX
                    // 5, layout Height 10 and height 4 give 5 - 3*6 = -13. momentY is shifted with
                    // the opposite sign and uses Width.
                    momentX += row.momentX - row.val * (region.Layout.Height - height);
                    momentY += row.momentY + row.val * (region.Layout.Width - width);
                }
            }
            // An id that no region has gets a row of zeros.
            rows.Add((id, total, momentX, momentY));
        }
    }
}
