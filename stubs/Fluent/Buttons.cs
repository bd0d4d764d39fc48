// Stand-in for the ribbon buttons of the Fluent.Ribbon control library (Button, ToggleButton, SplitButton,
// CheckBox), which no registry serves here: plain WPF buttons with the ribbon's Header, Icon, LargeIcon,
// Size, SizeDefinition and CanAddToQuickAccessToolBar as dependency properties that hold what they are given.
using System.Windows;

namespace Fluent
{
    internal static class RibbonProperties
    {
        internal static DependencyProperty Register<TOwner, TValue>(string name) =>
            DependencyProperty.Register(name, typeof(TValue), typeof(TOwner), new FrameworkPropertyMetadata(default(TValue)));
    }

    public class Button : System.Windows.Controls.Button
    {
        public static readonly DependencyProperty HeaderProperty = RibbonProperties.Register<Button, object>(nameof(Header));
        public static readonly DependencyProperty IconProperty = RibbonProperties.Register<Button, object>(nameof(Icon));
        public static readonly DependencyProperty LargeIconProperty = RibbonProperties.Register<Button, object>(nameof(LargeIcon));
        public static readonly DependencyProperty SizeProperty = RibbonProperties.Register<Button, RibbonControlSize>(nameof(Size));
        public static readonly DependencyProperty SizeDefinitionProperty = RibbonProperties.Register<Button, RibbonControlSizeDefinition>(nameof(SizeDefinition));
        public static readonly DependencyProperty CanAddToQuickAccessToolBarProperty =
            DependencyProperty.Register(nameof(CanAddToQuickAccessToolBar), typeof(bool), typeof(Button), new FrameworkPropertyMetadata(true));

        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public object Icon { get => GetValue(IconProperty); set => SetValue(IconProperty, value); }
        public object LargeIcon { get => GetValue(LargeIconProperty); set => SetValue(LargeIconProperty, value); }
        public RibbonControlSize Size { get => (RibbonControlSize)GetValue(SizeProperty); set => SetValue(SizeProperty, value); }
        public RibbonControlSizeDefinition SizeDefinition { get => (RibbonControlSizeDefinition)GetValue(SizeDefinitionProperty); set => SetValue(SizeDefinitionProperty, value); }
        public bool CanAddToQuickAccessToolBar { get => (bool)GetValue(CanAddToQuickAccessToolBarProperty); set => SetValue(CanAddToQuickAccessToolBarProperty, value); }
    }

    public class ToggleButton : System.Windows.Controls.Primitives.ToggleButton
    {
        public static readonly DependencyProperty HeaderProperty = RibbonProperties.Register<ToggleButton, object>(nameof(Header));
        public static readonly DependencyProperty IconProperty = RibbonProperties.Register<ToggleButton, object>(nameof(Icon));
        public static readonly DependencyProperty LargeIconProperty = RibbonProperties.Register<ToggleButton, object>(nameof(LargeIcon));
        public static readonly DependencyProperty SizeDefinitionProperty = RibbonProperties.Register<ToggleButton, RibbonControlSizeDefinition>(nameof(SizeDefinition));

        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public object Icon { get => GetValue(IconProperty); set => SetValue(IconProperty, value); }
        public object LargeIcon { get => GetValue(LargeIconProperty); set => SetValue(LargeIconProperty, value); }
        public RibbonControlSizeDefinition SizeDefinition { get => (RibbonControlSizeDefinition)GetValue(SizeDefinitionProperty); set => SetValue(SizeDefinitionProperty, value); }
    }

    public class SplitButton : System.Windows.Controls.MenuItem
    {
        public static readonly DependencyProperty LargeIconProperty = RibbonProperties.Register<SplitButton, object>(nameof(LargeIcon));
        public static readonly DependencyProperty SizeDefinitionProperty = RibbonProperties.Register<SplitButton, RibbonControlSizeDefinition>(nameof(SizeDefinition));

        public object LargeIcon { get => GetValue(LargeIconProperty); set => SetValue(LargeIconProperty, value); }
        public RibbonControlSizeDefinition SizeDefinition { get => (RibbonControlSizeDefinition)GetValue(SizeDefinitionProperty); set => SetValue(SizeDefinitionProperty, value); }
    }

    public class CheckBox : System.Windows.Controls.CheckBox
    {
    }
}
