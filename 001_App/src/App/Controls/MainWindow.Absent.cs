namespace App.Controls
{
    public sealed partial class MainWindow
    {
        /// <summary>
        /// The window the plan and 3D views open on a frame's right-click, for the story element
        /// the frame was placed on: titled with the element's name, the input box showing the
        /// name of its story.
        /// </summary>
        internal MainWindow(BuildingElement story) : this()
        {
            DataContext = story;
            Title = story.GetName();
            InputBox.Text = story.GetStory()?.GetName() ?? string.Empty;
        }
    }
}
