/*
 * Builds row data for a host from four values it holds: a name, an operator kind and two numbers.
 * A missing name makes the evaluation fail with a null result. A missing operator or number, or an
 * operator that is not a ConvertedValue, gives success with an empty list. Otherwise the result is
 * two rows, each a sequence of key and argument pairs that begins with the name.
 */
using System;
using System.Collections.Generic;
[Serializable]
internal sealed class PressureLiteral : ValueSourceBase
    {
        internal PressureLiteral(CalcerNode context, CalcerKey key) : base(context, key, false, StringDecoder.GetString(994725065))
        {
        }
        internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object result)
        {
            ValuePair pair = host as ValuePair;
            if (pair != null)
            {
                pair.First();
            }
            else
            {
                new EmptyDataSource(Array.Empty<Dialogs.ICalcerHost>());
            }
            bool success = true;
            // Only this check reports failure; every later missing value still returns true.
            if (!host.TryGetValue2(CalcerKeys2.ItemCountKey, out dynamic nameValue))
            {
                result = null;
                return false;
            }
            string name = nameValue;
            if (!host.TryGetValue2(NamedItem3.CalcValueKey, out dynamic operatorValue))
            {
                result = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            // The dynamic value is converted on assignment, so a stored value of another type
            // throws at run time instead of taking the empty-list path.
            OperatorKind kind = operatorValue;
            if (!(kind is ConvertedValue))
            {
                result = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            // The value under SecondValue goes into first, which fills the fourth entry of the
            // first row; the value under FirstValue becomes the fifth.
            if (!host.TryGetValue2(AngleKeys.SecondValue, out dynamic firstValue))
            {
                result = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            double first = firstValue;
            if (!host.TryGetValue2(AngleKeys.FirstValue, out dynamic secondValue))
            {
                result = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            double second = secondValue;
            // The first row holds five entries: the name, the operator's name, a fixed text and
            // the two numbers. The second holds the name and two entries fixed at 1.
            List<IEnumerable<(string, object[])>> rows = new List<IEnumerable<(string, object[])>>();
            rows.Add(
                new (string, object[])[]
                {
                (StringDecoder.GetString(994757762), new object[]{name}),
                (StringDecoder.GetString(994687650), new object[]{kind.ReadName()}),
                (StringDecoder.GetString(995073512), new object[]{StringDecoder.GetString(995050332)}),
                (StringDecoder.GetString(994804429), new object[]{first}),
                (StringDecoder.GetString(994831812), new object[]{second})
                }
            );
            rows.Add(
                new (string, object[])[]
                {
                (StringDecoder.GetString(994757762), new object[]{name}),
                (StringDecoder.GetString(994637652), new object[]{1}),
                (StringDecoder.GetString(994637673), new object[]{1})
                }
            );
            result = rows;
            return success;
        }
    }
