namespace Dialogs
{
    /// <summary>
    /// A dialog window that tells, once closed, whether the user accepted it.
    /// </summary>
    internal interface AUDD
    {
        bool IsAccepted();
    }
}
