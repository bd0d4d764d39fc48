/*
 * Shows details for the file path set as this control's DataContext: its type label, name, folder,
 * size, last write time and icon, and opens that file on request. OnDataContextChanged fills the
 * text blocks and sets opensInApp. The click handlers then rebuild the full path from FolderText
 * and NameText, so they depend on the values it wrote. Files flagged as opensInApp go to the main
 * window's OP method. Any other file goes to Process.Start. After a successful open, both paths
 * close the main window's backstage.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using PrilaFens;

namespace App.Views;

public sealed partial class FileInfoView : UserControl
{	private bool opensInApp;
	public FileInfoView()
	{
		this.InitializeComponent();
		this.DataContextChanged += OnDataContextChanged;
	}
	/// <summary>
	/// Recomputes every displayed field whenever a new DataContext arrives.
	/// </summary>
	private void OnDataContextChanged(object? sender, DependencyPropertyChangedEventArgs e)
	{
		// A DataContext that is not a string leaves the previous file's details on screen.
		if (this.DataContext is string path)
		{
			FileInfo info = new(path);
			string extension = info.Extension;
			string typeName = StringDecoder.GetString(994817788);
			string iconPath = string.Empty;
			// Reset on each new path so a flag from an earlier file cannot carry over.
			opensInApp = false;
			// Lowercasing makes the match case-insensitive. An extension that matches no branch
			// keeps the default type label and an empty icon path.
			string key = extension.ToLower();
			// Only this branch and the next set opensInApp; every other extension is opened
			// through the shell.
			if (key == StringDecoder.GetString(994817777))
			{
				typeName = StringDecoder.GetString(994818372);
				iconPath = StringDecoder.GetString(994818413);
				opensInApp = true;
			}
			else if (key == StringDecoder.GetString(994817674))
			{
				typeName = StringDecoder.GetString(994818317);
				iconPath = StringDecoder.GetString(994818413);
				opensInApp = true;
			}
			else if (key == StringDecoder.GetString(994817695))
			{
				typeName = StringDecoder.GetString(994818328);
				iconPath = StringDecoder.GetString(994818344);
			}
			else if (key == StringDecoder.GetString(994817680))
			{
				typeName = StringDecoder.GetString(994818506);
				iconPath = StringDecoder.GetString(994818344);
			}
			else if (key == StringDecoder.GetString(994817701))
			{
				typeName = StringDecoder.GetString(994818522);
				iconPath = StringDecoder.GetString(994818539);
			}
			else if (key == StringDecoder.GetString(994817000))
			{
				typeName = StringDecoder.GetString(994818432);
				iconPath = StringDecoder.GetString(994818452);
			}
			else if (key == StringDecoder.GetString(994817021))
			{
				typeName = StringDecoder.GetString(994818432);
				iconPath = StringDecoder.GetString(994818452);
			}
			else if (key == StringDecoder.GetString(994817014))
			{
				typeName = StringDecoder.GetString(994818432);
				iconPath = StringDecoder.GetString(994818452);
			}
			else if (key == StringDecoder.GetString(994813945))
			{
				typeName = StringDecoder.GetString(994818432);
				iconPath = StringDecoder.GetString(994818452);
			}
			else if (key == StringDecoder.GetString(994817726))
			{
				typeName = StringDecoder.GetString(994818129);
				iconPath = StringDecoder.GetString(994818155);
			}
			else if (key == StringDecoder.GetString(994816907))
			{
				typeName = StringDecoder.GetString(994818432);
				iconPath = StringDecoder.GetString(994818452);
			}
			else if (key == StringDecoder.GetString(994816924))
			{
				typeName = StringDecoder.GetString(994818432);
				iconPath = StringDecoder.GetString(994818452);
			}
			else if (key == StringDecoder.GetString(994817715))
			{
				typeName = StringDecoder.GetString(994818432);
				iconPath = StringDecoder.GetString(994818480);
			}
			TypeText.Text = typeName;
			NameText.Text = info.Name;
			FolderText.Text = info.Directory.FullName;
			if (info.Exists)
			{
				// Bytes are converted to mebibytes and rounded to three decimals, then a suffix
				// string is appended; for example, 1572864 bytes gives 1.5.
				SizeText.Text = Math.Round(info.Length / 1048576d, 3) + StringDecoder.GetString(994818062);
				DateText.Text = info.LastWriteTime.ToString();
			}
			else
			{
				// A path that does not exist still shows its name and folder, with a placeholder
				// size and no date.
				SizeText.Text = StringDecoder.GetString(994818048);
				DateText.Text = string.Empty;
			}
			// The icon path is treated as relative to the application, and an empty path clears
			// any earlier icon.
			if (iconPath.Length > 0)
			{
				Uri iconUri = new(iconPath, UriKind.Relative);
				FileIcon.Source = new BitmapImage(iconUri);
			}
			else
			{
				FileIcon.Source = null;
			}
		}
	}
	private void ShowInExplorer_Click(object? sender, RoutedEventArgs e)
	{
		ShellExplorer.ShowInExplorer(FolderText.Text, [NameText.Text]);
	}
	private void Open_Click(object sender, RoutedEventArgs e)
	{
		if (opensInApp)
		{
			// The path is rebuilt from the displayed folder and name, joined by a string from
			// StringDecoder.
			PrilaFens.WinMain.winMainThis.OP(FolderText.Text + StringDecoder.GetString(994831778) + NameText.Text);
			PrilaFens.WinMain.winMainThis.CloseBackStage();
		}
		else
		{
			try
			{
				// If Process.Start throws, the exception is caught and ignored, so the backstage
				// stays open.
				_ = Process.Start(FolderText.Text + StringDecoder.GetString(994831778) + NameText.Text);
				PrilaFens.WinMain.winMainThis.CloseBackStage();
			}
			catch
			{
			}
		}
	}
}
