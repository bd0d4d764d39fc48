namespace CalcerContracts.D.B.DB
{
    /// <summary>
    /// An entry of an ordered list of calculated items (CalculationItemView moves and renumbers
    /// entries through it): the entries of its list, itself among them, and its place there.
    /// </summary>
    internal interface Indicator
    {
        /// <summary>The entries of the list, in their order; moving one in it and renumbering the
        /// order literals from its positions reorders the list.</summary>
        System.Collections.IList GetSiblings();

        /// <summary>The zero-based place of this entry in <see cref="GetSiblings"/>.</summary>
        int GetIndex();
    }
}
