/*
 * A TextBlock that sets its flow direction each time its data context changes. Text matching
 * ScriptDetector's primary pattern flows right to left and any other text flows left to right,
 * with Left alignment in both cases.
 */
using System.Windows;
using System.Windows.Controls;

namespace App.Views
{
    internal sealed class DirectionalTextBlock : TextBlock
    {
        public DirectionalTextBlock()
        {
            DataContextChanged += OnDataContextChanged;
        }


        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null context leaves the previous direction and alignment in place.
            if (DataContext != null)
            {
                if (ScriptDetector.MatchesPrimaryPattern(DataContext.ToString()))
                {
                    FlowDirection = FlowDirection.RightToLeft;
                    this.TextAlignment = TextAlignment.Left;
                }
                else
                {
                    FlowDirection = FlowDirection.LeftToRight;
                    this.TextAlignment = TextAlignment.Left;
                }
            }
        }
    }
}
