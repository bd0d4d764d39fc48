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
        Case = value;
    }

    internal dje_zW43TMF5T4LTTMK2M6ZB8T9L3XBLPJPXW97SZB8VUPZ3KE22_ejd Case { get; }

    /// <summary>One outline per case, in the order of the cases (the choices the stair tool offers).</summary>
    internal static StairPolyOutline[] GetAll()
    {
        return Enum.GetValues(typeof(dje_zW43TMF5T4LTTMK2M6ZB8T9L3XBLPJPXW97SZB8VUPZ3KE22_ejd)).Cast<dje_zW43TMF5T4LTTMK2M6ZB8T9L3XBLPJPXW97SZB8VUPZ3KE22_ejd>().Select(v => new StairPolyOutline(v)).ToArray();
    }

    public bool Equals(StairPolyOutline other)
    {
        return other != null && EqualityComparer<dje_zW43TMF5T4LTTMK2M6ZB8T9L3XBLPJPXW97SZB8VUPZ3KE22_ejd>.Default.Equals(Case, other.Case);
    }

    public override bool Equals(object obj) => Equals(obj as StairPolyOutline);

    public override int GetHashCode() => Case.GetHashCode();

    public override string ToString() => Case.ToString();
}
