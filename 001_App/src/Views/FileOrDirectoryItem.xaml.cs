/*
 * Shows details of a file whose path arrives as a string DataContext: a label and icon chosen by
 * extension, plus the name, the folder, and the size and modified time when the file exists. The
 * open-folder button asks the shell to show the file. The open-file button either passes the
 * rebuilt path to WinMain.winMainThis.OP or launches it through the shell. The flag set for each
 * new path decides which of these two routes is taken.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using PrilaFens;

namespace Views
{
	public sealed partial class FilePreviewControl : UserControl, System.Windows.Markup.IComponentConnector
	{
		public FilePreviewControl()
		{
			this.InitializeComponent();
			base.DataContextChanged += delegate(object sender, DependencyPropertyChangedEventArgs e)
			{
				string filePath = this.DataContext as string;
				// A null or non-string DataContext leaves every field as it was.
				if (filePath != null)
				{
					FileInfo fileInfo = new FileInfo(filePath);
					string toLower = fileInfo.Extension.ToLower();
					string text = "Frame 54.png";
					string text2 = string.Empty;
					this.opensInApplication = false;
					if (toLower != null)
					{
						// Only four-character extensions, dot included, reach the comparisons. Any
						// other length keeps the default label and shows no image.
						int length = toLower.Length;
						if (length == 4)
						{
							if (toLower.Equals(".ecc"))
							{
								text = "Patient Information 96.png";
								text2 = "0004.ico";
								// Only this extension is opened inside the application; every
								// other extension goes to the shell.
								this.opensInApplication = true;
							}
							else if (toLower.Equals(".e2k"))
							{
								text = "data_table_96px.png";
								text2 = "0004.ico";
							}
							else if (toLower.Equals(".edb"))
							{
								text = "data_table_96px.png";
								text2 = "0004.ico";
							}
							else if (toLower.Equals(".f2k"))
							{
								text = "newspaper.png";
								text2 = "newspaper.png";
							}
							else if (toLower.Equals(".jpg") || toLower.Equals(".png") || toLower.Equals(".bmp") || toLower.Equals(".gif") || toLower.Equals(".pdf") || toLower.Equals(".txt") || toLower.Equals(".tiff"))
							{
								text = "picture_customer_male_96px.png";
								text2 = "picture_customer_male_96px.png";
							}
							else if (toLower.Equals(".pdb"))
							{
								text = "Business File 96.png";
								text2 = "0004.ico";
							}
						}
					}
					this.TypeTextBlock.Text = text;
					this.FileNameTextBlock.Text = fileInfo.Name;
					this.FolderTextBlock.Text = fileInfo.Directory.FullName;
					if (fileInfo.Exists)
					{
						// Bytes are divided by 1048576 and rounded to three places, so a
						// 1,572,864-byte file shows "1.5 MB".
						this.SizeTextBlock.Text = Math.Round((double)fileInfo.Length / 1048576.0, 3).ToString() + " MB";
						this.ModifiedTextBlock.Text = fileInfo.LastWriteTime.ToString();
					}
					else
					{
						this.SizeTextBlock.Text = "Does Not Exist !";
						this.ModifiedTextBlock.Text = string.Empty;
					}
					// For unmatched extensions text2 is empty, and the image is cleared.
					if (text2.Length > 0)
					{
						Uri uriSource = new Uri(text2, UriKind.Relative);
						this.PreviewImage.Source = new BitmapImage(uriSource);
					}
					else
					{
						this.PreviewImage.Source = null;
					}
				}
			};
		}

		private void OnOpenFolderClick(object sender, RoutedEventArgs e)
		{
			ShellExplorer.ShowInExplorer(this.FolderTextBlock.Text, new string[]
			{
				this.FileNameTextBlock.Text
			});
		}

		private void OnOpenFileClick(object sender, RoutedEventArgs e)
		{
			if (this.opensInApplication)
			{
				// The path is rebuilt from the displayed folder and name joined by a backslash.
				WinMain.winMainThis.OP(this.FolderTextBlock.Text + "\\" + this.FileNameTextBlock.Text);
				WinMain.winMainThis.CloseBackStage();
				return;
			}
			// Launch failures are swallowed, and the backstage then stays open.
			try
			{
				Process.Start(this.FolderTextBlock.Text + "\\" + this.FileNameTextBlock.Text);
				WinMain.winMainThis.CloseBackStage();
			}
			catch
			{
			}
		}

		private bool opensInApplication;
	}
}
