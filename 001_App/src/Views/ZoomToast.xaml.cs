/*
 * A titled window that lists each message, in array order, as a right-aligned, right-to-left,
 * wrapping text line in ItemsPanel.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Views
{
	public sealed partial class MessageListWindow : Window, System.Windows.Markup.IComponentConnector
	{
		public MessageListWindow(string tit, string[] msgs)
		{
			this.InitializeComponent();
			base.Title = tit;
			// A null array throws here, and an empty array leaves the panel empty.
			foreach (string text in msgs)
			{
				TextBlock textBlock = new TextBlock();
				textBlock.FlowDirection = System.Windows.FlowDirection.RightToLeft;
				textBlock.Margin = new System.Windows.Thickness(3.0, 3.0, 10.0, 3.0);
				textBlock.Text = text;
				textBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
				textBlock.TextWrapping = System.Windows.TextWrapping.WrapWithOverflow;
				this.ItemsPanel.Children.Add(textBlock);
			}
		}
	}
}
