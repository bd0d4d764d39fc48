/*
 * Computes, for a host, a list holding one sequence of seven named literal groups built from the
 * host's version, caption, element, diameter and optional name suffix. TryEvaluate reads these
 * values in order and stops early. A missing caption yields false with a null result. A missing
 * version, element or diameter, or an element that is not a ConvertedValue, yields true with an
 * empty list. The version then picks which of two entry layouts is used.
 */
#nullable disable
using BuildingDB.DB;
using Dialogs;
using System;
using System.Collections.Generic;

[Serializable]
internal sealed class SectionCommandCalcer : ComputedCalcer
{
    internal SectionCommandCalcer(CalcerNode owner, CalcerProperty property)
        : base(owner, property, false, StringDecoder.GetString(994725065))
    {
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        double diameter;
        string suffix;
        OperatorKind element;
        List<IEnumerable<(string name, object[] literal)>> list;
        string caption;
        string text2;
        // Each (dynamic) cast converts at run time, so a stored value of a type that cannot be
        // converted throws a binder exception instead of taking the empty-list path.
        if (!host.TryGetValue2(CalcerBase.Version2, out object versionValue))
        {
            result = new List<IEnumerable<(string name, object[] literal)>>();
            return true;
        }
        EtabsVersion etabsVersion = (EtabsVersion)(dynamic)versionValue;
        if (!host.TryGetValue2(CalcerKeys2.ItemCountKey, out object captionValue))
        {
            result = null;
            return false;
        }
        caption = (string)(dynamic)captionValue;
        if (!host.TryGetValue2(ColumnSummary.Element, out object elementValue))
        {
            result = new List<IEnumerable<(string name, object[] literal)>>();
            return true;
        }
        element = (OperatorKind)(dynamic)elementValue;
        if (!((object)element is ConvertedValue))
        {
            result = new List<IEnumerable<(string name, object[] literal)>>();
            return true;
        }
        if (!host.TryGetValue2(Contour.Diameter, out object diameterValue))
        {
            result = new List<IEnumerable<(string name, object[] literal)>>();
            return true;
        }
        diameter = (double)(dynamic)diameterValue;
        // The suffix is optional, so the return value is ignored. A null suffix becomes empty, so
        // an element whose display name is X and that has no suffix gives just X.
        host.TryGetValue2(ColumnSummary.NameInfo, out object suffixValue);
        suffix = (string)(dynamic)suffixValue;
        if (suffix == null)
        {
            suffix = string.Empty;
        }
        list = new List<IEnumerable<(string name, object[] literal)>>();
        // The default version puts the element name plus suffix second. Any other version puts the
        // text2 string second and the element third, and several entry names differ. Both layouts
        // start with the caption and repeat the diameter in their last two entries.
        if (etabsVersion == default(EtabsVersion))
        {
            IEnumerable<(string, object[])> item = new (string, object[])[]
            {
                (StringDecoder.GetString(994659552), new object[] { caption }),
                (StringDecoder.GetString(994687650), new object[] { element.GetDisplayName() + suffix }),
                (StringDecoder.GetString(994659568), new object[] { StringDecoder.GetString(994742265) }),
                (StringDecoder.GetString(994801269), new object[] { StringDecoder.GetString(994660193) }),
                (StringDecoder.GetString(994660213), new object[] { StringDecoder.GetString(994660101) }),
                (StringDecoder.GetString(994660121), new object[] { diameter }),
                (StringDecoder.GetString(994718264), new object[] { diameter })
            };
            list.Add(item);
        }
        else
        {
            text2 = StringDecoder.GetString(994742265);
            IEnumerable<(string, object[])> item2 = new (string, object[])[]
            {
                (StringDecoder.GetString(994659552), new object[] { caption }),
                (StringDecoder.GetString(994659568), new object[] { text2 }),
                (StringDecoder.GetString(994687650), new object[] { element.GetDisplayName() + suffix }),
                (StringDecoder.GetString(994659457), new object[] { StringDecoder.GetString(994660112) }),
                (StringDecoder.GetString(994685784), new object[] { StringDecoder.GetString(994742265) }),
                (StringDecoder.GetString(994659517), new object[] { diameter }),
                (StringDecoder.GetString(994660169), new object[] { diameter })
            };
            list.Add(item2);
        }
        result = list;
        return true;
    }
}
