/*
 * A modal WPF window for choosing, playing or recording an audio clip and setting start and end
 * seconds, which the caller reads back after it closes through IsAccepted, GetPath,
 * GetStartSeconds, GetEndSeconds and GetFileNames. The constructor loads the clip named by a path
 * relative to the data file's folder, fills the name grid and the input device list, and starts a
 * 100 ms timer that keeps the position slider in step with the player. Recording writes NAudio
 * capture into the next free audio_N.wav under a Recordings folder while a confirm dialog stays
 * open. Picked or recorded clips are stored as backslash-led relative paths, and picked files must
 * sit in or below the data file's folder.
 */
using PrilaFens;
using NAudio.Wave;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using DB = PrilaFens.DB_SettingsData;

namespace Views
{
    public sealed partial class AudioRecorder : Window, IF.AUDD
    {
        /// <summary>
        /// Capture device and its WAV writer; both exist only during a recording and are disposed
        /// and set to null when it stops.
        /// </summary>
        public WaveIn Recorder;
        public WaveFileWriter RecordingWriter;
        #region Vars

        private DB.DBFile db_file;
        internal bool DialogAccepted = false;
        /// <summary>
        /// One FileItem per name passed to the constructor, bound to FileGrid; GetFileNames reads
        /// the names back in the same order.
        /// </summary>
        private ObservableCollection<FileItem> columns = new ObservableCollection<FileItem>();
        /// <summary>
        /// Backslash-led path of the current clip relative to a folder, for example
        /// "\Recordings\audio_0.wav"; it is also shown in FileNameText.
        /// </summary>
        internal string RelativePath = string.Empty;
        internal bool IsPlaybackOnly;
        internal FileInfo CurrentFile;
        internal int Reserved;
        private bool DragOn = false;

        #endregion
        /// <summary>
        /// Set by SetFile so that the next MediaOpened resets the start and end boxes to cover the
        /// whole new clip; the clip loaded by the constructor keeps the times it was given.
        /// </summary>
        private bool isStartup = false;
        internal AudioRecorder(string p_name, string p_dir,
                               int startTime, int endTime,
                               bool isControl,
                               DB.DBFile p_file, params string[] UINames)
        {
            InitializeComponent();
            ShowInTaskbar = false;
            this.IsPlaybackOnly = isControl;
            db_file = p_file;
            RelativePath = p_dir;
            PathTextBox.Text = p_name;

            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(.1);
            timer.Tick += Timer_Tick;
            timer.Start();
            Closed += (c, s) => timer.Stop();

            Player.MediaOpened += (c, s) =>
            {
                if (isStartup)
                {
                    StartUpDown.Value = 0;
                    EndUpDown.Value = (int)Player.NaturalDuration.TimeSpan.TotalSeconds;
                }
                isStartup = false;
            };

            StartUpDown.Value = startTime;
            EndUpDown.Value = endTime;
            FileNameText.Text = p_dir;
            foreach (var name in UINames)
            {
                columns.Add(new FileItem(name));
            }
            FileGrid.ItemsSource = columns;
            // The relative path is appended to the data file's folder, so it must begin with a
            // backslash: a data file at C:\W\p.db and p_dir "\Recordings\audio_0.wav" give
            // C:\W\Recordings\audio_0.wav.
            CurrentFile = new FileInfo(new FileInfo(p_file.path).Directory.FullName + p_dir);
            if (CurrentFile != null && CurrentFile.Exists)
            {
                Player.Source = new Uri(CurrentFile.FullName);
                isStartup = false;
            }
            var device_count = WaveIn.DeviceCount;
            var DeviceList = new List<string>();
            // The device name saved by OkClick is matched against every capture device's product
            // name; the last match wins and index 0 is used when none matches.
            var CurrDevice_name = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\FenbeVia\AI\Audio", "DeviceName", string.Empty);
            var device_index = 0;
            for (var i = 0; i < device_count; i++)
            {
                var device_name = WaveIn.GetCapabilities(i).ProductName;
                DeviceList.Add(device_name);
                if (CurrDevice_name == device_name)
                {
                    device_index = i;
                }
            }
            DeviceComboBox.ItemsSource = DeviceList;
            DeviceComboBox.SelectedIndex = device_index;
            // In playback-only mode the recording controls are hidden, and IF_Click offers only
            // WAV files.
            if (isControl)
            {
                RecordPanel.Visibility = Visibility.Collapsed;
                RecordButton.Visibility = Visibility.Collapsed;
            }
        }
        bool IF.AUDD.IsAccepted()
        {
            return DialogAccepted;
        }

        internal string GetPath()
        {
            return PathTextBox.Text;
        }

        internal int GetStartSeconds()
        {
            // Value is a nullable int; an emptied box reports 0.
            return StartUpDown.Value.GetValueOrDefault();
        }

        internal int GetEndSeconds()
        {
            // An emptied end box falls back to the loaded clip's whole length in whole seconds, or
            // 0 when no length is known yet.
            return EndUpDown.Value ?? (Player.NaturalDuration.HasTimeSpan ? (int)Player.NaturalDuration.TimeSpan.TotalSeconds : 0);
        }

        internal string[] GetFileNames()
        {
            return columns.Select(c => c.Name).ToArray();
        }
        #region Misc

        private void OkClick(object sender, RoutedEventArgs e)
        {
            // Saves the chosen device name so the next window preselects it.
            if (DeviceComboBox.SelectedItem is string device_id)
            {
                Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\FenbeVia\AI\Audio", "DeviceName", device_id, Microsoft.Win32.RegistryValueKind.String);
            }
            DialogAccepted = true;
            Close();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            DialogAccepted = false;
            Close();
        }

        /// <summary>
        /// Runs every 0.1 s; it leaves the slider alone while the user drags it, and stops playback
        /// once the position reaches the clip's end.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (Player.Source != null)
            {
                if (Player.NaturalDuration.HasTimeSpan && !DragOn)
                {
                    PositionSlider.Minimum = 0;
                    PositionSlider.Maximum = Player.NaturalDuration.TimeSpan.TotalSeconds;
                    PositionSlider.Value = Player.Position.TotalSeconds;
                    if (Player.Position.TotalSeconds >= Player.NaturalDuration.TimeSpan.TotalSeconds)
                    {
                        PC_Stop(null, null);
                    }
                }
            }
        }
        #endregion Misc
        #region Media Controler
        private void PC_CanExe(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void PC_Play_CanExe(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Player != null && Player.Source != null;
        }
        /// <summary>
        /// Set by Play and cleared only by Stop, so after Pause the Pause and Stop commands stay
        /// enabled and Record stays disabled.
        /// </summary>
        private bool isPlaying = false;
        private void PC_Play(object sender, ExecutedRoutedEventArgs e)
        {
            Player.Play();
            isPlaying = true;
        }

        private void PC_Pause_CanExe(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = isPlaying;
        }
        private void PC_Pause(object sender, ExecutedRoutedEventArgs e)
        {
            Player.Pause();
        }
        private bool isRecording = false;
        private void PC_Stop_CanExe(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = isPlaying || isRecording;
        }

        private void PC_Stop(object sender, ExecutedRoutedEventArgs e)
        {
            Player.Stop();
            isPlaying = false;
            if (isRecording)
            {
                Recorder.StopRecording();
                isRecording = false;
            }
        }

        private void PC_Record_CanExe(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !isPlaying;
        }

        private void PC_Record(object sender, ExecutedRoutedEventArgs e)
        {
            int audio_id;
            isRecording = true;
            Recorder = new WaveIn();
            // 8000 samples per second, one channel.
            Recorder.WaveFormat = new WaveFormat(8000, 1);
            Recorder.DeviceNumber = 0;
            // Uses the device whose product name matches the combo box selection, or device 0 when
            // none does.
            var endPos = WaveIn.DeviceCount;
            var i = 0;
            for (; i < endPos; i++)
            {
                if (WaveIn.GetCapabilities(i).ProductName == DeviceComboBox.SelectedItem.ToString())
                {
                    Recorder.DeviceNumber = i;
                    break;
                }
            }
            Recorder.DataAvailable += WaveIn_DataAvailable;
            // Runs when capture actually stops; it releases the recorder, and the writer if it is
            // still open.
            Recorder.RecordingStopped += (s, args) =>
            {
                if (Recorder != null)
                {
                    Recorder.Dispose();
                    Recorder = null;
                }
                if (RecordingWriter != null)
                {
                    RecordingWriter.Dispose();
                    RecordingWriter = null;
                }
            };
            var dir_name = new FileInfo(db_file.path).Directory.FullName + "\\Recordings";
            var dir = new DirectoryInfo(dir_name);
            if (!dir.Exists)
                dir.Create();
            // Picks the lowest unused number, comparing names in lower case: with audio_0.wav and
            // audio_1.wav present the new file is audio_2.wav.
            audio_id = 0;
            var all_files = dir.GetFiles("*.wav", SearchOption.TopDirectoryOnly);
            while (all_files.Any(c => c.Name.ToLower() == $"audio_{audio_id}.wav"))
            {
                audio_id++;
            }
            var file_code = new FileInfo(dir_name + $"\\audio_{audio_id}.wav");
            // The writer is created before capture starts so that the first DataAvailable buffer
            // has somewhere to go.
            RecordingWriter = new WaveFileWriter(file_code.FullName, Recorder.WaveFormat);
            Recorder.StartRecording();
            // ShowDialog blocks until the confirm window closes, and capture keeps running
            // meanwhile, so the dialog's lifetime sets the recording length.
            var dialog = new ConfirmWindow();
            dialog.Owner = this;
            dialog.ShowDialog();
            Recorder.StopRecording();
            // Disposing the writer completes the WAV file before it can be loaded; an unconfirmed
            // recording is left in the folder and not loaded.
            if (RecordingWriter != null)
            {
                RecordingWriter.Dispose();
                RecordingWriter = null;
            }
            isRecording = false;
            if (dialog.confirmed)
            {
                SetFile(file_code.FullName);
            }
            isRecording = false;
        }

        /// <summary>
        /// Appends each captured buffer to the WAV file and flushes it at once, so the file on disk
        /// keeps up with the capture.
        /// </summary>
        private void WaveIn_DataAvailable(object sender, WaveInEventArgs e)
        {
            if (RecordingWriter != null)
            {
                RecordingWriter.Write(e.Buffer, 0, e.BytesRecorded);
                RecordingWriter.Flush();
            }
        }
        #endregion Media Controler
        #region Actions

        /// <summary>
        /// While a drag is in progress the timer stops writing the player position into the slider,
        /// so the thumb follows the user.
        /// </summary>
        private void selector_DragStarted(object sender, DragStartedEventArgs e)
        {
            DragOn = true;
        }

        private void selector_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            DragOn = false;
            // Seeking happens only when the drag ends, not on every value change.
            Player.Position = TimeSpan.FromSeconds(PositionSlider.Value);
        }

        private void selector_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Shown as hours, minutes and seconds, for example 75.4 s as 00:01:15.
            PositionText.Text = TimeSpan.FromSeconds(PositionSlider.Value).ToString(@"hh\:mm\:ss");
        }
        #endregion Actions
        #region file change
        private void IF_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.InitialDirectory = new FileInfo(db_file.path).Directory.FullName;
            if (IsPlaybackOnly)
            {
                dialog.Filter = "WAV (*.wav)|*.wav";
            }
            else
            {
                dialog.Filter = "WAV (*.wav)|*.wav|M4A (*.m4a)|*.m4a|MP3 (*.mp3)|*.mp3";
            }
            var get = false;
            // Reopens the file dialog until the user picks a file inside the allowed folder or
            // cancels.
            while (true)
            {
                if (dialog.ShowDialog() == true)
                {
                    if (isFilePathProper(dialog.FileName))
                    {
                        get = true;
                        break;
                    }
                    else
                    {
                        MessageBox.Show("Please seclect a file that is located in the Auto-ETABS Working directory!",
                                        "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
                else
                {
                    break;
                }
            }
            if (get)
            {
                SetFile(dialog.FileName);
            }
            else
            {
                // Cancelling clears the current file but keeps the player source and the shown
                // path.
                CurrentFile = null;
            }
        }

        /// <summary>
        /// Loads and starts playing the clip, marks it so MediaOpened resets the start and end
        /// boxes, then stores its path relative to the folder of the WinMain.curr_Help.path file.
        /// </summary>
        private void SetFile(string path)
        {
            CurrentFile = new FileInfo(path);
            Player.Source = new Uri(path);
            isStartup = true;
            PC_Play(null, null);
            var dir_1 = new FileInfo(WinMain.curr_Help.path);
            var dir_2 = new FileInfo(path);
            var dir_file = dir_1.Directory;
            RelativePath = tools(dir_file, dir_2);
            FileNameText.Text = RelativePath;
        }

        /// <summary>
        /// True when the file's folder equals the data file's folder or has it as an ancestor,
        /// comparing full names as plain strings: with the data file in C:\W, C:\W\a\b\x.wav walks
        /// up from C:\W\a\b to C:\W\a, whose parent matches.
        /// </summary>
        private bool isFilePathProper(string path)
        {
            FileInfo sol_dir = new FileInfo(db_file.path);
            FileInfo rec_dir = new FileInfo(path);
            DirectoryInfo sol_folder = sol_dir.Directory;
            DirectoryInfo rec_folder = rec_dir.Directory;
            if (rec_folder.FullName == sol_folder.FullName)
            {
                return true;
            }
            var selectable = false;
            while (rec_folder.Parent != null)
            {
                if (rec_folder.Parent.FullName == sol_folder.FullName)
                {
                    selectable = true;
                    break;
                }
                else
                {
                    rec_folder = rec_folder.Parent;
                }
            }
            return selectable;
        }

        /// <summary>
        /// Walks up from the file's folder to query, collecting names, then joins them from the top
        /// down with leading backslashes: query C:\W and file C:\W\a\b\x.wav give x.wav, b, a,
        /// reversed to "\a\b\x.wav".
        /// </summary>
        private string tools(DirectoryInfo query, FileInfo file)
        {
            var folder = file.Directory;
            var stack = new List<string>();
            if (folder.FullName == query.FullName)
            {
                // A file directly in query becomes "\" plus its name.
                return "\\" + file.Name;
            }
            else
            {
                stack.Add(file.Name);
                while (folder.Parent != null)
                {
                    if (folder.Parent.FullName == query.FullName)
                    {
                        stack.Add(folder.Name);
                        break;
                    }
                    else
                    {
                        stack.Add(folder.Name);
                        folder = folder.Parent;
                    }
                }
                var result = string.Empty;
                stack.Reverse();
                foreach (var folder_name in stack)
                {
                    result += "\\" + folder_name;
                }
                return result;
            }
        }
        #endregion file change
    }

}
