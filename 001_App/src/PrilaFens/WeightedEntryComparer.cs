using System.Collections.Generic;

namespace PrilaFens
{
    /// <summary>
    /// Tells whether two corners of an area element are the same corner: the same plan point
    /// (amount and weight are its X and Y) on the same level. A multi-corner element drops the
    /// repeats before it counts its corners; the index (the corner's place) is not compared.
    /// </summary>
    internal sealed class WeightedEntryComparer : IEqualityComparer<WeightedEntry>
    {
        public bool Equals(WeightedEntry x, WeightedEntry y)
        {
            return x.GetAmount() == y.GetAmount()
                && x.GetWeight() == y.GetWeight()
                && ReferenceEquals(x.GetCategory(), y.GetCategory());
        }

        public int GetHashCode(WeightedEntry obj)
        {
            return (obj.GetAmount(), obj.GetWeight(), obj.GetCategory()).GetHashCode();
        }
    }
}
