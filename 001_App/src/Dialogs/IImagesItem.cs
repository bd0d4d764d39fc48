namespace Dialogs
{
    /// <summary>
    /// A command row that shows pictures: the pictures, whether to show them, and whether large.
    /// </summary>
    internal interface IImagesItem
    {
        ProfileSpec[] GetImages();

        bool ShowImages();

        bool IsLarge();
    }
}
