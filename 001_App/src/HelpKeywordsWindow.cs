using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PrilaFens.DB_SettingsData;

/// <summary>
/// Edits the help keywords of one resource (the ribbon's context menu opens it for the item under
/// the mouse): the current help file's keywords for the resource are edited, one a line; those the
/// other help files give it are shown beside them, read-only. OK writes the edited keywords into
/// the current help file (replacing its keyword records for the resource) and saves the file.
/// </summary>
internal sealed class HelpKeywordsWindow : Window
{
    private readonly ResourceKey resourceKey;
    private readonly DBFile helpFile;
    private readonly TextBox ownBox;

    internal HelpKeywordsWindow(ResourceKey resourceKey, DBFile helpFile, string[] keywords, string[] otherKeywords)
    {
        this.resourceKey = resourceKey;
        this.helpFile = helpFile;
        Title = resourceKey.GetId().ToString();
        SizeToContent = SizeToContent.WidthAndHeight;
        ResizeMode = ResizeMode.NoResize;

        var root = new StackPanel { Margin = new Thickness(10) };
        var lists = new StackPanel { Orientation = Orientation.Horizontal };
        ownBox = new TextBox
        {
            Width = 220,
            Height = 200,
            AcceptsReturn = true,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            Text = string.Join(Environment.NewLine, keywords ?? new string[0])
        };
        var otherBox = new ListBox { Width = 220, Height = 200, Margin = new Thickness(8, 0, 0, 0), ItemsSource = otherKeywords ?? new string[0] };
        lists.Children.Add(ownBox);
        lists.Children.Add(otherBox);
        root.Children.Add(lists);

        var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
        var ok = new Button { Content = "OK", Width = 75, IsDefault = true };
        var cancel = new Button { Content = "Cancel", Width = 75, Margin = new Thickness(8, 0, 0, 0), IsCancel = true };
        ok.Click += (s, e) => Apply();
        buttons.Children.Add(ok);
        buttons.Children.Add(cancel);
        root.Children.Add(buttons);
        Content = root;
    }

    /// <summary>The keywords as edited: one a line, trimmed, blank lines and repeats left out.</summary>
    internal string[] GetKeywords()
    {
        return ownBox.Text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(k => k.Trim()).Where(k => k.Length > 0).Distinct().ToArray();
    }

    private void Apply()
    {
        // Only a file that holds its records itself can take the change (a list of files holds
        // none of its own); its records for the resource are replaced by one with the new keywords.
        if (helpFile is DBFile_Solid solid)
        {
            string guid = resourceKey.GetId().ToString();
            foreach (DBD_KeyWords old in solid.Datas.OfType<DBD_KeyWords>().Where(k => k.GUID == guid).ToArray())
            {
                solid.RomoveData(old);
            }
            solid.AddData(new DBD_KeyWords(guid, GetKeywords()));
            solid.AddVersion();
            solid.Save();
        }
        // Shown with ShowDialog: setting the result closes the window.
        DialogResult = true;
    }
}
