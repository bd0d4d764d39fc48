namespace PrilaFens
{
    /// <summary>
    /// Texts of the program's resource file, each read by its name through the resource class
    /// ResourceStrings (the resource file itself is not part of the sources).
    /// </summary>
    internal static class AppStrings
    {
        internal static string Done => Get(nameof(Done));

        internal static string Addedsuccssfully => Get(nameof(Addedsuccssfully));

        internal static string Analysis_Results___Max_Story_Drifts => Get(nameof(Analysis_Results___Max_Story_Drifts));

        internal static string Analysis_Results___Max_Joint_Displacements => Get(nameof(Analysis_Results___Max_Joint_Displacements));

        internal static string Get(string name)
        {
            return global::ResourceStrings.GetResourceManager().GetString(name, global::ResourceStrings.GetCulture());
        }
    }
}
