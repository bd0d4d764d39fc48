// Stand-in for the document of Xceed.Wpf.AvalonDock's layout, which no registry serves here: a plain WPF content
// control with the title and the activation event that 001_App's main window uses; nothing is docked.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.AvalonDock.Layout
{
    public class LayoutDocument : ContentControl
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(LayoutDocument), new FrameworkPropertyMetadata(null));

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        public event EventHandler IsActiveChanged;
    }
}
