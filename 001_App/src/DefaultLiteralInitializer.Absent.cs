using System;
using System.Collections.Generic;

internal sealed partial class DefaultLiteralInitializer
{
    internal sealed partial class DelegateCache
    {
        /// <summary>
        /// A column of the design data that reports itself valid (the same test WinMain's
        /// HasEntryValue makes over the same dictionary).
        /// </summary>
        internal bool IsResolved(KeyValuePair<string, Column> b)
        {
            return b.Value.IsValid();
        }

        /// <summary>
        /// A frame result row keyed by its station along the frame (Item3, the third of the
        /// fields EtabsData2 matches rows on), to take the row at the last station.
        /// </summary>
        internal (double, (string, int, double, string, double, double, string, double, string, double, string, string)) PairByLength((string, int, double, string, double, double, string, double, string, double, string, string) b)
        {
            return (b.Item3, b);
        }

        internal double GetPairKey((double, (string, int, double, string, double, double, string, double, string, double, string, string)) b)
        {
            return b.Item1;
        }

        internal (string, int, double, string, double, double, string, double, string, double, string, string) GetPairValue((double, (string, int, double, string, double, double, string, double, string, double, string, string)) b)
        {
            return b.Item2;
        }
    }
}
