/*
 * Turns the tapered-section inputs held by a calculation host into one group of label/value report
 * rows. TryEvaluate reads each required value in turn and stops at the first one that is missing.
 * It looks up a scale-dependent factor through a paired data source and derives a slope-corrected
 * inertia from the section geometry. It returns a single group of fifteen pairs.
 */
using System;
using System.Collections.Generic;
using BuildingDB.DB;
using Dialogs;

[Serializable]
internal sealed class TaperedSectionRow : ValueSourceBase
{
    internal TaperedSectionRow(CalcerContext context, CalcerKey key)
        : base(context, key, false, StringDecoder.GetString(994725065))
    {
    }

    /// <summary>
    /// Reads the tapered section inputs from the host and builds the report rows.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        // A host that is not a ValuePair has no paired source, so the factor lookup at the scale
        // step runs against an EmptyDataSource with no hosts.
        ValuePair pair = host as ValuePair;
        ICalcerHost source = pair != null
            ? pair.First()
            : new EmptyDataSource(Array.Empty<ICalcerHost>());

        // A missing input gives an empty row list and true, so the caller sees a finished
        // evaluation with nothing to show, not a failure.
        if (!host.TryGetValue2(CalcerBase.Version2, out object versionValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        // The version value is only cast here; a value that cannot be converted throws at runtime
        // instead of returning false.
        _ = (EtabsVersion)(dynamic)versionValue;

        // The name is the only input whose absence returns false with a null result.
        if (!host.TryGetValue2(CalcerKeys2.ItemCountKey, out object nameValue))
        {
            result = null;
            return false;
        }
        string name = (dynamic)nameValue;

        if (!host.TryGetValue2(CalcElementBase.Shape, out object shapeValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        OperatorKind shape = (dynamic)shapeValue;

        if (!host.TryGetValue2(DeckUnfilledSection.Scale, out object scaleValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        Dimension scale = (dynamic)scaleValue;

        // The factor comes from evaluating PrimaryProperty on a pair of the paired source and the
        // scale; if that evaluation fails, the result is the same empty list as for a missing
        // input.
        if (!new ValuePair(source, scale).TryEvaluate(OperatorKind.PrimaryProperty, out object lookupValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double factor = (dynamic)lookupValue;

        if (!host.TryGetValue2(EntityRecord.Spacing, out object spacingValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double spacing = (dynamic)spacingValue;

        if (!host.TryGetValue2(DeckUnfilledSection.Thickness, out object thicknessValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double thickness = (dynamic)thicknessValue;

        if (!host.TryGetValue2(DeckUnfilledSection.Width, out object widthValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double width = (dynamic)widthValue;

        if (!host.TryGetValue2(DeckUnfilledSection.Height, out object heightValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double height = (dynamic)heightValue;

        if (!host.TryGetValue2(DeckUnfilledSection.Area, out object areaValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double area = (dynamic)areaValue;

        if (!host.TryGetValue2(DeckUnfilledSection.Inertia, out object inertiaValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double inertia = (dynamic)inertiaValue;

        if (!host.TryGetValue2(DeckUnfilledSection.Offset2, out object offsetValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double offset = (dynamic)offsetValue;

        if (!host.TryGetValue2(DeckUnfilledSection.Radius, out object radiusValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double radius = (dynamic)radiusValue;

        if (!host.TryGetValue2(DeckUnfilledSection.Length, out object lengthValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double length = (dynamic)lengthValue;

        // Slope angle of the tapered web and the slope-corrected value
        double angle = Math.Atan2(spacing - thickness, (width - height) / 2d);
        // With spacing 10, thickness 2, width 12 and height 6, the angle is atan2(8, 3), whose
        // cosine is about 0.351, so the added term is 6 / 0.351 ≈ 17.09. With area 20 the result
        // is factor × inertia × (20 − 6 + 17.09) / 20 ≈ 1.554 × factor × inertia. An area of zero
        // gives an infinite or NaN value.
        double corrected = factor * inertia
            * (area - width + height + 2d * (width - height) / (2d * Math.Cos(angle)))
            / area;

        var rows = new List<IEnumerable<(string, object[])>>();

        // The lookup's return value is ignored, so a missing or null note becomes an empty string
        // and adds nothing to the shape and scale text.
        host.TryGetValue2(EntityRecord.Note, out object noteValue);
        string note = (dynamic)noteValue;
        if (note == null)
        {
            note = string.Empty;
        }

        // This check comes after the corrected value is computed, but a missing flag still
        // discards everything and returns the empty list.
        if (!host.TryGetValue2(DeckUnfilledSection.EnabledKey, out object flagValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        bool flag = (dynamic)flagValue;
        string flagText = flag ? StringDecoder.GetString(994638380) : StringDecoder.GetString(994638367);

        // Values are added in a fixed order, with one object per label. The second geometric row
        // reports spacing minus thickness rather than the raw spacing, and the note is added to
        // the end of both the shape name and the scale text.
        rows.Add(new (string, object[])[]
        {
            (StringDecoder.GetString(994659552), new object[] { name }),
            (StringDecoder.GetString(994659568), new object[] { StringDecoder.GetString(994636398) }),
            (StringDecoder.GetString(994636400), new object[] { flagText }),
            (StringDecoder.GetString(994636289), new object[] { shape.GetName() + note }),
            (StringDecoder.GetString(994638371), new object[] { scale.ToString() + note }),
            (StringDecoder.GetString(994636498), new object[] { thickness }),
            (StringDecoder.GetString(994638540), new object[] { spacing - thickness }),
            (StringDecoder.GetString(994638553), new object[] { width }),
            (StringDecoder.GetString(994638567), new object[] { height }),
            (StringDecoder.GetString(994638478), new object[] { area }),
            (StringDecoder.GetString(994638485), new object[] { inertia }),
            (StringDecoder.GetString(994638524), new object[] { corrected }),
            (StringDecoder.GetString(994636542), new object[] { offset }),
            (StringDecoder.GetString(994636426), new object[] { radius }),
            (StringDecoder.GetString(994636432), new object[] { length })
        });

        // The result is a list with exactly one group, so a caller can tell a complete evaluation
        // from a skipped one by whether the list is empty.
        result = rows;
        return true;
    }
}
