internal sealed partial class BindingSiteCache : EvaluatorBase {
    /// <summary>
    /// Extends the base element list without changing it: four settings are read through a
    /// ValuePair built from the host and this cache, and on success one bag is appended for the
    /// section itself plus one bag for each item in every non-null bar group.
    /// </summary>
    internal override System.Collections.Generic.IEnumerable<PropertyBag> ComputeElements(Dialogs.ICalcerHost b) {
        System.Collections.Generic.List<PropertyBag> i = new System.Collections.Generic.List<PropertyBag>(base.ComputeElements(b));
        ValuePair r = new ValuePair(b, this);

        // The four lookups run in a fixed order, and any failed lookup returns only the base
        // elements, so nothing is appended unless all four settings are present.
        if (!r.TryGetValue2(baseCalcerKey, out var sectionValue))
            return i;
        SectionState s = (SectionState)sectionValue;
        if (!r.TryGetValue2(depthKey, out var xValue))
            return i;
        // The casts require the stored values to be a double for the two dimensions and a bool for
        // the flag, and a value of another type throws InvalidCastException.
        double x = (double)xValue;
        if (!r.TryGetValue2(topWidthKey, out var yValue))
            return i;
        double y = (double)yValue;
        if (!r.TryGetValue2(tensionModifierKey, out var zValue))
            return i;
        bool z = (bool)zValue;

        // A section kind that matches no case leaves m empty, so the label is then just the
        // optional prefix followed by the scaled depth.
        string m = string.Empty;
        switch (s.Kind) {
            case global::SectionKind.dje_zYGJ3RACQEV89EM_ejd:
                m = StringDecoder.GetString(994760660);
                break;
            case global::SectionKind.dje_zPDVRWEUJP89FCC_ejd:
                m = StringDecoder.GetString(994760692);
                break;
            case global::SectionKind.dje_z4NUMXCRHQ7UU_ejd:
                m = StringDecoder.GetString(994760596);
                break;
            case global::SectionKind.dje_zWHSYB2YBYNRU_ejd:
                m = StringDecoder.GetString(994804453);
                break;
            case global::SectionKind.dje_zXJ9SJGWNFZLR_ejd:
                m = StringDecoder.GetString(994760628);
                break;
        }
        // The prefix goes in front of the kind text only when the flag is true.
        if (z)
            m = StringDecoder.GetString(994833601) + m;

        // The top width is the bag's second argument, and the value string is m followed by the
        // depth times ten: for example, a depth of 2.5 appends "25".
        PropertyBag k = new PropertyBag(StringDecoder.GetString(995059556), y, new System.ValueTuple<string, string>(StringDecoder.GetString(994810521), StringDecoder.GetString(994795822)),
            new System.ValueTuple<string, string>(StringDecoder.GetString(994796021), m + (x * 10).ToString()));

        i.Add(k);

        // A null group is skipped, and a non-null group adds one bag per item, in item order.
        if (topBars != null) {
            foreach (var da in topBars.items) {
                var sec = new ValuePair(b, da);
                // The boolean results of these lookups are not checked, so each bar item must hold
                // both a start and an end value for the casts to succeed.
                sec.TryGetValue2(ElementDescriptor.DepthKey, out var startValue);
                double df = (double)startValue;
                sec.TryGetValue2(ElementDescriptor.EndValue, out var endValue);
                double de = (double)endValue;
                // Top bars use 1 as the second argument, and the value string joins a fixed
                // prefix, the start times ten, a separator and the end times ten: for example, 0.2
                // and 1.5 give 2 and 15.
                PropertyBag dd = new PropertyBag(StringDecoder.GetString(995059556), 1, new System.ValueTuple<string, string>(StringDecoder.GetString(994810521), StringDecoder.GetString(994795822)),
                    new System.ValueTuple<string, string>(StringDecoder.GetString(994796021), StringDecoder.GetString(995056078) + (df * 10).ToString() + StringDecoder.GetString(994823860) + (de * 10).ToString()));
                i.Add(dd);
            }
        }

        if (bottomBars != null) {
            foreach (var da in bottomBars.items) {
                var sec = new ValuePair(b, da);
                sec.TryGetValue2(ElementDescriptor.DepthKey, out var startValue);
                double df = (double)startValue;
                sec.TryGetValue2(ElementDescriptor.EndValue, out var endValue);
                double de = (double)endValue;
                // Bottom bars are built the same way as top bars, also with 1 as the second
                // argument.
                PropertyBag dd = new PropertyBag(StringDecoder.GetString(995059556), 1, new System.ValueTuple<string, string>(StringDecoder.GetString(994810521), StringDecoder.GetString(994795822)),
                    new System.ValueTuple<string, string>(StringDecoder.GetString(994796021), StringDecoder.GetString(995056078) + (df * 10).ToString() + StringDecoder.GetString(994823860) + (de * 10).ToString()));
                i.Add(dd);
            }
        }

        if (haunchBars != null) {
            foreach (var da in haunchBars.items) {
                var sec = new ValuePair(b, da);
                sec.TryGetValue2(ElementDescriptor.DepthKey, out var startValue);
                double df = (double)startValue;
                sec.TryGetValue2(ElementDescriptor.EndValue, out var endValue);
                double de = (double)endValue;
                // Haunch bars use 2 as the second argument, and the string is built the same way.
                PropertyBag dd = new PropertyBag(StringDecoder.GetString(995059556), 2, new System.ValueTuple<string, string>(StringDecoder.GetString(994810521), StringDecoder.GetString(994795822)),
                    new System.ValueTuple<string, string>(StringDecoder.GetString(994796021), StringDecoder.GetString(995056078) + (df * 10).ToString() + StringDecoder.GetString(994823860) + (de * 10).ToString()));
                i.Add(dd);
            }
        }

        if (compressionBars != null) {
            foreach (var da in compressionBars.items) {
                var sec = new ValuePair(b, da);
                sec.TryGetValue2(ElementDescriptor.DepthKey, out var startValue);
                double df = (double)startValue;
                sec.TryGetValue2(ElementDescriptor.EndValue, out var endValue);
                double de = (double)endValue;
                // Compression bars also use 2 as the second argument.
                PropertyBag dd = new PropertyBag(StringDecoder.GetString(995059556), 2, new System.ValueTuple<string, string>(StringDecoder.GetString(994810521), StringDecoder.GetString(994795822)),
                    new System.ValueTuple<string, string>(StringDecoder.GetString(994796021), StringDecoder.GetString(995056078) + (df * 10).ToString() + StringDecoder.GetString(994823860) + (de * 10).ToString()));
                i.Add(dd);
            }
        }

        // The list order is the base elements, then the section bag, then the top, bottom, haunch
        // and compression bars.
        return i;
    }

    [global::System.Serializable]
    internal sealed partial class ArithmeticSiteGroup : ValueSourceBase {
        /// <summary>
        /// Passes the node, the key, false and a fixed string to the base constructor, and adds no
        /// state of its own.
        /// </summary>
        internal ArithmeticSiteGroup(CalcerNode b, CalcerKey e) : base(b, e, false, StringDecoder.GetString(994725065)) {
        }
    }

}
