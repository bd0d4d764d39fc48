// Stand-in for Xceed.Wpf.Toolkit.BusyIndicator, which no registry serves here: a plain WPF content control that
// holds whether it is busy; nothing is shown over its content.
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class BusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register(nameof(IsBusy), typeof(bool), typeof(BusyIndicator), new FrameworkPropertyMetadata(false));

        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
    }
}
