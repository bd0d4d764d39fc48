namespace DaDB.UI
{
    using System;
    using System.Linq;

    /// <summary>
    /// A fixed row of values edited slot by slot (bar counts and sizes, restraint flags). A null
    /// slot means "not given": when several items are edited together, a slot on which they differ
    /// is null, and writing such a value back changes only the slots that were given.
    /// </summary>
    [Serializable]
    public sealed class ArrayValue
    {
        private readonly object[] values;

        public ArrayValue(object[] values)
        {
            this.values = values ?? new object[0];
        }

        /// <summary>
        /// The slots (the array itself, so the editors read and index it directly).
        /// </summary>
        internal object[] GetValues() => values;

        /// <summary>
        /// This value with the given slots of another laid over it: a non-null slot of
        /// <paramref name="given"/> replaces the slot here, a null one keeps it. The result is as
        /// long as the longer of the two.
        /// </summary>
        internal ArrayValue Merge(ArrayValue given)
        {
            object[] other = given?.values ?? new object[0];
            object[] merged = new object[Math.Max(values.Length, other.Length)];
            for (int i = 0; i < merged.Length; i++)
            {
                object mine = i < values.Length ? values[i] : null;
                object theirs = i < other.Length ? other[i] : null;
                merged[i] = theirs ?? mine;
            }
            return new ArrayValue(merged);
        }

        /// <summary>
        /// The common value of several items' arrays: a slot keeps its value where every array
        /// holds an equal one and is null where they differ or one is missing. Items that are not
        /// arrays count as missing in every slot.
        /// </summary>
        internal static ArrayValue FromValues(object[] items)
        {
            ArrayValue[] arrays = (items ?? new object[0]).Select(item => item as ArrayValue).ToArray();
            if (arrays.Length == 0)
            {
                return new ArrayValue(new object[0]);
            }
            int length = arrays.Max(a => a?.values.Length ?? 0);
            object[] common = new object[length];
            for (int i = 0; i < length; i++)
            {
                object first = arrays[0] != null && i < arrays[0].values.Length ? arrays[0].values[i] : null;
                bool same = first != null && arrays.All(a => a != null && i < a.values.Length && Equals(a.values[i], first));
                common[i] = same ? first : null;
            }
            return new ArrayValue(common);
        }

        /// <summary>
        /// Two arrays are equal when every slot is.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ArrayValue other && values.SequenceEqual(other.values);
        }

        public override int GetHashCode()
        {
            int hash = 17;
            foreach (object value in values)
            {
                hash = hash * 31 + (value?.GetHashCode() ?? 0);
            }
            return hash;
        }
    }
}
