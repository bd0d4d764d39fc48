using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace PrilaFens
{
    /// <summary>
    /// Chooses the DWG/DXF drawing laid under the model as a background (ghost or architectural
    /// drawing): Browse picks the file and reads it through WinMain.DwgRead (the reader process),
    /// the dialog lists the drawing's layers, and OK is enabled once a drawing was read. FilePath
    /// and Drawing hold the accepted file and what was read from it.
    /// </summary>
    internal sealed class DialogDwgFileHandling : Window, Dialogs.AUDD
    {
        private readonly AnnotationToolCommand building;

        private bool accepted;

        internal string FilePath;

        internal XPFData Drawing;

        internal DialogDwgFileHandling(AnnotationToolCommand building)
        {
            this.building = building;
            Title = "DWG File";
            Width = 520;
            Height = 420;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var root = new DockPanel { Margin = new Thickness(8) };
            var pathBox = new TextBox { IsReadOnly = true };
            var browse = new Button { Content = "Browse...", Width = 80, Margin = new Thickness(8, 0, 0, 0) };
            var top = new DockPanel { Margin = new Thickness(0, 0, 0, 8) };
            DockPanel.SetDock(browse, Dock.Right);
            top.Children.Add(browse);
            top.Children.Add(pathBox);
            DockPanel.SetDock(top, Dock.Top);
            root.Children.Add(top);
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            var ok = new Button { Content = "OK", Width = 80, IsDefault = true, IsEnabled = false };
            var cancel = new Button { Content = "Cancel", Width = 80, Margin = new Thickness(8, 0, 0, 0), IsCancel = true };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            var layers = new ListBox();
            root.Children.Add(layers);
            Content = root;
            browse.Click += (s, e) =>
            {
                var dialog = new OpenFileDialog { Filter = "AutoCAD drawings (*.dwg;*.dxf)|*.dwg;*.dxf|All files (*.*)|*.*", Multiselect = false };
                if (dialog.ShowDialog(this) != true || !File.Exists(dialog.FileName)) return;
                try
                {
                    Drawing = WinMain.DwgRead(dialog.FileName, true);
                    FilePath = dialog.FileName;
                    pathBox.Text = FilePath;
                    layers.ItemsSource = Drawing.Layers.Select(layer => layer.Name).ToList();
                    ok.IsEnabled = true;
                }
                catch (Exception ex)
                {
                    Drawing = null;
                    FilePath = null;
                    ok.IsEnabled = false;
                    MessageBox.Show(this, ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            };
            ok.Click += (s, e) => { accepted = true; Close(); };
            cancel.Click += (s, e) => { accepted = false; Close(); };
        }

        public bool IsAccepted()
        {
            return accepted;
        }
    }
}
