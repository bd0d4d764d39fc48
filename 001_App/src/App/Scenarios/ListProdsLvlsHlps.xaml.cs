/*
 * Shows a window titled by Header that lists each message, in array order, as a right-to-left,
 * right-aligned, wrapping TextBlock added to messageStack.
 */
using System.Windows;
using System.Windows.Controls;


namespace App.Scenarios
{
    public sealed partial class MessageListWindow : Window
    {

        public MessageListWindow(string Header, string[] messages)
        {
            InitializeComponent();

            this.Title = Header;

            foreach (string message in messages)
            {
                System.Windows.Controls.TextBlock textBlock = new System.Windows.Controls.TextBlock();
                textBlock.FlowDirection = System.Windows.FlowDirection.RightToLeft;
                textBlock.Margin = new System.Windows.Thickness(3, 3, 10, 3);
                textBlock.Text = message;
                textBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                textBlock.TextWrapping = System.Windows.TextWrapping.WrapWithOverflow;
                messageStack.Children.Add(textBlock);
            }

        }
    }
}
