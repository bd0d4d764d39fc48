using System;
using System.Security.Cryptography;
using System.Text;

internal sealed partial class OffsetKind
{
    // The wall's load scale (DynamicValue multiplies the hatch cost and the pressure by it, 1 by default): StartValue, the
    // wall's one plain-factor number (unit Standard2), which nothing else reads.
    internal static TypedValueNode ScaleKey => StartValue;

    /// <summary>
    /// The wall's angle as DynamicValue reads it beside the scale; no row of the wall holds one, so a wall that sets none
    /// reads 0. A framework key, its id derived as CalcerKey.Framework derives it.
    /// </summary>
    internal static readonly CalcerKey AngleKey = CreateAngleKey();

    private static CalcerKey CreateAngleKey()
    {
        using (MD5 md5 = MD5.Create())
        {
            var id = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(typeof(OffsetKind).FullName + ".Angle")));
            return new CalcerKey(typeof(OffsetKind), new CalcerDescriptor(new ResourceKey(11, id), "Angle", string.Empty, string.Empty), typeof(double), 0d, false, false);
        }
    }
}
