/*
 * Dialog that edits one media entry of a database file: a title, a start and end second, a media
 * file stored as a path relative to the database folder, and a keyword list. The chosen file plays
 * in Player, and a 0.1 s DispatcherTimer keeps PositionSlider in step with it. A new clip can also
 * be recorded with NAudio from a chosen input device into an Audio subfolder, unless the window
 * was opened with AudioOnly set, which hides the record controls. The chosen device name is kept
 * in a per-user registry value named Microphone and preselected next time. Callers read Accepted
 * and the Get methods after the window closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using NAudio.Wave;

using PrilaFens;
using Microsoft.Win32;
using PrilaFens.DB_SettingsData;
using System.Linq;

namespace App.Scene
{
    /// <summary>
    /// Audio_Window.xaml 的互動邏輯
    /// </summary>
    public sealed partial class SoundRecorderWindow : Window, IF.AUDD
    {
        /// <summary>
        /// Set by the OK and Cancel handlers just before Close; IsAccepted exposes it to callers
        /// once the dialog is gone.
        /// </summary>
        internal bool Accepted;
        public WaveIn Recorder;
        public WaveFileWriter Writer;
        private DB_SettingsData.DBFile dbFile;
        internal bool AudioOnly;
        internal FileInfo SelectedFile;
        /// <summary>
        /// When true, the next MediaOpened resets Start to 0 and End to the media length. OpenFile
        /// sets it; the constructor leaves it false so the caller's range survives loading the
        /// existing file.
        /// </summary>
        private bool resetRangeOnOpen;
        private readonly ObservableCollection<KeywordItem> keyList = new ObservableCollection<KeywordItem>();
        internal int ScratchCount;
        private bool isRecording;
        private bool isPlaying;
        /// <summary>
        /// True while the user drags PositionSlider, so Timer_Tick stops writing the slider and it
        /// does not snap back under the pointer.
        /// </summary>
        private bool isDraggingPosition;
        /// <summary>
        /// Path of the media file relative to the project folder, in the form GetRelativePath
        /// builds, e.g. "/Audio/a.wav".
        /// </summary>
        internal string RelativePath = string.Empty;

        public bool IsAccepted()
        {
            return Accepted;
        }

        internal SoundRecorderWindow(string Title, string txt, int start, int end, bool _Inp, DBFile DBF, params string[] KeyList)
        {
            InitializeComponent();
            this.ShowInTaskbar = false;
            this.AudioOnly = _Inp;
            this.dbFile = DBF;
            this.RelativePath = txt;
            this.NameBox.Text = Title;
            // Polls ten times a second; the Closed handler stops it so it does not keep firing
            // after the window is gone.
            var timerVideoTime = new DispatcherTimer()
            {
                Interval = TimeSpan.FromSeconds(0.1)
            };
            timerVideoTime.Tick += this.Timer_Tick;
            timerVideoTime.Start();
            this.Closed += delegate (object sender, EventArgs args) { timerVideoTime.Stop(); };
            // NaturalDuration is only known once the media has opened, so the range reset waits
            // for this event. A 95.8 s clip gives End = 95 because the cast truncates. The flag is
            // cleared whether or not a reset ran.
            this.Player.MediaOpened += delegate (object sender, RoutedEventArgs args)
            {
                if (this.resetRangeOnOpen)
                {
                    this.StartUpDown.Value = new int?(0);
                    this.EndUpDown.Value = new int?((int)this.Player.NaturalDuration.TimeSpan.TotalSeconds);
                }
                this.resetRangeOnOpen = false;
            };
            this.StartUpDown.Value = new int?(start);
            this.EndUpDown.Value = new int?(end);
            this.FileNameText.Text = txt;
            foreach (string text in KeyList)
            {
                this.keyList.Add(new KeywordItem(text));
            }
            this.FileGrid.ItemsSource = this.keyList;
            // txt is appended straight to the database folder's full path, so it needs a leading
            // separator, as GetRelativePath output has.
            this.SelectedFile = new FileInfo(new FileInfo(DBF.path).Directory.FullName + txt);
            if (this.SelectedFile != null && this.SelectedFile.Exists)
            {
                this.Player.Source = new Uri(this.SelectedFile.FullName);
                this.resetRangeOnOpen = false;
            }

            int deviceCount = WaveIn.DeviceCount;
            List<string> recordingDevicesList = new List<string>();
            // Saved device name from the last OK; empty when the value does not exist.
            string valueString = (string)Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\AutoEtabsByExampleDev\\",
                "Microphone",
                string.Empty);

            // Stays 0 when no device name matches the saved one; if two devices share that name,
            // the later index wins.
            int indexMachingData = 0;
            //get list recording devices
            for (int i = 0; i < deviceCount; i++)
            {
                var capabilities = WaveIn.GetCapabilities(i);
                string productNameString = capabilities.ProductName;
                recordingDevicesList.Add(productNameString);

                if (valueString == productNameString)
                {
                    indexMachingData = i;
                }
            }
            this.DeviceBox.ItemsSource = recordingDevicesList;
            this.DeviceBox.SelectedIndex = indexMachingData;

            if (_Inp)
            {
                this.RecordPanel.Visibility = Visibility.Hidden;
                this.RecordButton.Visibility = Visibility.Hidden;
            }
        }

        internal string GetTitle()
        {
            return this.NameBox.Text;
        }

        /// <summary>
        /// Value is int?, so an emptied up-down makes .Value throw InvalidOperationException;
        /// GetEnd behaves the same.
        /// </summary>
        internal int GetStart()
        {
            return this.StartUpDown.Value.Value;
        }

        internal int GetEnd()
        {
            return this.EndUpDown.Value.Value;
        }

        /// <summary>
        /// Names come back in grid order, duplicates and empty names included.
        /// </summary>
        internal string[] GetFileNames()
        {
            return (from item in this.keyList
                    select item.Name).ToArray<string>();
        }

        /// <summary>
        /// Only OK persists the device choice; Cancel leaves the registry value unchanged.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (DeviceBox.SelectedItem is String SelectedRecordingDevice)
            {
                Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\AutoEtabsByExampleDev\\",
                    "Microphone",
                    SelectedRecordingDevice, RegistryValueKind.String);
            }

            this.Accepted = true;
            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Accepted = false;
            this.Close();
        }

        /// <summary>
        /// Does nothing until the media has opened and reports a duration. When playback reaches
        /// the end, Stop_Executed clears isPlaying, so Pause is disabled and Record enabled again.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (this.Player.Source != null && this.Player.NaturalDuration.HasTimeSpan && !this.isDraggingPosition)
            {
                this.PositionSlider.Minimum = 0.0;
                this.PositionSlider.Maximum = this.Player.NaturalDuration.TimeSpan.TotalSeconds;
                this.PositionSlider.Value = this.Player.Position.TotalSeconds;
                if (this.Player.Position.TotalSeconds >= this.Player.NaturalDuration.TimeSpan.TotalSeconds)
                {
                    this.Stop_Executed(null, null);
                }
            }
        }

        private void Browse_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void Play_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.Player != null && this.Player.Source != null);
        }

        private void Play_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.Player.Play();
            this.isPlaying = true;
        }

        /// <summary>
        /// Pause leaves isPlaying set, so after pausing, Pause stays enabled and Record stays
        /// disabled until Stop.
        /// </summary>
        private void Pause_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.isPlaying;
        }

        private void Pause_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.Player.Pause();
        }

        private void Stop_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.isPlaying || this.isRecording;
        }

        /// <summary>
        /// Also called with null arguments from Timer_Tick. StopRecording raises RecordingStopped,
        /// whose handler disposes Recorder and Writer.
        /// </summary>
        private void Stop_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.Player.Stop();
            this.isPlaying = false;
            if (this.isRecording)
            {
                this.Recorder.StopRecording();
                this.isRecording = false;
            }
        }

        private void Record_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !this.isPlaying;
        }

        /// <summary>
        /// Records 8 kHz mono into a new numbered WAV file. The call blocks on a modal
        /// ConfirmWindow while recording runs; closing it stops recording, and only a confirmed
        /// take is opened and played. An unconfirmed file is left on disk.
        /// </summary>
        private void Record_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.isRecording = true;
            // Device 0 is used unless a device's product name equals the entry selected in
            // DeviceBox.
            this.Recorder = new WaveIn
            {
                WaveFormat = new WaveFormat(8000, 1),
                DeviceNumber = 0
            };

            int deviceCount = WaveIn.DeviceCount;
            for (int deviceIndex = 0; deviceIndex < deviceCount; deviceIndex++)
            {
                var capabilities = WaveIn.GetCapabilities(deviceIndex);
                string productNameString = capabilities.ProductName;
                if (productNameString == this.DeviceBox.SelectedItem.ToString())
                {
                    this.Recorder.DeviceNumber = deviceIndex;
                    break;
                }
            }

            this.Recorder.DataAvailable += this.Recorder_DataAvailable;
            this.Recorder.RecordingStopped += this.Recorder_RecordingStopped;

            string fullName = new FileInfo(this.dbFile.path).Directory.FullName;

            string directorypath = fullName + "/Audio/";
            DirectoryInfo dre = new DirectoryInfo(directorypath);
            if (!dre.Exists)
            {
                dre.Create();
            }
            // Picks the lowest unused number, compared case-insensitively; with Auto_Record_0, 1
            // and 3 present, the loop stops at 2.
            int fileIndex = 0;
            var matchFies = dre.GetFiles("Auto_Record_*.wav", SearchOption.TopDirectoryOnly);
            while (matchFies.Any(m => m.Name.ToLower() == ("Auto_Record_" + fileIndex.ToString() + ".wav").ToLower()))
            {
                fileIndex++;
            }

            FileInfo NextFileinFo = new FileInfo(directorypath + "/Auto_Record_" + (fileIndex) + ".wav");

            // The writer is created before StartRecording so early DataAvailable buffers are not
            // skipped by the null check.
            this.Writer = new WaveFileWriter(NextFileinFo.FullName, this.Recorder.WaveFormat);
            this.Recorder.StartRecording();

            global::Views.ConfirmWindow confirmWindow = new global::Views.ConfirmWindow();
            confirmWindow.ShowDialog();

            // Reached only after the confirm dialog has been closed.
            this.Recorder.StopRecording();
            this.isRecording = false;
            if (confirmWindow.confirmed)
            {
                this.OpenFile(NextFileinFo.FullName);
            }
            this.isRecording = false;
        }

        /// <summary>
        /// Writes only the BytesRecorded part, since the buffer can be larger than the data it
        /// holds; flushing after each buffer keeps the file on disk up to date.
        /// </summary>
        private void Recorder_DataAvailable(object sender, WaveInEventArgs e)
        {
            if (this.Writer != null)
            {
                this.Writer.Write(e.Buffer, 0, e.BytesRecorded);
                this.Writer.Flush();
            }
        }

        /// <summary>
        /// Disposing the writer completes the WAV file; both fields are nulled so any later
        /// DataAvailable call skips writing.
        /// </summary>
        private void Recorder_RecordingStopped(object sender, StoppedEventArgs e)
        {
            if (this.Recorder != null)
            {
                this.Recorder.Dispose();
                this.Recorder = null;
            }
            if (this.Writer != null)
            {
                this.Writer.Dispose();
                this.Writer = null;
            }
        }

        private void PositionSlider_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            this.isDraggingPosition = true;
        }

        private void PositionSlider_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            this.isDraggingPosition = false;
            // Seeking happens once, on release, not on every value change during the drag.
            this.Player.Position = TimeSpan.FromSeconds(this.PositionSlider.Value);
        }

        private void PositionSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // "c" format: 75.5 s shows as 00:01:15.5000000.
            this.PositionText.Text = TimeSpan.FromSeconds(this.PositionSlider.Value).ToString("c");
        }

        /// <summary>
        /// Reopens the dialog until a file inside the database folder is picked or the dialog is
        /// cancelled. Cancelling clears SelectedFile but leaves Player and RelativePath as they
        /// were.
        /// </summary>
        private void BrowseFile(object sender, RoutedEventArgs e)
        {
            bool dialogAiucond = true;

            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.InitialDirectory = new FileInfo(this.dbFile.path).Directory.FullName;
            if (AudioOnly)
            {
                fileDialog.Filter = "Audio files (*.mp3,*.wav)|*.mp3;*.wav;|All files (*.*)|*.*";
            }
            else
            {
                fileDialog.Filter = "Video files (*.mp4)|*.mp4;|All files (*.*)|*.*";
            }

            while (fileDialog.ShowDialog() == dialogAiucond)
            {
                if (this.IsInsideProjectFolder(fileDialog.FileName))
                {
                    this.OpenFile(fileDialog.FileName);
                    return;
                }
                else
                {
                    MessageBox.Show("Selected File Path must base on Project Data Folder\nPlease Select the FiLe Location Under Project File.", "Wrong Path Detch", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }

            this.SelectedFile = null;
        }

        /// <summary>
        /// Loads and starts playing the file, asks MediaOpened to reset the range to the full
        /// length, and stores the path relative to the folder of WinMain.curr_Help.path in
        /// RelativePath and FileNameText.
        /// </summary>
        private void OpenFile(string aOpenFilePath)
        {
            this.SelectedFile = new FileInfo(aOpenFilePath);
            this.Player.Source = new Uri(aOpenFilePath);
            this.resetRangeOnOpen = true;
            this.Play_Executed(null, null);

            FileInfo ProjetbaseFile = new FileInfo(WinMain.curr_Help.path);

            FileInfo SelectedBaseFile = new FileInfo(aOpenFilePath);


            DirectoryInfo ProjetbaseFolder = ProjetbaseFile.Directory;

            this.RelativePath = this.GetRelativePath(ProjetbaseFolder, SelectedBaseFile);
            this.FileNameText.Text = this.RelativePath;
        }

        /// <summary>
        /// True when aPath's folder is the database folder or lies anywhere below it, found by
        /// walking Parent links and comparing full names exactly. With the database in C:\P,
        /// C:\P\Audio\a.wav passes, while C:\Q\a.wav fails once the walk reaches the drive root.
        /// </summary>
        private bool IsInsideProjectFolder(string aPath)
        {

            FileInfo DataBaseFile = new FileInfo(this.dbFile.path);
            FileInfo SelectedFile = new FileInfo(aPath);

            DirectoryInfo DataBaseFolder = DataBaseFile.Directory;
            DirectoryInfo SelectedFolder = SelectedFile.Directory;

            if(SelectedFolder.FullName == DataBaseFolder.FullName)
            {
                return true;
            }

            bool isOk = false;
            while (SelectedFolder.Parent != null)
            {
                if (SelectedFolder.Parent.FullName == DataBaseFolder.FullName)
                {
                    //EQUIL TO PROJET FOLDER
                    isOk = true;
                    break;
                }

                SelectedFolder = SelectedFolder.Parent;
            }

            return isOk;
        }

        /// <summary>
        /// Collects names from the file upward until the project folder is reached, then reverses
        /// them. With project C:\P, C:\P\Audio\a.wav gives "/Audio/a.wav" and C:\P\a.wav gives
        /// "/a.wav". If the project folder is never reached, the walk stops below the drive root,
        /// so C:\Q\a.wav gives "/Q/a.wav".
        /// </summary>
        private string GetRelativePath(DirectoryInfo ProjetbaseFolder, FileInfo SelectedBaseFile)
        {
            DirectoryInfo currentFolder = SelectedBaseFile.Directory;
            List<string> names = new List<string>();

            if (currentFolder.FullName == ProjetbaseFolder.FullName) //base folder itself!
            {
                return "/" + SelectedBaseFile.Name;
            }

            names.Add(SelectedBaseFile.Name);
            while (currentFolder.Parent != null)
            {
                if (currentFolder.Parent.FullName == ProjetbaseFolder.FullName)
                {
                    names.Add(currentFolder.Name);
                    break;
                }
                else
                {
                    names.Add(currentFolder.Name);
                    currentFolder = currentFolder.Parent;
                }
            }

            string tmmm = string.Empty;
            names.Reverse();


            foreach (string ss in names)
            {
                tmmm += "/" + ss;
            }

            return tmmm;
        }
    }
}
