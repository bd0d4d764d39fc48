/// <summary>
/// The design state the plan view's tooltip reads from what an entity was built for. The model
/// objects behind the plan entities (members, contour paths) carry no design check of their own,
/// so each reports no issue, no health percentage and no points; the tooltip then stays as it is.
/// </summary>
internal static class BuildContext2Extensions
{
    internal static string GetMemberHealthPercent(this BuildContext2 context)
    {
        return string.Empty;
    }

    internal static string GetIssue(this BuildContext2 context)
    {
        return string.Empty;
    }

    internal static double GetPoints(this BuildContext2 context)
    {
        return 0d;
    }
}
