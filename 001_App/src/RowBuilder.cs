/*
 * Builds one table row describing a ribbed or one-way shell element from values read off a
 * calculation host. TryEvaluate reads a version, item count, shape, spacing, slab thickness, top
 * and bottom stem widths, two rib spacings, a one-way flag and a linked configuration, in that
 * fixed order, converting each through dynamic. If a value is missing, evaluation stops at that
 * point: a missing item count reports failure, and any other missing value reports success with an
 * empty row list. When every value is present, the result is a list holding one row of named
 * cells, and the one-way flag picks the cell layout.
 */
using System;
using System.Collections.Generic;
using BuildingDB.DB;
using Dialogs;

[Serializable]
internal sealed class RowBuilder : EtabsTableBase
{
    internal RowBuilder(CalcerNode checker, CalcerKey key) : base(checker, key, false, StringDecoder.GetString(994725065))
    {
    }

    /// <summary>
    /// The result is a list of rows, where each row is a sequence of column names paired with value
    /// arrays. The method returns false only when the item count is absent.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        double bottom, length;
        string modeLabel;
        double spacing, offset, top, scale;
        string label;
        if (host is ValuePair pair) pair.First();
        else new EmptyDataSource(Array.Empty<ICalcerHost>());
        string itemCount;
        OperatorKind shape;
        bool isUniform;
        bool Load = true;
        // A missing version gives success with no rows, so the caller gets nothing to add instead
        // of an error.
        if (!host.TryGetValue2(CalcerBase.Version2, out object versionValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        // Each dynamic conversion like this one throws at run time if the stored value cannot
        // convert to the target type; it does not return false.
        EtabsVersion version = (dynamic)versionValue;
        // This is the only lookup whose absence returns false. In that case the result is left at
        // its default, null.
        if (!host.TryGetValue2(CalcerKeys2.ItemCountKey, out object itemCountValue))
        {
            result = default;
            return false;
        }
        itemCount = (dynamic)itemCountValue;
        if (!host.TryGetValue2(CalcElementBase.Shape, out object shapeValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        shape = (dynamic)shapeValue;
        if (!host.TryGetValue2(EntityRecord.Spacing, out object spacingValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        spacing = (dynamic)spacingValue;
        if (!host.TryGetValue2(CurvedEntity.SlabThickness, out object offsetValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        offset = (dynamic)offsetValue;
        if (!host.TryGetValue2(CurvedEntity.StemWidthTop, out object topValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        top = (dynamic)topValue;
        if (!host.TryGetValue2(CurvedEntity.StemWidthBottom, out object bottomValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        bottom = (dynamic)bottomValue;
        if (!host.TryGetValue2(CurvedEntity.RibSpacing1, out object lengthValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        length = (dynamic)lengthValue;
        if (!host.TryGetValue2(CurvedEntity.RibSpacing2, out object scaleValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        scale = (dynamic)scaleValue;
        if (!host.TryGetValue2(CurvedEntity.OneWay, out object isUniformValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        isUniform = (dynamic)isUniformValue;
        if (!host.TryGetValue2(CalcElementBase.LinkedItemsDescriptor, out object configValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        ConfigRecord config = (dynamic)configValue;
        modeLabel = string.Empty;
        // APTL and aptm map to the same label. Any ShellKind not listed here leaves modeLabel as
        // the empty string.
        switch (config.Kind)
        {
            case ShellKind.APTL:
                modeLabel = StringDecoder.GetString(994636362);
                break;
            case ShellKind.aptm:
                modeLabel = StringDecoder.GetString(994636362);
                break;
            case ShellKind.atpm:
                modeLabel = StringDecoder.GetString(994660177);
                break;
            case ShellKind.byu:
                modeLabel = StringDecoder.GetString(994659474);
                break;
        }

        // The success flag of this lookup is ignored. A null note is replaced by an empty string,
        // so the shape cell shows the shape's display name alone.
        host.TryGetValue2(EntityRecord.Note, out object noteValue);
        label = (dynamic)noteValue;
        if (label == null)
            label = string.Empty;
        List<IEnumerable<(string, object[])>> rows = new List<IEnumerable<(string, object[])>>();
        // The two layouts share their first four cells and the spacing, thickness and stem-width
        // cells. They differ in the fifth cell's fixed text and in the rib cells: a one-way row
        // puts RibSpacing1 under one column and ends with a constant 1, while a two-way row puts
        // RibSpacing1 and RibSpacing2 under two other column names.
        if (isUniform)
        {
            rows.Add(new[]
            {
                (StringDecoder.GetString(994659552), new object[]{itemCount}),
                (StringDecoder.GetString(994659568), new object[]{StringDecoder.GetString(994625941)}),
                (StringDecoder.GetString(994687650), new object[]{shape.GetDisplayName() + label}),
                (StringDecoder.GetString(994659457), new object[]{modeLabel}),
                (StringDecoder.GetString(994685784), new object[]{StringDecoder.GetString(994625966)}),
                (StringDecoder.GetString(994625981), new object[]{spacing}),
                (StringDecoder.GetString(994659517), new object[]{offset}),
                (StringDecoder.GetString(994625614), new object[]{top}),
                (StringDecoder.GetString(994625620), new object[]{bottom}),
                (StringDecoder.GetString(994625663), new object[]{length}),
                (StringDecoder.GetString(994625546), new object[]{1})
            });
        }
        else
        {
            rows.Add(new[]
            {
                (StringDecoder.GetString(994659552), new object[]{itemCount}),
                (StringDecoder.GetString(994659568), new object[]{StringDecoder.GetString(994625941)}),
                (StringDecoder.GetString(994687650), new object[]{shape.GetDisplayName() + label}),
                (StringDecoder.GetString(994659457), new object[]{modeLabel}),
                (StringDecoder.GetString(994685784), new object[]{StringDecoder.GetString(994742258)}),
                (StringDecoder.GetString(994625981), new object[]{spacing}),
                (StringDecoder.GetString(994659517), new object[]{offset}),
                (StringDecoder.GetString(994625614), new object[]{top}),
                (StringDecoder.GetString(994625620), new object[]{bottom}),
                (StringDecoder.GetString(994625582), new object[]{length}),
                (StringDecoder.GetString(994625588), new object[]{scale})
            });
        }

        // Load is never set to false, so reaching this point always returns true with exactly one
        // row.
        result = rows;
        return Load;
    }
}
