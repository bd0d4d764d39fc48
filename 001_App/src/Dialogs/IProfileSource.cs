namespace Dialogs
{
    /// <summary>
    /// A row that shows a cross-section profile.
    /// </summary>
    internal interface IProfileSource
    {
        ProfileSpec GetProfile();
    }
}
