/*
 * Turns values read from a calculation host into one labelled result row for a slab check. Start
 * reads the version, an item-count text, the bar layout, cover, section width and depth, three
 * rebar selections and an option flag. It then reads rebar data through ValuePair lookups that
 * pair the host with each rebar. Bar counts are either taken as stored or computed from spacing.
 * Most missing inputs end the call with true and an empty list; a missing item-count key instead
 * gives false and null.
 */
using System;
using System.Collections.Generic;
using BuildingDB.DB;
using Dialogs;

[Serializable]
internal sealed class SlabChk : FullResultTask
{
    /// <summary>
    /// Passes the design and launcher to the base task with a fixed false flag and the caption
    /// "Slab Chk"; the class keeps no state of its own.
    /// </summary>
    internal SlabChk(SlabDesign b, ETABSLauncher e) : base(b, e, false, "Slab Chk")
    {

    }

    /// <summary>
    /// The output goes out through e as a list of rows, where each row is a sequence of (field
    /// name, value array) tuples; a call that reaches the end adds exactly one row.
    /// </summary>
    internal override bool Start(ICalcerHost b, out object e)
    {
        // The host is used only to resolve per-rebar values; when b is not a ValuePair, an
        // EmptyDataSource with no members takes its place.
        ICalcerHost host;
        ValuePair pair = b as ValuePair;
        if (pair != null)
        {
            host = pair.First();
        }
        else
        {
            host = new EmptyDataSource(Array.Empty<ICalcerHost>());
        }

        // Nothing below changes this, so a call that reaches the end returns true.
        bool result = true;

        // A missing version is not a failure here: the caller gets success with an empty list and
        // no row.
        if (!b.TryGetValue2(CalcerBase.Version2, out object versionValue))
        {
            e = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        // The dynamic cast converts at run time, so a stored value of an incompatible type throws
        // rather than returning false.
        EtabsVersion version = (EtabsVersion)(dynamic)versionValue;

        // This is the only lookup whose absence returns false and leaves e null.
        if (!b.TryGetValue2(CalcerKeys2.ItemCountKey, out object metricValue))
        {
            e = null;
            return false;
        }
        // This text is copied into every row under "metric".
        string s = (string)(dynamic)metricValue;

        // The stored counts are required even when counts are computed, although only the
        // non-computed branches print them.
        if (!b.TryGetValue2(ColumnDesign.BarsAlongDepth, out object barsAlongDepthValue))
        {
            e = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double barsAlongDepth = (double)(dynamic)barsAlongDepthValue;

        if (!b.TryGetValue2(ColumnDesign.BarsAlongWidth, out object barsAlongWidthValue))
        {
            e = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double barsAlongWidth = (double)(dynamic)barsAlongWidthValue;

        if (!b.TryGetValue2(ColumnDesign.ComputeBarCount, out object computeBarCountValue))
        {
            e = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        bool computeBarCount = (bool)(dynamic)computeBarCountValue;

        // The spacings stay 0 unless computeBarCount is true, so the two spacing keys are required
        // only in that case.
        double spacingAlongWidth = 0, spacingAlongDepth = 0;
        if (computeBarCount)
        {
            if (!b.TryGetValue2(ColumnDesign.SpacingAlongWidth, out object spacingAlongWidthValue))
            {
                e = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            spacingAlongWidth = (double)(dynamic)spacingAlongWidthValue;

            if (!b.TryGetValue2(ColumnDesign.SpacingAlongDepth, out object spacingAlongDepthValue))
            {
                e = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            spacingAlongDepth = (double)(dynamic)spacingAlongDepthValue;
        }

        if (!b.TryGetValue2(ColumnDesign.Cover, out object coverValue))
        {
            e = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double cover = (double)(dynamic)coverValue;

        if (!b.TryGetValue2(AngleKeys.Width, out object widthValue))
        {
            e = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double width = (double)(dynamic)widthValue;

        if (!b.TryGetValue2(AngleKeys.Depth, out object depthValue))
        {
            e = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double depth = (double)(dynamic)depthValue;

        if (!b.TryGetValue2(ColumnDesign.MainRebar, out object mainRebarValue))
        {
            e = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        Rebar mainRebar = (Rebar)(dynamic)mainRebarValue;

        if (!b.TryGetValue2(ColumnDesign.SecondaryRebar, out object secondaryRebarValue))
        {
            e = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        Rebar secondaryRebar = (Rebar)(dynamic)secondaryRebarValue;

        if (!b.TryGetValue2(ColumnDesign.TieRebar, out object tieRebarValue))
        {
            e = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        Rebar tieRebar = (Rebar)(dynamic)tieRebarValue;

        if (!b.TryGetValue2(ColumnDesign.Option, out object optionValue))
        {
            e = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        bool option = (bool)(dynamic)optionValue;

        var results = new List<IEnumerable<(string, object[])>>();

        // The default-version branch reads only the main and tie diameters, so the secondary rebar
        // selection is fetched but not used here.
        if (version == default(EtabsVersion))
        {
            // Each lookup wraps the host and a single rebar in a new ValuePair, so Diameter
            // resolves against that rebar; if the lookup fails, the call still returns success
            // with no row.
            if (!new ValuePair(host, mainRebar).TryGetValue(Rebar.Diameter, out object mainDiameterValue))
            {
                e = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            double mainDiameter = (double)(dynamic)mainDiameterValue;

            if (!new ValuePair(host, tieRebar).TryGetValue(Rebar.Diameter, out object tieDiameterValue))
            {
                e = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            double tieDiameter = (double)(dynamic)tieDiameterValue;

            if (computeBarCount)
            {
                // The count is 1 plus the ceiling of 99% of the clear length divided by spacing,
                // where the clear length is the size minus twice (cover + tie diameter + half the
                // main diameter). Example: width 50, cover 3, tie 0.8, main 1.6 gives an offset of
                // 4.6 and a clear length of 40.8; 0.99 × 40.8 / 15 = 2.69, the ceiling is 3, and
                // the count is 4. With double division, a zero spacing yields an infinite count,
                // not an exception.
                double countAlongWidth = 1d + Math.Ceiling(0.99 * (width - 2d * (cover + tieDiameter + mainDiameter / 2d)) / spacingAlongWidth);
                double countAlongDepth = 1d + Math.Ceiling(0.99 * (depth - 2d * (cover + tieDiameter + mainDiameter / 2d)) / spacingAlongDepth);

                // The counts are joined into one text field, the edge offset cover + tie + main/2
                // is written as a number, and the option flag becomes "Sim" or "Não".
                results.Add(new (string, object[])[]
                {
                    ("metric", new object[]{s}),
                    ("checkName", new object[]{"Áreas"}),
                    (StringDecoder.GetString(995058576), new object[]{StringDecoder.GetString(995050012) + countAlongWidth.ToString() + StringDecoder.GetString(994836406) + countAlongDepth.ToString()}),
                    ("resultPart", new object[]{"Pavimento:"}),
                    (StringDecoder.GetString(995058256), new object[]{cover + tieDiameter + mainDiameter / 2d}),
                    (StringDecoder.GetString(995073896), new object[]{mainRebar.Caption()}),
                    ("isFirstSlab", new object[]{option ? "Sim" : "Não"})
                });
            }
            else
            {
                // This row matches the computed one except that the user-stored counts are printed
                // unchanged.
                results.Add(new (string, object[])[]
                {
                    ("metric", new object[]{s}),
                    ("checkName", new object[]{"Áreas"}),
                    (StringDecoder.GetString(995058576), new object[]{StringDecoder.GetString(995050012) + barsAlongWidth.ToString() + StringDecoder.GetString(994836406) + barsAlongDepth.ToString()}),
                    ("resultPart", new object[]{"Pavimento:"}),
                    (StringDecoder.GetString(995058256), new object[]{cover + tieDiameter + mainDiameter / 2d}),
                    (StringDecoder.GetString(995073896), new object[]{mainRebar.Caption()}),
                    ("isFirstSlab", new object[]{option ? "Sim" : "Não"})
                });
            }
        }
        else
        {
            // This branch also needs the kind of the main and tie rebars and the secondary
            // diameter. A failure at any of these lookups ends the call with an empty success.
            if (!new ValuePair(host, mainRebar).TryGetValue(Rebar.Kind, out object mainKindValue))
            {
                e = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            OperatorKind mainKind = (OperatorKind)(dynamic)mainKindValue;

            if (!new ValuePair(host, tieRebar).TryGetValue(Rebar.Kind, out object tieKindValue))
            {
                e = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            OperatorKind tieKind = (OperatorKind)(dynamic)tieKindValue;

            if (!new ValuePair(host, mainRebar).TryGetValue(Rebar.Diameter, out object mainDiameterValue))
            {
                e = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            double mainDiameter = (double)(dynamic)mainDiameterValue;

            if (!new ValuePair(host, secondaryRebar).TryGetValue(Rebar.Diameter, out object secondaryDiameterValue))
            {
                e = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            double secondaryDiameter = (double)(dynamic)secondaryDiameterValue;

            if (!new ValuePair(host, tieRebar).TryGetValue(Rebar.Diameter, out object tieDiameterValue))
            {
                e = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            double tieDiameter = (double)(dynamic)tieDiameterValue;

            // Each area is the cross-section of a round bar, πd²/4; for example, a diameter of 1.6
            // gives π × 2.56 / 4 ≈ 2.01.
            double mainArea = Math.PI * mainDiameter * mainDiameter / 4d;
            double secondaryArea = Math.PI * secondaryDiameter * secondaryDiameter / 4d;
            double tieArea = Math.PI * tieDiameter * tieDiameter / 4d;

            // The three extra values are required only in this branch and are copied into the row
            // unchanged.
            if (!b.TryGetValue2(ColumnDesign.ExtraValue1, out object extraValue1Value))
            {
                e = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            double extraValue1 = (double)(dynamic)extraValue1Value;

            if (!b.TryGetValue2(ColumnDesign.ExtraValue2, out object extraValue2Value))
            {
                e = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            double extraValue2 = (double)(dynamic)extraValue2Value;

            if (!b.TryGetValue2(ColumnDesign.ExtraValue3, out object extraValue3Value))
            {
                e = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            double extraValue3 = (double)(dynamic)extraValue3Value;

            if (computeBarCount)
            {
                // This uses the same count formula as the default-version branch, including the
                // 0.99 factor and the offset to the main bar centre.
                double countAlongWidth = 1d + Math.Ceiling(0.99 * (width - 2d * (cover + tieDiameter + mainDiameter / 2d)) / spacingAlongWidth);
                double countAlongDepth = 1d + Math.Ceiling(0.99 * (depth - 2d * (cover + tieDiameter + mainDiameter / 2d)) / spacingAlongDepth);

                // Unlike the default-version row, this one adds the described rebar kinds, takes
                // the check name from decoded text, writes the cover alone instead of the combined
                // offset, and appends the three areas and the three extra values.
                results.Add(new (string, object[])[]
                {
                    ("metric", new object[]{s}),
                    (StringDecoder.GetString(995058276), new object[]{mainKind.Describe()}),
                    (StringDecoder.GetString(995058290), new object[]{tieKind.Describe()}),
                    ("checkName", new object[]{StringDecoder.GetString(994801481)}),
                    (StringDecoder.GetString(995058576), new object[]{StringDecoder.GetString(995050012) + countAlongWidth.ToString() + StringDecoder.GetString(994836406) + countAlongDepth.ToString()}),
                    ("resultPart", new object[]{"Pavimento:"}),
                    ("isFirstSlab", new object[]{option ? "Sim" : "Não"}),
                    (StringDecoder.GetString(995058256), new object[]{cover}),
                    (StringDecoder.GetString(995058197), new object[]{mainArea}),
                    (StringDecoder.GetString(995050007), new object[]{secondaryArea}),
                    (StringDecoder.GetString(995058215), new object[]{tieArea}),
                    (StringDecoder.GetString(995058226), new object[]{extraValue1}),
                    (StringDecoder.GetString(995050019), new object[]{extraValue2}),
                    (StringDecoder.GetString(995050185), new object[]{extraValue3})
                });
            }
            else
            {
                // This is the same layout as the computed row, with the stored counts in place of
                // the computed ones.
                results.Add(new (string, object[])[]
                {
                    ("metric", new object[]{s}),
                    (StringDecoder.GetString(995058276), new object[]{mainKind.Describe()}),
                    (StringDecoder.GetString(995058290), new object[]{tieKind.Describe()}),
                    ("checkName", new object[]{StringDecoder.GetString(994801481)}),
                    (StringDecoder.GetString(995058576), new object[]{StringDecoder.GetString(995050012) + barsAlongWidth.ToString() + StringDecoder.GetString(994836406) + barsAlongDepth.ToString()}),
                    ("resultPart", new object[]{"Pavimento:"}),
                    ("isFirstSlab", new object[]{option ? "Sim" : "Não"}),
                    (StringDecoder.GetString(995058256), new object[]{cover}),
                    (StringDecoder.GetString(995058197), new object[]{mainArea}),
                    (StringDecoder.GetString(995050007), new object[]{secondaryArea}),
                    (StringDecoder.GetString(995058215), new object[]{tieArea}),
                    (StringDecoder.GetString(995058226), new object[]{extraValue1}),
                    (StringDecoder.GetString(995050019), new object[]{extraValue2}),
                    (StringDecoder.GetString(995050185), new object[]{extraValue3})
                });
            }
        }

        // Every path that gets here has added exactly one row, so the list always holds a single
        // entry.
        e = results;
        return result;
    }
}
