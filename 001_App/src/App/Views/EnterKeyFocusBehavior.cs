/*
 * Attached property that, when true on a FrameworkElement, turns the Return key into a move of
 * keyboard focus to the next element. Setting it true hooks PreviewKeyDown and Unloaded. Unloaded
 * removes both handlers, while setting it back to false removes only the key handler.
 */
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace App.Views
{
    internal sealed class EnterKeyFocusBehavior
    {
        /// <summary>
        /// Defaults to false. Only a change to true attaches handlers, so setting false on a fresh
        /// element does nothing.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached(StringDecoder.GetString(994815986), typeof(bool), typeof(EnterKeyFocusBehavior), new UIPropertyMetadata(false, OnIsEnabledChanged));

        internal static bool GetIsEnabled(DependencyObject d)
        {
            return (bool)d.GetValue(IsEnabledProperty);
        }

        internal static void SetIsEnabled(DependencyObject d, bool value)
        {
            d.SetValue(IsEnabledProperty, value);
        }

        /// <summary>
        /// Marks the key as handled before moving focus, so Return does not also reach the element.
        /// Focus moves on from the original source, meaning the element inside the host that
        /// received the key.
        /// </summary>
        static void element_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            System.Windows.FrameworkElement element = e.OriginalSource as System.Windows.FrameworkElement;

            if (e.Key == System.Windows.Input.Key.Return)
            {
                e.Handled = true;
                element.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
            }
        }

        static void element_Unloaded(object sender, RoutedEventArgs e)
        {
            var element = sender as System.Windows.FrameworkElement;
            if (element == null) return;
            element.Unloaded -= element_Unloaded;
            element.PreviewKeyDown -= element_KeyDown;
        }

        /// <summary>
        /// Any object that is not a FrameworkElement is ignored without error.
        /// </summary>
        static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as System.Windows.FrameworkElement;
            if (element == null) return;

            if ((bool)e.NewValue)
            {
                element.Unloaded += element_Unloaded;
                element.PreviewKeyDown += element_KeyDown;
            }
            else
            {
                element.PreviewKeyDown -= element_KeyDown;
            }
        }
    }
}
