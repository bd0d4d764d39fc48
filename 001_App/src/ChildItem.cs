/*
 * Builds a tree node whose children are other named items, and renders it as a bordered table
 * whose shaded last column holds the node's title, depth and sorted names. The constructor
 * flattens any Breakdown arguments into direct children and sorts them. BuildItems hands back the
 * nested ChildItem children instead of expanding their subtrees. The static ProcessQueue uses
 * those returned nodes to render the tree in passes, one pass per round of newly found keys.
 * Equality and hashing depend only on the children list, so nodes with different keys or titles
 * but identical children are treated as duplicates in sets.
 */
using System.Linq;
using Aspose.Words;
using Aspose.Words.Tables;
using PrilaFens;

internal sealed class ChildItem : NamedItem, System.IEquatable<ChildItem>
{
    private string key;

    private string title;

    private int depth;

    /// <summary>
    /// Holds the flattened children, with no Breakdown entries, in sorted order after construction;
    /// SetChildren replaces the list without re-sorting.
    /// </summary>
    private System.Collections.Generic.List<NamedItem> children;

    /// <summary>
    /// Null entries in items are skipped both when collecting names and when adding children.
    /// </summary>
    public ChildItem(string key, string title, params NamedItem[] items)
    {
        // Names from every non-null item are taken before the children are added below.
        GetNames().UnionWith(items.Where((NamedItem x) => x != null).SelectMany((NamedItem x) => x.GetNames()).ToArray());
        this.key = key;
        this.title = title;
        children = new System.Collections.Generic.List<NamedItem>();
        foreach (NamedItem item in items)
        {
            if (item != null)
            {
                AddChild(item);
            }
        }
        // Sorting uses the default comparer of the NamedItem elements, so equality checks via
        // SequenceEqual depend on this order.
        SortChildren();
    }

    public ChildItem(RegionBuilder2 region, string key, string title, params NamedItem[] items) : this(key, title, items)
    {
        // Registration happens only after the chained constructor has fully built and sorted the
        // children.
        region.RegisterPageItem(this);
    }

    public int GetDepth()
    {
        return depth;
    }

    public void SetDepth(int value)
    {
        depth = value;
    }

    internal System.Collections.Generic.List<NamedItem> GetChildren()
    {
        return children;
    }

    internal void SetChildren(System.Collections.Generic.List<NamedItem> value)
    {
        children = value;
    }

    public string GetKey()
    {
        return key;
    }

    public void SetKey(string value)
    {
        key = value;
    }

    public string Title
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
        }
    }

    private void SortChildren()
    {
        children.Sort();
    }

    /// <summary>
    /// A Breakdown is never stored itself; its contents are added in its place.
    /// </summary>
    private void AddChild(NamedItem item)
    {
        if (item is Breakdown breakdown)
        {
            AddBreakdown(breakdown);
        }
        else
        {
            children.Add(item);
        }
    }

    /// <summary>
    /// Recurses through AddChild, so a Breakdown nested inside another Breakdown is flattened too.
    /// </summary>
    private void AddBreakdown(Breakdown breakdown)
    {
        System.Collections.Generic.List<NamedItem> list = breakdown.GetChildren();
        foreach (NamedItem item in list)
        {
            AddChild(item);
        }
    }

    public override string ToString()
    {
        return base.ToString();
    }

    /// <summary>
    /// With the default scope the label is every child's label joined, which recurses into nested
    /// ChildItems; any other scope gives the node's own title and depth.
    /// </summary>
    internal override string GetLabel(Scope2 mode)
    {
        if (mode == default(Scope2))
        {
            return string.Join(StringDecoder.GetString(994830606), children.Select((NamedItem c) => c.GetLabel(mode)));
        }
        return title + StringDecoder.GetString(994829768) + GetDepth();
    }

    /// <summary>
    /// Needs at least one child, because the header is written into row 0.
    /// </summary>
    internal override System.Collections.Generic.List<ChildItem> BuildItems(ReportBuilder builder, BuildContext context, bool compact, Scope2 scope)
    {
        int index;
        ChildItem child;
        System.Collections.Generic.List<ChildItem> result = new System.Collections.Generic.List<ChildItem>();
        BuildContext headerContext = context.Clone();
        BuildContext bodyContext = context.Clone();
        headerContext.SetAlignment(ParagraphAlignment.Center);
        bodyContext.SetFontSize(context.GetFontSize() - 1.0);
        // One extra leading column appears only when some child is a ChildItem, so that such rows
        // can carry a label beside their nested content.
        int offset = (children.Any((NamedItem a) => a is ChildItem) ? 1 : 0);
        // Example: three children, one of them a ChildItem, give a 3 by 3 grid, with content in
        // column 1 and the header in column 2.
        Block2[,] cells = new Block2[children.Count(), 2 + offset];
        int rowCount = cells.GetLength(0);
        int columnCount = cells.GetLength(1);
        System.Collections.Generic.List<string> headerLines = new System.Collections.Generic.List<string>();
        headerLines.Add(Title + StringDecoder.GetString(994829768) + GetDepth());
        if (GetNames().Any())
        {
            headerLines.Add(StringDecoder.GetString(994835705));
            headerLines.AddRange(GetNames().OrderBy((string xx) => xx).ToArray());
        }
        // Only row 0 of the last column gets the header; the merge range passed to the table
        // writer below spans that column over all rows.
        cells[0, 1 + offset] = new ParagraphElement(string.Join(StringDecoder.GetString(994830606), headerLines), headerContext, false, true, 0);
        for (index = 0; index < rowCount; index++)
        {
            child = children[index] as ChildItem;
            if (child != null)
            {
                ReportBuilder nestedBuilder = new ReportBuilder();
                foreach (NamedItem item in child.children)
                {
                    // Grandchildren are always built with the default scope and their returned
                    // items are discarded, so deeper levels surface only through the ChildItem
                    // added to result below.
                    item.BuildItems(nestedBuilder, bodyContext, compact, default(Scope2));
                }
                CompositeDocumentStep value = new CompositeDocumentStep(true, nestedBuilder.GetBlocks().ToArray());
                cells[index, 1] = value;
                // The nested node is returned so that a caller such as ProcessQueue can later
                // render it as its own table.
                result.Add(child);
                cells[index, 0] = new ParagraphElement(StringDecoder.GetString(994835593) + child.Title + StringDecoder.GetString(994829768) + child.GetDepth() + StringDecoder.GetString(994835602), bodyContext, !compact, true, 0);
            }
            else
            {
                ReportBuilder itemBuilder = new ReportBuilder();
                // Plain items build into their own builder, and whatever ChildItems they return
                // are passed up unchanged.
                result.AddRange(children[index].BuildItems(itemBuilder, bodyContext, compact, scope));
                CompositeDocumentStep value2 = new CompositeDocumentStep(true, itemBuilder.GetBlocks().ToArray());
                cells[index, offset] = value2;
                if (offset > 0)
                {
                    // Fills the label column for plain rows so every row has a cell there.
                    cells[index, 0] = new ParagraphElement(string.Empty, bodyContext, !compact, true, 0);
                }
            }
        }
        System.Drawing.Color[,] colors = new System.Drawing.Color[rowCount, columnCount];
        for (int row = 0; row < rowCount; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                colors[row, column] = System.Drawing.Color.White;
            }
        }
        // The last column is shaded in every row, matching the merged header cell.
        for (int row = 0; row < rowCount; row++)
        {
            colors[row, 1 + offset] = System.Drawing.Color.FromArgb(0, 191, 255);
        }
        builder.AddBlock(new TableGridWriter(cells, colors, null, 1, false, System.Drawing.Color.Black, new (int, int, int, int)[1]
        {
            (0, 1 + offset, rowCount - 1, 1 + offset)
        }, LineStyle.Single, 0.5, 0.0, false, CellVerticalAlignment.Center, false, 0.5, 0.5));
        // Adds an empty paragraph after the table to separate it from whatever follows.
        builder.AddText(string.Empty, bodyContext, true, false, 0);
        return result;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ChildItem);
    }

    /// <summary>
    /// Key, title and depth are ignored; only the ordered children are compared.
    /// </summary>
    public bool Equals(ChildItem other)
    {
        if ((object)other != null)
        {
            return children.SequenceEqual(other.children);
        }
        return false;
    }

    public override int GetHashCode()
    {
        // Summing child hashes keeps the hash consistent with Equals, since equal child sequences
        // give the same sum.
        int hash = 276365737;
        foreach (NamedItem item in children)
        {
            hash += item.GetHashCode();
        }
        return hash;
    }

    public static bool operator ==(ChildItem left, ChildItem right)
    {
        return System.Collections.Generic.EqualityComparer<ChildItem>.Default.Equals(left, right);
    }

    public static bool operator !=(ChildItem left, ChildItem right)
    {
        return !(left == right);
    }

    /// <summary>
    /// Renders the nodes in rounds: each key in queue is printed as a heading at level + 1 and its
    /// nodes are built, and the ChildItems they return form the next round.
    /// </summary>
    internal static void ProcessQueue(ReportBuilder builder, BuildContext context, bool full, System.Collections.Generic.List<string> queue, System.Collections.Generic.HashSet<ChildItem> items, int level)
    {
        // Processed keys persist across rounds, so each key is rendered at most once even if it
        // reappears later.
        System.Collections.Generic.List<string> processed = new System.Collections.Generic.List<string>();
        do
        {
            System.Collections.Generic.List<ChildItem> found = new System.Collections.Generic.List<ChildItem>();
            while (queue.dnb())
            {
                string text = queue[0];
                queue.RemoveAt(0);
                if (!processed.Contains(text))
                {
                    processed.Add(text);
                    // A key with no matching node still gets the trailing empty paragraph below
                    // but no heading.
                    if (items.Any((ChildItem a) => a.GetKey() == text))
                    {
                        builder.AddText(text, context, true, true, level + 1);
                        builder.AddText(string.Empty, context, true, true, 0);
                        ChildItem[] matches = (from entry in items
                                               where entry.GetKey() == text
                                               select entry).ToArray();
                        foreach (ChildItem match in matches)
                        {
                            // full selects scope 0, which is the default, otherwise scope 1.
                            found.AddRange(match.BuildItems(builder, context, true, (Scope2)(full ? 0 : 1)));
                        }
                    }
                    builder.AddText(string.Empty, context, true, false, 0);
                }
            }
            items.UnionWith(found.Distinct());
            // Removes every node whose key has already been rendered, including the ones just
            // handled, so only newly reached keys remain.
            items.ExceptWith((from df in items
                              where processed.Contains(df.GetKey())
                              select df).ToArray());
            // Rebuilds the set from a depth-ordered sequence before the next queue is derived from
            // it.
            items = new System.Collections.Generic.HashSet<ChildItem>((from a in items
                                                                       orderby a.GetDepth()
                                                                       select a).ToArray());
            // Several nodes sharing a key give a single queue entry, and all of them are rendered
            // under one heading in the next round.
            queue = new System.Collections.Generic.List<string>((from entry in items
                                                                 select entry.GetKey()).Distinct().ToArray());
        }
        while (queue.dnb());
    }
}
