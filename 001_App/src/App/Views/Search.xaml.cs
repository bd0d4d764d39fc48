/*
 * Viewer for one media entry of a settings file. It plays the linked file between the entry's
 * start and end seconds and shows a slider over that range. A 0.1 second dispatcher timer moves
 * the position up to the start, updates the slider unless the user is dragging, and stops playback
 * at the end. Only the file's own editor can edit the entry, through a RecordingWindow, or delete
 * it. After either change the file is saved and onChanged is called.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace App.Views
{
    public sealed partial class MediaPlayerView : UserControl
    {
        /// <summary>
        /// The owning file: its path locates the media, and Save stores edits and deletions.
        /// </summary>
        PrilaFens.DB_SettingsData.DBFile file;

        PrilaFens.DB_SettingsData.DBDH_Media mediaItem;

        /// <summary>
        /// Called after each saved edit or deletion; its bool result is ignored.
        /// </summary>
        Func<bool> onChanged;
        internal bool IsFilm;
        public NAudio.Wave.WaveIn AudioRecorder;
        public NAudio.Wave.WaveFileWriter AudioWriter;

        /// <summary>
        /// Only the Play and Stop handlers set this, and Pause leaves it true, so Stop still works
        /// after a pause.
        /// </summary>
        bool isPlaying;
        /// <summary>
        /// While true, the timer leaves the slider alone so the thumb does not jump during a drag.
        /// </summary>
        bool isDragging;
        internal FileInfo MediaFile;
        int startSeconds;
        int endSeconds;
        string subPath;

        /// <summary>
        /// Without an entry, Source stays null, so the timer started here never changes anything.
        /// </summary>
        public MediaPlayerView()
        {
            InitializeComponent();
            System.Windows.Threading.DispatcherTimer t = new System.Windows.Threading.DispatcherTimer();
            t.Interval = TimeSpan.FromSeconds(0.1);
            t.Tick += Timer_Tick;
            t.Start();
        }
        internal MediaPlayerView(PrilaFens.DB_SettingsData.DBFile Curr, PrilaFens.DB_SettingsData.DBDH_Media item, Func<bool> callback)
        {
            InitializeComponent();


            onChanged = callback;

            file = Curr;
            mediaItem = item;

            startSeconds = item.TimeStart;
            endSeconds = item.TimeEnd;
            subPath = item.SubPath;

            IsFilm = item.IsFilm;

            TitleText.Text = item.Title;

            System.Windows.Threading.DispatcherTimer t = new System.Windows.Threading.DispatcherTimer();
            t.Interval = TimeSpan.FromSeconds(0.1);
            t.Tick += Timer_Tick;
            t.Start();
            // The timer was already started above; these handlers start it again when the view is
            // loaded and stop it when it is unloaded.
            Loaded += (s, e) => t.Start();
            Unloaded += (s, e) => t.Stop();
            // SubPath is joined to the directory without a separator, so it has to begin with one;
            // for example, directory D:\Media with SubPath \a.mp4 gives D:\Media\a.mp4.
            MediaFile = new FileInfo(new FileInfo(Curr.path).Directory.FullName + subPath);
            // If the file does not exist, Source stays null, which turns off the timer logic and
            // the Play button.
            if (MediaFile != null && MediaFile.Exists)
            {
                Player.Source = new Uri(MediaFile.FullName);
            }

            Player.Position = new TimeSpan(0, 0, startSeconds);

            EditorText.Text = Curr.Editor.Title;
            EditorText.ToolTip = Curr.Editor.Description;

            // Any other editor sees the entry read-only.
            if (Curr.Editor.ID != PrilaFens.WinMain.editor.ID)
            {
                EditButton.IsEnabled = false;
                Btn_Delete.IsEnabled = false;
            }

            if (IsFilm)
            {
                // After Play, Stop returns a MediaElement to the beginning, so the position is set
                // back to the clip start afterwards.
                Player.Play();
                Player.Stop();
                Player.Position = new TimeSpan(0, 0, startSeconds);
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {

            if (Player.Source != null)
            {
                // NaturalDuration has no time span until the media has opened, so nothing runs
                // before then.
                if (Player.NaturalDuration.HasTimeSpan && !isDragging)
                {
                    if (Player.Position.TotalSeconds < startSeconds)
                    {
                        Player.Position = new TimeSpan(0, 0, startSeconds);
                    }
                    // The range is set on every tick; for example, start 5 and end 20 keep the
                    // slider between 5 and 20.
                    Slider_time.Minimum = startSeconds;
                    Slider_time.Maximum = endSeconds;
                    Slider_time.Value = Player.Position.TotalSeconds;

                    // The stop handler rewinds only while isPlaying. For example, with start 10
                    // and end 30, the first tick at or after 30 seconds stops playback and returns
                    // to 10.
                    if (Player.Position.TotalSeconds >= endSeconds)
                    {


                        Btn_Stop_Click(null, null);
                    }
                }
            }
        }

        private void Slider_time_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Shows the slider value as a time, using a format string from StringDecoder.
            PositionText.Text = TimeSpan.FromSeconds(Slider_time.Value).ToString(StringDecoder.GetString(994806708));
        }

        private void Slider_time_DragStarted(object sender, DragStartedEventArgs e)
        {
            isDragging = true;
        }

        private void Slider_time_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            isDragging = false;
            // Seeking happens only when the drag ends, not on every value change during the drag.
            Player.Position = TimeSpan.FromSeconds(Slider_time.Value);
        }

        private void Btn_Delete_Click(object sender, RoutedEventArgs e)
        {
            // Only DBFile_Solid files can be deleted from; for any other file type this button
            // does nothing.
            PrilaFens.DB_SettingsData.DBFile_Solid Curr = file as PrilaFens.DB_SettingsData.DBFile_Solid;

            if (Curr != null)
            {
                if (MessageBox.Show("You Really Wanna to Delete?", "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                {
                    Curr.RomoveData(mediaItem);
                    file.Save();

                    onChanged.Invoke();
                }
            }
        }

        private bool CanPlay()
        {
            return Player != null && Player.Source != null;
        }

        private bool CanPause()
        {
            return isPlaying;
        }
        private void Btn_Pause_Click(object sender, RoutedEventArgs e)
        {
            if (CanPause())
            {
                Player.Pause();
            }
        }


        private bool CanStop()
        {
            return isPlaying;
        }

        private void Btn_Stop_Click(object sender, RoutedEventArgs e)
        {
            if (CanStop())
            {
                Player.Stop();
                Player.Position = new TimeSpan(0, 0, startSeconds);
                isPlaying = false;
            }
        }

        private void Btn_Play_Click(object sender, RoutedEventArgs e)
        {
            if (CanPlay())
            {
                if (Player.Position.TotalSeconds < startSeconds)
                {
                    Player.Position = new TimeSpan(0, 0, startSeconds);
                }
                Player.Play();
                isPlaying = true;
            }
        }

        private void Btn_Edit_Click(object sender, RoutedEventArgs e)
        {
            string[] FP = mediaItem.KeyWords;

            RecordingWindow t = new RecordingWindow(mediaItem.Title, mediaItem.SubPath, mediaItem.TimeStart, mediaItem.TimeEnd, IsFilm, file, FP);
            t.Owner = Window.GetWindow(this);
            t.ShowDialog();

            string[] FPx = t.GetFileNames();
            // The edit is applied only if the dialog was accepted, returned at least one file name
            // and gave a non-empty display path.
            if (t.Accepted && FPx.Length > 0 && t.DisplayPath != string.Empty)
            {
                mediaItem.KeyWords = FPx;
                mediaItem.SubPath = t.DisplayPath;
                mediaItem.TimeStart = t.GetStartSeconds();
                mediaItem.TimeEnd = t.GetEndSeconds();
                mediaItem.Title = t.GetNameText();

                // With start -3 and end -1, start becomes 0 and then end is raised to 0.
                if (mediaItem.TimeStart < 0)
                {
                    mediaItem.TimeStart = 0;
                }

                if (mediaItem.TimeEnd < mediaItem.TimeStart)
                {
                    mediaItem.TimeEnd = mediaItem.TimeStart;
                }

                // This view keeps its old range, path and title; only the onChanged callback
                // learns of the edit.
                file.Save();
                onChanged.Invoke();
            }
        }
    }
}
