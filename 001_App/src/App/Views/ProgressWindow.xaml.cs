/*
 * Runs a supplied action over a set of items on a PausableWorker and lists progress messages as
 * they arrive. The worker starts the first time the window's content renders. From then on, the
 * window refuses to close until the action returns or Stop is pressed. Each progress report
 * carrying a LabelState adds a row with its text and the elapsed time. Pause toggles the worker's
 * paused flag, Stop requests cancellation, and both report a message through the worker.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Win32;
using System.ComponentModel;
using System.Collections;
using System.Windows.Markup;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for ProgressWindow.xaml
    /// </summary>
    public sealed partial class ProgressWindow : Fluent.RibbonWindow, System.Windows.Markup.IComponentConnector
    {
        AnnotationToolCommand _owner;
		IEnumerable _items;
		/// <summary>
		/// Set after the action returns in DoWork, and by Stop or by a failed report; the Closing
		/// handler cancels every close while it is false.
		/// </summary>
		bool _allowClose;
		Action<PausableWorker, IEnumerable> _action;
		PausableWorker _ul = new PausableWorker();
		/// <summary>
		/// Start time of the run; every progress row measures its elapsed time from it.
		/// </summary>
		DateTime _init;
		bool _contentRendered;

        internal ProgressWindow(AnnotationToolCommand owner, IEnumerable items, Action<PausableWorker, IEnumerable> action)
        {
            _owner = owner;
            _items = items;
            _action = action;

            this.InitializeComponent();
        }

        /// <summary>
        /// The flag makes the worker be wired and started only on the first call, even if content
        /// renders again.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            if (_contentRendered)
            {
                return;
            }

            _contentRendered = true;

			_ul.WorkerReportsProgress = true;
			_ul.DoWork += new DoWorkEventHandler(_ul_DoWork);
			_ul.ProgressChanged += new ProgressChangedEventHandler(_ul_ProgressChanged);
			_ul.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_ul_RunWorkerCompleted);
			_init = DateTime.Now;
			_ul.RunWorkerAsync();

			// Blocks every close attempt, including the title bar button, until _allowClose
			// becomes true.
			this.Closing += (s, e1) => { e1.Cancel = !_allowClose; };
        }

		/// <summary>
		/// Runs as the worker's DoWork handler, so showing the indicator is posted through the
		/// Dispatcher rather than set directly.
		/// </summary>
		private void _ul_DoWork(object sender, DoWorkEventArgs e)
		{
			if(_action != null)
			{
                _action(sender as PausableWorker, _items);
			}

			_allowClose = true;

			this.Dispatcher.BeginInvoke(new Action(ShowIndicatorOnFinish), DispatcherPriority.Render);
		}

		/// <summary>
		/// Reports whose state is not a LabelState add nothing to the panel.
		/// </summary>
		private void _ul_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
            var markm = e.UserState as LabelState;

			if(markm != null)
            {
                var separatorNo2 = StringDecoder.GetString(994814413);

				// _init minus now is negative, so Abs gives the elapsed seconds, rounded to two
				// places. Above 60 seconds the value is shown in minutes with the second suffix;
				// for example, 150.5 s becomes 2.51.
				var delta = Math.Abs(Math.Round(_init.Subtract(DateTime.Now).TotalSeconds, 2));

                if (delta > 60)
                {
                    delta = Math.Abs(Math.Round(delta / 60, 2));
                    separatorNo2 = StringDecoder.GetString(994814403);
                }

				var deltaTxt = new TextBlock();
                deltaTxt.FlowDirection = FlowDirection.LeftToRight;
                deltaTxt.Margin = new Thickness(2);
                // When GetVisible is false, the time and separator blocks are still added to the
                // row, but with empty text.
                if (markm.GetVisible())
                {
                    deltaTxt.Text = delta.ToString() + separatorNo2;
                }
                deltaTxt.HorizontalAlignment = HorizontalAlignment.Right;

                var sepr = new TextBlock();
                sepr.FlowDirection = FlowDirection.LeftToRight;
                sepr.Margin = new Thickness(2);
                if (markm.GetVisible())
                {
                    sepr.Text = StringDecoder.GetString(994814417);
                }
                sepr.HorizontalAlignment = HorizontalAlignment.Center;
                
				var blkContent = new TextBlock();
				// The row panel is right-to-left, so its first child, the message, sits at the
				// right, with the separator and then the time to its left.
				blkContent.FlowDirection = FlowDirection.RightToLeft;
				blkContent.Margin = new Thickness(2);
				blkContent.Text = markm.GetText();
				blkContent.MaxWidth = 500;
				blkContent.TextWrapping = TextWrapping.WrapWithOverflow;

				var stkMark = new StackPanel();
                stkMark.Orientation = Orientation.Horizontal;
                stkMark.FlowDirection = FlowDirection.RightToLeft;


				stkMark.Children.Add(blkContent);
                stkMark.Children.Add(sepr);
                stkMark.Children.Add(deltaTxt);

				MessagePanel.Children.Add(stkMark);
            }
		}

		private void _ul_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
		}

		/// <summary>
		/// Does nothing once cancellation has been requested. If ReportProgress throws, the worker
		/// is unpaused, marked as cancelled, and the window is allowed to close.
		/// </summary>
		private void PauseButton_Click(object sender, RoutedEventArgs e)
		{
			if (_ul.IsCancelRequested())
				return;

			_ul.SetPaused(!_ul.IsPaused());

			try
			{
				_ul.ReportProgress(2, StringDecoder.GetString(994814462));
			}
			catch
			{
				_ul.SetPaused(false);
				_ul.SetCancelRequested(true);
				_allowClose = true;
			}
		}

		/// <summary>
		/// Sets the flags before reporting, so the window can close even if the report fails; the
		/// catch applies the same settings again.
		/// </summary>
		private void StopButton_Click(object sender, RoutedEventArgs e)
		{
			if (_ul.IsCancelRequested())
				return;

			_ul.SetPaused(false);
			_ul.SetCancelRequested(true);
			_allowClose = true;

			try
			{
                _ul.ReportProgress(2, StringDecoder.GetString(994814350));
            }
			catch
			{
				_ul.SetPaused(false);
				_ul.SetCancelRequested(true);
				_allowClose = true;
			}

			this.Dispatcher.BeginInvoke(new Action(ShowIndicatorOnStop), DispatcherPriority.Render);
		}

		/// <summary>
		/// Still passes through the Closing handler, so it has no effect until _allowClose is true.
		/// </summary>
		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void ShowIndicatorOnFinish()
		{
			this.IndicatorPanel.Visibility = Visibility.Visible;
		}
		private void ShowIndicatorOnStop()
		{
			this.IndicatorPanel.Visibility = Visibility.Visible;
		}
	}
}
