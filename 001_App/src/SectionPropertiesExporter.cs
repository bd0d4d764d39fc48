/*
 * Reads a fixed set of section values from a calculation host and turns them into rows of name and
 * argument-array pairs. Each row is one sequence of pairs. TryEvaluate looks the values up in a
 * fixed order. Most missing values end evaluation early with an empty list and a true result. The
 * layout of the output depends on whether the version value equals its type's default.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal sealed class SectionPropertiesExporter : ValueSourceBase
{
    /// <summary>
    /// Passes the same base arguments as EmptyPropertiesExporter's constructor.
    /// </summary>
    internal SectionPropertiesExporter(CalcerContext b, CalcerKey e)
        : base(b, e, false, StringDecoder.GetString(994725065))
    {
    }

    internal override bool TryEvaluate(Dialogs.ICalcerHost b, out object e)
    {
        ValuePair pair = b as ValuePair;
        string text;
        bool flag = true;
        if (pair != null)
        {
            pair.First();
        }
        else
        {
            new EmptyDataSource(Array.Empty<Dialogs.ICalcerHost>());
        }
        // A missing version still counts as success, with no rows, so callers cannot tell it apart
        // from an empty result.
        if (!b.TryGetValue2(CalcerBase.Version2, out var val))
        {
            e = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        // Each read value is converted through dynamic. A stored value of an incompatible type
        // therefore throws at run time instead of taking the empty-list path.
        BuildingDB.DB.EtabsVersion etabsVersion = (dynamic)val;
        // The item-count lookup is the only one whose absence reports failure: the out value is
        // null and the result is false.
        if (!b.TryGetValue2(CalcerKeys2.ItemCountKey, out val))
        {
            e = null;
            return false;
        }
        // This value opens every row built below, always under the same pair name.
        text = (dynamic)val;
        if (!b.TryGetValue2(CalcElementBase.Shape, out val))
        {
            e = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        OperatorKind sectionUnit = (dynamic)val;
        if (!b.TryGetValue2(EntityRecord.CaptionCalcer, out val))
        {
            e = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double depCyHigth = (dynamic)val;
        if (!b.TryGetValue2(DeckSolidSection.WindowLiteral, out val))
        {
            e = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double depCyDensity = (dynamic)val;
        if (!b.TryGetValue2(DeckSolidSection.ThresholdLiteral, out val))
        {
            e = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double depZdCyHigth = (dynamic)val;
        if (!b.TryGetValue2(DeckSolidSection.CapLiteral, out val))
        {
            e = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double depZdCyDensity = (dynamic)val;
        // The title is optional. Its lookup result is ignored, and a null value becomes an empty
        // string before it is appended to the shape's name.
        b.TryGetValue2(EntityRecord.TitleCalcer, out val);
        string text2 = (dynamic)val;
        if (text2 == null)
        {
            text2 = string.Empty;
        }
        List<IEnumerable<(string, object[])>> list = new List<IEnumerable<(string, object[])>>();
        // A default version yields three rows of 3, 4 and 4 pairs, so the list count is 3. Any
        // other version yields one row of 8 pairs, so the count is 1. Both layouts carry the same
        // four numbers in the same order: the two height and density values, then their second
        // pair.
        if (etabsVersion == default(BuildingDB.DB.EtabsVersion))
        {
            List<IEnumerable<(string, object[])>> list2 = list;
            (string, object[])[] array = new (string, object[])[3]
            {
                (StringDecoder.GetString(994659552), new object[1] { text }),
                (StringDecoder.GetString(994659568), new object[1] { StringDecoder.GetString(994636398) }),
                (StringDecoder.GetString(994801269), new object[1] { StringDecoder.GetString(994636387) })
            };
            list2.Add(array);
            List<IEnumerable<(string, object[])>> list3 = list;
            (string, object[])[] array2 = new (string, object[])[4]
            {
                (StringDecoder.GetString(994659552), new object[1] { text }),
                (StringDecoder.GetString(994636400), new object[1] { StringDecoder.GetString(994826364) }),
                (StringDecoder.GetString(994636289), new object[1] { sectionUnit.GetName() + text2 }),
                (StringDecoder.GetString(994636306), new object[1] { depCyHigth })
            };
            list3.Add(array2);
            List<IEnumerable<(string, object[])>> list4 = list;
            (string, object[])[] array3 = new (string, object[])[4]
            {
                (StringDecoder.GetString(994659552), new object[1] { text }),
                (StringDecoder.GetString(994636322), new object[1] { depCyDensity }),
                (StringDecoder.GetString(994636336), new object[1] { depZdCyHigth }),
                (StringDecoder.GetString(994690820), new object[1] { depZdCyDensity })
            };
            list4.Add(array3);
        }
        else
        {
            List<IEnumerable<(string, object[])>> list5 = list;
            (string, object[])[] array4 = new (string, object[])[8]
            {
                (StringDecoder.GetString(994659552), new object[1] { text }),
                (StringDecoder.GetString(994659568), new object[1] { StringDecoder.GetString(994636398) }),
                (StringDecoder.GetString(994636400), new object[1] { StringDecoder.GetString(994636483) }),
                (StringDecoder.GetString(994636289), new object[1] { sectionUnit.GetName() + text2 }),
                (StringDecoder.GetString(994636498), new object[1] { depCyHigth }),
                (StringDecoder.GetString(994636542), new object[1] { depCyDensity }),
                (StringDecoder.GetString(994636426), new object[1] { depZdCyHigth }),
                (StringDecoder.GetString(994636432), new object[1] { depZdCyDensity })
            };
            list5.Add(array4);
        }
        // Reaching this point means all required values were found, so the list always holds at
        // least one row.
        e = list;
        return flag;
    }
}
