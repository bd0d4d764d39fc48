namespace PrilaFens
{
    /// <summary>
    /// The form a load case's name is compared in: lower case, as the code compares the
    /// analysis program's names with its fixed texts everywhere else (x.ToLower() == text).
    /// </summary>
    internal static class CaseNameExtensions
    {
        internal static string ToCaseName(this string name)
        {
            return name == null ? string.Empty : name.ToLower();
        }
    }
}
