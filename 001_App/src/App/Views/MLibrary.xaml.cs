/*
 * A tile control with a caption, two images and a background border. Each of its two buttons runs
 * the callback stored with SetPrimaryAction or SetSecondaryAction, and does nothing when no
 * callback is set. Text can only be written and goes straight to the caption label. Brush keeps
 * its value in a field and copies it onto the border.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace App.Views
{
    public sealed partial class LibraryTile : UserControl
    {
        private Action primaryAction;
        private Action secondaryAction;
        public LibraryTile()
        {
            InitializeComponent();
        }
        public string Text
        {
            set
            {
                this.CaptionLabel.Content = value;
            }
        }
        public void SetFirstImage(System.Windows.Media.ImageSource source)
        {
            this.FirstImage.Source = source;
        }
        public void SetSecondImage(System.Windows.Media.ImageSource source)
        {
            this.SecondImage.Source = source;
        }
        public Action GetPrimaryAction()
        {
            return this.primaryAction;
        }
        public void SetPrimaryAction(Action action)
        {
            this.primaryAction = action;
        }
        public Action GetSecondaryAction()
        {
            return this.secondaryAction;
        }
        public void SetSecondaryAction(Action action)
        {
            this.secondaryAction = action;
        }
        public System.Windows.Media.Brush Brush
        {
            get
            {
                return this.brush;
            }
            set
            {
                // The getter returns this field and not the border's background, so reading Brush
                // always gives the last value set here.
                this.brush = value;
                this.BackgroundBorder.Background = value;
            }
        }
        private void FirstButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A null action is skipped, so a tile whose actions were never set ignores clicks.
            if (this.GetPrimaryAction() != null)
            {
                this.GetPrimaryAction().Invoke();
            }
        }
        private void SecondButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.GetSecondaryAction() != null)
            {
                this.GetSecondaryAction().Invoke();
            }
        }
        /// <summary>
        /// Backing field for Brush; it is null until the setter runs.
        /// </summary>
        System.Windows.Media.Brush brush;
    }
}
