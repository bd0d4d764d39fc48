// Stand-in for Xceed.Wpf.Toolkit.DropDownButton, which no registry serves here: a plain WPF content control;
// DropDownContent and IsOpen are dependency properties that hold what they are given; nothing is dropped down,
// a change of IsOpen only raises Opened or Closed.
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class DropDownButton : ContentControl
    {
        public static readonly DependencyProperty DropDownContentProperty =
            DependencyProperty.Register(nameof(DropDownContent), typeof(object), typeof(DropDownButton), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(DropDownButton),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged));

        public static readonly RoutedEvent OpenedEvent =
            EventManager.RegisterRoutedEvent(nameof(Opened), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DropDownButton));

        public static readonly RoutedEvent ClosedEvent =
            EventManager.RegisterRoutedEvent(nameof(Closed), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DropDownButton));

        public object DropDownContent { get => GetValue(DropDownContentProperty); set => SetValue(DropDownContentProperty, value); }

        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }

        public event RoutedEventHandler Opened { add => AddHandler(OpenedEvent, value); remove => RemoveHandler(OpenedEvent, value); }

        public event RoutedEventHandler Closed { add => AddHandler(ClosedEvent, value); remove => RemoveHandler(ClosedEvent, value); }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
            ((DropDownButton)d).RaiseEvent(new RoutedEventArgs((bool)e.NewValue ? OpenedEvent : ClosedEvent));
    }
}
