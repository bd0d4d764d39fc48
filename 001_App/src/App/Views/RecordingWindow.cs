/*
 * Two WPF views live here. ActionPanel turns the commands of an IEditableCollection data context
 * into Fluent buttons, each wired to its item's handlers through its own routed command.
 * RecordingWindow is a dialog for picking, previewing or recording an audio or media file inside
 * the project folder, along with a start and end in seconds. Its player, seek slider and a 0.1 s
 * timer share the isPlaying, isRecording and isDragging flags. Recording uses NAudio WaveIn into a
 * numbered wav under an Audio folder, and the chosen capture device name is kept in the registry
 * between sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using NAudio.Wave;
namespace App.Views
{
    public sealed partial class ActionPanel : System.Windows.Controls.UserControl {
        
        /// <summary>
        /// Buttons are built only once a data context arrives, so the constructor just subscribes
        /// to DataContextChanged after loading the XAML.
        /// </summary>
        public ActionPanel()
        {
            this.InitializeComponent();
            this.DataContextChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.OnDataContextChanged);
        }
        
        /// <summary>
        /// If the new DataContext is not an IEditableCollection, including null, nothing is built
        /// or changed. Otherwise one button is added to ButtonPanel for each command the collection
        /// returns.
        /// </summary>
        private void OnDataContextChanged(Object sender, System.Windows.DependencyPropertyChangedEventArgs e) {
            Fluent.Button button;
            Dialogs.IEditableCollection source = DataContext as Dialogs.IEditableCollection;
            if ((source != null)) {
                foreach (var item in source.GetCommands()) {
                    button = new Fluent.Button();
                    // A command with an empty name gets no icon. Otherwise both icon sizes use the
                    // same small image, so a name "Save" maps to ".../SmallIcons/Save.png".
                    if ((item.GetName() != string.Empty)) {
                        button.Icon = (("pack://application:,,,/PrilaFens;component/Resources/Images/SmallIcons/" + item.GetName()) 
                                    + ".png");
                        button.LargeIcon = (("pack://application:,,,/PrilaFens;component/Resources/Images/SmallIcons/" + item.GetName()) 
                                    + ".png");
                    }
                    button.Header = item.GetTitle();
                    // In GMSG mode Tag and CommandParameter follow ToolbarHost's Tag, and in any
                    // other mode they follow ItemList's Tag, one way. The item's handlers
                    // therefore receive whatever the visible host currently holds in Tag.
                    if ((source.GetSource() == ViewMode.GMSG)) {
                        button.SetBinding(Fluent.Button.TagProperty, new System.Windows.Data.Binding("Tag") {
                                    Source = this.ToolbarHost,
                                    Mode = System.Windows.Data.BindingMode.OneWay});
                        button.SetBinding(Fluent.Button.CommandParameterProperty, new System.Windows.Data.Binding("Tag") {
                                    Source = this.ToolbarHost,
                                    Mode = System.Windows.Data.BindingMode.OneWay});
                    }
                    else {
                        button.SetBinding(Fluent.Button.TagProperty, new System.Windows.Data.Binding("Tag") {
                                    Source = this.ItemList,
                                    Mode = System.Windows.Data.BindingMode.OneWay});
                        button.SetBinding(Fluent.Button.CommandParameterProperty, new System.Windows.Data.Binding("Tag") {
                                    Source = this.ItemList,
                                    Mode = System.Windows.Data.BindingMode.OneWay});
                    }
                    // Each button gets a fresh RoutedUICommand instance, so the CommandBinding
                    // created next matches only this button and routes its Execute and CanExecute
                    // to this item alone.
                    System.Windows.Input.RoutedUICommand command = new System.Windows.Input.RoutedUICommand("PlaceHolder", "PlaceHolder", typeof(CommandPanel), new System.Windows.Input.InputGestureCollection());
                    button.Command = command;
                    System.Windows.Input.CommandBinding binding = new System.Windows.Input.CommandBinding(command);
                    binding.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(item.OnExecuted);
                    binding.CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(item.OnCanExecute);
                    // The binding sits on this panel's CommandBindings. The button lives inside
                    // the panel, so its routed command bubbles up here.
                    this.CommandBindings.Add(binding);
                    button.Margin = new System.Windows.Thickness(2);
                    this.ButtonPanel.Children.Add(button);
                }
                // Visibility follows the same mode test used for the bindings, so the visible host
                // is the one whose Tag the buttons read.
                if ((source.GetSource() == ViewMode.GMSG)) {
                    this.ToolbarHost.Visibility = System.Windows.Visibility.Visible;
                    this.ItemList.Visibility = System.Windows.Visibility.Collapsed;
                }
                else {
                    this.ToolbarHost.Visibility = System.Windows.Visibility.Collapsed;
                    this.ItemList.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }
    }
}
namespace App.Views
{
	public sealed partial class RecordingWindow : 
			System.Windows.Window, Dialogs.AUDD {
		
		/// <summary>
		/// Set true only by OnOkClick, and read by callers through AUDD.IsAccepted after the window
		/// closes.
		/// </summary>
		internal bool Accepted;
		
		/// <summary>
		/// Created anew by each OnRecord, then disposed and set to null in OnRecordingStopped.
		/// </summary>
		public NAudio.Wave.WaveIn Capture;
		
		/// <summary>
		/// Opened in OnRecord and fed by OnDataAvailable. Whichever of OnRecord or
		/// OnRecordingStopped reaches it first disposes it, and the null checks turn the other into
		/// a no-op.
		/// </summary>
		public NAudio.Wave.WaveFileWriter Writer;
		
		private PrilaFens.DB_SettingsData.DBFile settingsFile;
		
		/// <summary>
		/// When true, the record controls are hidden and browsing is limited to wav files.
		/// </summary>
		internal bool AudioOnly;
		
		/// <summary>
		/// Set by the constructor and by LoadFile, and cleared when browsing is cancelled.
		/// </summary>
		internal System.IO.FileInfo SelectedFile;
		
		/// <summary>
		/// When true, the next MediaOpened overwrites the start and end boxes with 0 and the media
		/// length. LoadFile sets it, and the constructor clears it so the range passed in survives.
		/// </summary>
		private bool resetRange;
		
		internal int ReservedCount;
		
		private bool isRecording;
		
		private bool isPlaying;
		
		/// <summary>
		/// While true, the timer leaves the slider alone so it does not jump under the user's drag.
		/// </summary>
		private bool isDragging;
		
		private System.Collections.ObjectModel.ObservableCollection<FileItem> files = 
				new System.Collections.ObjectModel.ObservableCollection<FileItem>();
		
		/// <summary>
		/// Starts as the path passed in and is replaced by a relative path whenever LoadFile runs.
		/// </summary>
		internal string DisplayPath = string.Empty;
		
		/// <summary>
		/// Each entry of fileNames becomes one FileItem row in the grid. The start, end and name
		/// values prefill the edit boxes.
		/// </summary>
		internal RecordingWindow(string name, string path, int start, int end, 
				bool audioOnly, PrilaFens.DB_SettingsData.DBFile settings, params string[] fileNames) {
            this.InitializeComponent();
            this.ShowInTaskbar = false;
            this.AudioOnly = audioOnly;
            this.settingsFile = settings;
            this.DisplayPath = path;
            this.NameBox.Text = name;
            // The timer drives the seek slider every 0.1 s and is stopped on Closed, so it does
            // not keep ticking after the window is gone.
            System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer {
                        Interval = TimeSpan.FromSeconds(0.1)};
            timer.Tick += new System.EventHandler(this.OnTimerTick);
            timer.Start();
            this.Closed += delegate (object sender, EventArgs args) { timer.Stop(); };
            this.Player.MediaOpened += new RoutedEventHandler(this.OnMediaOpened);
            this.StartBox.Value = start;
            this.EndBox.Value = end;
            this.PathText.Text = path;
            foreach (string fileName in fileNames) {
                this.files.Add(new FileItem(fileName));
            }
            this.FileGrid.ItemsSource = this.files;
            // The path is appended to the settings file's directory by plain string concatenation
            // with no separator added. For example, directory C:\Proj plus "\Audio\a.wav" gives
            // C:\Proj\Audio\a.wav.
            this.SelectedFile = new System.IO.FileInfo(new System.IO.FileInfo(settings.path).Directory.FullName + path);
            // Only an existing file is loaded, and resetRange stays false so the start and end
            // passed in are not overwritten when the media opens.
            if (((this.SelectedFile != null) 
                        && this.SelectedFile.Exists)) {
                this.Player.Source = new Uri(this.SelectedFile.FullName);
                this.resetRange = false;
            }
            // Capture devices are listed by product name. The selected index is the last device
            // whose name equals the saved value, or 0 when none matches.
            int deviceCount = WaveIn.DeviceCount;
            List<string> devices = new List<string>();
            // Reads the device name that OnOkClick stores, defaulting to an empty string when
            // nothing has been saved.
            string savedDevice = ((string)(Microsoft.Win32.Registry.GetValue(UIChanger.GetFourthLabel(), "AudioDevice", string.Empty)));
            int selectedIndex = 0;
            for (int index = 0; (index < deviceCount); index = (index + 1)) {
                string productName = WaveIn.GetCapabilities(index).ProductName;
                devices.Add(productName);
                if ((savedDevice == productName)) {
                        selectedIndex = index;
                }
            }
            this.DeviceBox.ItemsSource = devices;
            this.DeviceBox.SelectedIndex = selectedIndex;
            if (audioOnly) {
                this.RecordPanel.Visibility = System.Windows.Visibility.Collapsed;
                this.RecordButton.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
		
		bool Dialogs.AUDD.IsAccepted() {
            return this.Accepted;
        }
        
        internal string GetNameText() {
            return this.NameBox.Text;
        }
        
        internal int GetStartSeconds() {
            // Value is nullable; an emptied box reports 0.
            return this.StartBox.Value.GetValueOrDefault();
        }
        
        /// <summary>
        /// An empty end box falls back to the media length truncated to whole seconds, or 0 if the
        /// length is unknown. For example, 95.7 s of media gives 95.
        /// </summary>
        internal int GetEndSeconds() {
            return this.EndBox.Value ?? (this.Player.NaturalDuration.HasTimeSpan ? (int)this.Player.NaturalDuration.TimeSpan.TotalSeconds : 0);
        }
        
        /// <summary>
        /// Returns the names in the grid's current order.
        /// </summary>
        internal string[] GetFileNames() {
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(this.files, (FileItem item) => {
                        return item.Name;
                    }));
        }
        
        /// <summary>
        /// The length is truncated, so 61.9 s sets the end box to 61. The flag is always cleared,
        /// so only the first open after LoadFile resets the range.
        /// </summary>
        private void OnMediaOpened(object sender, RoutedEventArgs e) {
            if (this.resetRange) {
                this.StartBox.Value = 0;
                this.EndBox.Value = ((int)(this.Player.NaturalDuration.TimeSpan.TotalSeconds));
            }
            this.resetRange = false;
        }
        
        /// <summary>
        /// Saves the chosen device under the same registry value the constructor reads, so the
        /// choice is preselected next time.
        /// </summary>
        private void OnOkClick(object sender, RoutedEventArgs e) {
            string device = this.DeviceBox.SelectedItem as string;
            if ((device != null)) {
                Microsoft.Win32.Registry.SetValue(UIChanger.GetFourthLabel(), "AudioDevice", device, Microsoft.Win32.RegistryValueKind.String);
            }
            this.Accepted = true;
            this.Close();
        }
        
        private void OnCancelClick(object sender, RoutedEventArgs e) {
            this.Accepted = false;
            this.Close();
        }
        
        /// <summary>
        /// Nothing happens until there is a source with a known duration and no drag is under way.
        /// Reaching or passing the end calls OnStop with null arguments, which resets playback
        /// state the same way the Stop command does.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e) {
            if ((this.Player.Source != null)) {
                if ((this.Player.NaturalDuration.HasTimeSpan && !this.isDragging)) {
                    this.SeekSlider.Minimum = 0;
                    this.SeekSlider.Maximum = this.Player.NaturalDuration.TimeSpan.TotalSeconds;
                    this.SeekSlider.Value = this.Player.Position.TotalSeconds;
                    if ((this.Player.Position.TotalSeconds >= this.Player.NaturalDuration.TimeSpan.TotalSeconds)) {
                        this.OnStop(null, null);
                    }
                }
            }
        }
        
        private void CanAlwaysExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }
        
        /// <summary>
        /// Play is enabled as soon as any source is set, whether from the constructor, LoadFile or
        /// a recording.
        /// </summary>
        private void CanPlay(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = this.Player != null && this.Player.Source != null;
        }
        
        private void OnPlay(object sender, ExecutedRoutedEventArgs e) {
            this.Player.Play();
            this.isPlaying = true;
        }
        
        /// <summary>
        /// OnPause does not clear isPlaying, so after a pause this stays enabled and Record stays
        /// disabled until Stop.
        /// </summary>
        private void CanPause(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = this.isPlaying;
        }
        
        private void OnPause(object sender, ExecutedRoutedEventArgs e) {
            this.Player.Pause();
        }
        
        private void CanStop(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = this.isPlaying || this.isRecording;
        }
        
        /// <summary>
        /// Stops playback and, during a recording, asks the capture to stop. Disposal of the
        /// capture and writer happens in OnRecordingStopped.
        /// </summary>
        private void OnStop(object sender, ExecutedRoutedEventArgs e) {
            this.Player.Stop();
            this.isPlaying = false;
            if (this.isRecording) {
                this.Capture.StopRecording();
                this.isRecording = false;
            }
         }
        
        private void CanRecord(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = !this.isPlaying;
        }
        
        /// <summary>
        /// Starts a capture from the selected device into the next free RecordingN.wav, then blocks
        /// on a modal ConfirmWindow while audio keeps arriving. When that closes, it stops and
        /// closes the file, and loads the file only if the user confirmed.
        /// </summary>
        private void OnRecord(object sender, ExecutedRoutedEventArgs e) {
            int index = 0;
            this.isRecording = true;
            this.Capture = new NAudio.Wave.WaveIn();
            // NAudio's two-argument WaveFormat gives 8 kHz mono audio.
            this.Capture.WaveFormat = new NAudio.Wave.WaveFormat(8000, 1);
            // Device 0 is the fallback when no device's product name matches the box selection.
            this.Capture.DeviceNumber = 0;
            int deviceCount = WaveIn.DeviceCount;
            int device = 0;
            for (
            ; (device < deviceCount); 
            device = (device + 1)) {
                if ((NAudio.Wave.WaveIn.GetCapabilities(device).ProductName == this.DeviceBox.SelectedItem.ToString())) {
                    this.Capture.DeviceNumber = device;
                    break;
                }
            }
            this.Capture.DataAvailable += new System.EventHandler<NAudio.Wave.WaveInEventArgs>(this.OnDataAvailable);
            this.Capture.RecordingStopped += new System.EventHandler<NAudio.Wave.StoppedEventArgs>(this.OnRecordingStopped);
            string folder = new System.IO.FileInfo(this.settingsFile.path).Directory.FullName + System.IO.Path.DirectorySeparatorChar + @"Audio\";
            System.IO.DirectoryInfo directory = new System.IO.DirectoryInfo(folder);
            if (!directory.Exists) {
                directory.Create();
            }
            index = 0;
            System.IO.FileInfo[] existing = directory.GetFiles("*.wav", System.IO.SearchOption.TopDirectoryOnly);
            // Picks the lowest free number, comparing names case-insensitively. For example, with
            // Recording0.wav and recording1.WAV present, the new file is Recording2.wav.
            while (System.Linq.Enumerable.Any(existing, (System.IO.FileInfo file) => {
                        return (file.Name.ToLower() == ("Recording" + index.ToString() + ".wav").ToLower());
                    })) {
                index = (index + 1);
            }
            System.IO.FileInfo target = new System.IO.FileInfo(((folder + "Recording") 
                            + (index.ToString() + ".wav")));
            this.Writer = new NAudio.Wave.WaveFileWriter(target.FullName, this.Capture.WaveFormat);
            this.Capture.StartRecording();
            global::Views.ConfirmWindow prompt = new global::Views.ConfirmWindow();
            prompt.Owner = this;
            // ShowDialog keeps the message loop running, so DataAvailable keeps writing buffers to
            // the file while the prompt is open.
            prompt.ShowDialog();
            this.Capture.StopRecording();
            if ((this.Writer != null)) {
                this.Writer.Dispose();
                this.Writer = null;
            }
            this.isRecording = false;
            // The recorded file stays on disk either way; confirming only makes it the window's
            // loaded file.
            if (prompt.confirmed) {
                this.LoadFile(target.FullName);
            }
            this.isRecording = false;
        }
        
        /// <summary>
        /// Buffers arriving after the writer is closed are dropped by the null check. Flushing
        /// after each buffer keeps the file on disk up to date while recording runs.
        /// </summary>
        private void OnDataAvailable(object sender, NAudio.Wave.WaveInEventArgs e) {
            if ((this.Writer != null)) {
                this.Writer.Write(e.Buffer, 0, e.BytesRecorded);
                this.Writer.Flush();
            }
        }
        
        /// <summary>
        /// Disposes capture, and the writer if it is still open, once NAudio reports the stop.
        /// </summary>
        private void OnRecordingStopped(object sender, NAudio.Wave.StoppedEventArgs e) {
            if ((this.Capture != null)) {
                this.Capture.Dispose();
                this.Capture = null;
            }
            if ((this.Writer != null)) {
                this.Writer.Dispose();
                this.Writer = null;
            }
        }
        
        /// <summary>
        /// Marks the drag so OnTimerTick stops moving the slider.
        /// </summary>
        private void OnSeekDragStarted(object sender, DragStartedEventArgs e) {
            this.isDragging = true;
        }
        
        /// <summary>
        /// Seeks only when the drag ends, not on every value change during it.
        /// </summary>
        private void OnSeekDragCompleted(object sender, DragCompletedEventArgs e) {
            this.isDragging = false;
            this.Player.Position = TimeSpan.FromSeconds(this.SeekSlider.Value);
        }
        
        /// <summary>
        /// Shows the slider position as hours, minutes and seconds, so 75 s reads 00:01:15.
        /// </summary>
        private void OnSeekValueChanged(object sender, RoutedPropertyChangedEventArgs<global::System.Double> e) {
            this.PositionText.Text = TimeSpan.FromSeconds(this.SeekSlider.Value).ToString(@"hh\:mm\:ss");
        }
        
        /// <summary>
        /// The dialog reopens until the user picks a file inside the project folder or cancels. A
        /// cancel clears SelectedFile.
        /// </summary>
        private void OnBrowse(object sender, RoutedEventArgs e) {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.InitialDirectory = new System.IO.FileInfo(this.settingsFile.path).Directory.FullName;
            if (this.AudioOnly) {
                dialog.Filter = "Wave Files (*.wav) |*.wav*";
            }
            else {
                dialog.Filter = "All Files (*.*) |*.*";
            }
            while ((dialog.ShowDialog().GetValueOrDefault() == true)) {
                if (this.IsInProjectFolder(dialog.FileName)) {
                    this.LoadFile(dialog.FileName);
                    return;
                }
                System.Windows.MessageBox.Show("Please use only files in the project folder", "File Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
            this.SelectedFile = null;
        }
        
        /// <summary>
        /// Setting resetRange here makes the upcoming MediaOpened reset the start and end boxes,
        /// and playback starts at once. The display path is made relative to the directory of
        /// curr_Help's path, not the settings file's.
        /// </summary>
        private void LoadFile(string fileName) {
            this.SelectedFile = new System.IO.FileInfo(fileName);
            this.Player.Source = new Uri(fileName);
            this.resetRange = true;
            this.OnPlay(null, null);
            System.IO.FileInfo helpFile = new System.IO.FileInfo(PrilaFens.WinMain.curr_Help.path);
            System.IO.FileInfo file = new System.IO.FileInfo(fileName);
            System.IO.DirectoryInfo baseDirectory = helpFile.Directory;
            this.DisplayPath = this.GetRelativePath(baseDirectory, file);
            this.PathText.Text = this.DisplayPath;
        }
        
        /// <summary>
        /// Returns true when the file's directory is the project directory or has it as an
        /// ancestor. FullName strings are compared exactly. For example, project C:\P and file
        /// C:\P\a\b\x.wav walks b, then a, whose parent is C:\P, giving true.
        /// </summary>
        private bool IsInProjectFolder(string fileName) {
            System.IO.FileInfo projectFile = new System.IO.FileInfo(this.settingsFile.path);
            System.IO.FileInfo file = new System.IO.FileInfo(fileName);
            System.IO.DirectoryInfo projectDirectory = projectFile.Directory;
            System.IO.DirectoryInfo directory = file.Directory;
            if ((directory.FullName == projectDirectory.FullName)) {
                return true;
            }
            bool found = false;
            while ((directory.Parent != null)) {
                if ((directory.Parent.FullName == projectDirectory.FullName)) {
                    found = true;
                    break;
                }
                directory = directory.Parent;
            }
            return found;
        }
        
        /// <summary>
        /// Collects the file name and each directory name up to the base, reverses them, and
        /// prefixes each with ".\". A file directly in the base returns ".\name". If the base is
        /// never reached, every directory name up to the root is included.
        /// </summary>
        private string GetRelativePath(System.IO.DirectoryInfo baseDirectory, System.IO.FileInfo file) {
            System.IO.DirectoryInfo directory = file.Directory;
            List<string> parts = new List<string>();
            if ((directory.FullName == baseDirectory.FullName)) {
                return @".\" + file.Name;
            }
            parts.Add(file.Name);
            while ((directory.Parent != null)) {
                if ((directory.Parent.FullName == baseDirectory.FullName)) {
                    parts.Add(directory.Name);
                    break;
                }
                parts.Add(directory.Name);
                directory = directory.Parent;
            }
            string result = string.Empty;
            parts.Reverse();
            foreach (string part in parts) {
                result = result + @".\" + part;
            }
            return result;
        }
	}
}
