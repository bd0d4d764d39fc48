/// <summary>
/// The codes of the section-property rows (NamedItem2) that the layout export looks up to turn a
/// section's principal axes into its angle. The rows and their codes are the ones
/// SectionPropertiesCalcer makes: the moments of inertia about the two axes and their product.
/// </summary>
internal static class DBRS
{
    // The export takes ½·atan2(−2·c, b − a): c is the product of inertia (the row doubled and
    // negated), and the principal-axis angle ½·atan2(−2·Ixy, Ix − Iy) puts Iy first and Ix second.
    internal static readonly string rec_sp2 = StringDecoder.GetString(995073423);
    internal static readonly string vrec_tp1 = StringDecoder.GetString(995073409);
    internal static readonly string vrec_c1 = StringDecoder.GetString(995073435);
}
