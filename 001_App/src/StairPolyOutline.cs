using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The quick case of a stair polygon (StairPolyViewModel.QuickCase, BuildingCommands.StairPolyShape):
/// a stair, a split stair or a slope; compared by its case.
/// </summary>
[Serializable]
internal sealed class StairPolyOutline : IEquatable<StairPolyOutline>
{
    internal StairPolyOutline(dje_zW43TMF5T4LTTMK2M6ZB8T9L3XBLPJPXW97SZB8VUPZ3KE22_ejd value)
    {
        dje_zG82KLH98K53PM6A_ejd = value;
    }

    internal dje_zW43TMF5T4LTTMK2M6ZB8T9L3XBLPJPXW97SZB8VUPZ3KE22_ejd dje_zG82KLH98K53PM6A_ejd { get; }

    /// <summary>One outline per case, in the order of the cases (the choices the stair tool offers).</summary>
    internal static StairPolyOutline[] GetAll()
    {
        return Enum.GetValues(typeof(dje_zW43TMF5T4LTTMK2M6ZB8T9L3XBLPJPXW97SZB8VUPZ3KE22_ejd)).Cast<dje_zW43TMF5T4LTTMK2M6ZB8T9L3XBLPJPXW97SZB8VUPZ3KE22_ejd>().Select(v => new StairPolyOutline(v)).ToArray();
    }

    public bool Equals(StairPolyOutline other)
    {
        return other != null && EqualityComparer<dje_zW43TMF5T4LTTMK2M6ZB8T9L3XBLPJPXW97SZB8VUPZ3KE22_ejd>.Default.Equals(dje_zG82KLH98K53PM6A_ejd, other.dje_zG82KLH98K53PM6A_ejd);
    }

    public override bool Equals(object obj) => Equals(obj as StairPolyOutline);

    public override int GetHashCode() => dje_zG82KLH98K53PM6A_ejd.GetHashCode();

    public override string ToString() => dje_zG82KLH98K53PM6A_ejd.ToString();
}
