using System;
using System.IO;
using System.Linq;
using PrilaFens.DB_SettingsData;
using Xunit;

namespace PrilaFens.Tests
{
    /// <summary>
    /// The settings handlers. Only the settings files the windows fill run under Mono: the language and help
    /// files (DBFile_Solid) kept in a zip by ZipSerializer. The design-code, parameter, user and building-case settings open dialogs over the building model, and the
    /// shortcuts live in WinMain.shortKeys and the shortcut windows: none of them loads without PresentationFramework.
    /// The files are read back as ZipSerializer.LoadFromZip reads them, by the test: that method names ErrorDialog (a
    /// WPF window) in its catch, so Mono cannot compile it.
    /// </summary>
    public class SettingsJobTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public void Dispose()
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        // LanguageWindow.EditButton_Click (add branch), then RefreshItems: the new label goes into the user's own
        // language file, which is zipped at once; read back beside another editor's file, both labels of the button's
        // group are listed, each with its file's editor, and a label of another group is not.
        [Fact]
        public void AddedLabelIsSavedAndListedWithTheOtherFilesLabels()
        {
            string group = Guid.NewGuid().ToString();
            DBFile_Solid other = NewFile("Languages/b/Language", "Language", "Reza");
            other.AddData(new DBD_Language(group, "Open", "Opens a project", "File", 255, 0, 0, 0));
            other.AddData(new DBD_Language(Guid.NewGuid().ToString(), "Save", string.Empty, "File", 255, 0, 0, 0));
            other.Save();
            DBFile_Solid own = NewFile("Languages/a/Language", "Language", "Sara");

            own.AddData(new DBD_Language(group, "Ouvrir", "Ouvre un projet", "Fichier", 255, 0, 128, 255));
            ZipSerializer.SaveToZip(own.path, own.innerFileName, own);

            var files = new[] { own.path, other.path }.Select(path => ReadZip(path).File).ToArray();
            var rows = files.SelectMany(file => file.FindLanguages(group).Select(label => (file.Editor.Title, label))).ToArray();
            Assert.Equal(new[] { ("Sara", "Ouvrir"), ("Reza", "Open") }, rows.Select(row => (row.Title, row.label.Title)));
            DBD_Language added = rows[0].label;
            Assert.Equal(("Ouvre un projet", "Fichier", (byte)255, (byte)0, (byte)128, (byte)255),
                (added.Description, added.Group, added.ColorA, added.ColorR, added.ColorG, added.ColorB));
        }

        // HelpEditorWindow.AddText_Click, then LoadHelps: the text note written in the note editor is added to the
        // help file under its keywords and zipped; read back, a search by one of its keywords finds it with its text, and
        // a search by another keyword finds nothing.
        [Fact]
        public void AddedHelpNoteIsFoundByItsKeywordsAfterSaving()
        {
            DBFile_Solid help = NewFile("Helps/a/Help", "Help", "Sara");
            byte[] note = { 1, 2, 3 };
            help.AddData(new DBDH_Text(new[] { "beam", "column" }, note, "Columns"));
            ZipSerializer.SaveToZip(help.path, help.innerFileName, help);

            var (entry, back) = ReadZip(help.path);

            Assert.Equal("Help", entry);
            var found = Assert.IsType<DBDH_Text>(Assert.Single(back.FindHelps("column")));
            Assert.Equal("Columns", found.Title);
            Assert.Equal(note, found.BinaryData);
            Assert.Equal(help.Datas[0].ID, found.ID);
            Assert.Empty(back.FindHelps("slab"));
        }

        // The rule the help of a button rests on (RibbonContextMenu.ShowHelp_Click, then HelpEditorWindow.LoadHelps): the
        // help window is given the button's id and the keywords every help file's keyword records add to that id; it lists
        // the notes of every file filed under any of them, and with its keywords cleared, every note.
        [Fact]
        public void ButtonHelpFollowsItsKeywordRecordsAcrossHelpFiles()
        {
            string button = Guid.NewGuid().ToString();
            DBFile_Solid own = NewFile("Helps/a/Help", "Help", "Sara");
            own.AddData(new DBD_KeyWords(button, new[] { "column" }));
            own.AddData(new DBDH_Link(new[] { button }, "https://example.org/columns", "Own note"));
            DBFile_Solid other = NewFile("Helps/b/Help", "Help", "Reza");
            other.AddData(new DBDH_Text(new[] { "column" }, new byte[0], "Columns"));
            other.AddData(new DBDH_Text(new[] { "slab" }, new byte[0], "Slabs"));
            var files = new[] { own, other };

            string[] keywords = new[] { button }.Concat(files.SelectMany(file => file.FindKeywords(button))).ToArray();

            Assert.Equal(new[] { "Own note", "Columns" }, files.SelectMany(file => file.FindHelps(keywords)).Select(help => help.Title));
            Assert.Equal(3, files.SelectMany(file => file.FindHelps()).Count());
        }

        private static (string Entry, DBFile_Solid File) ReadZip(string path)
        {
            using var zip = Ionic.Zip.ZipFile.Read(path);
            zip.Password = StringDecoder.GetString(994995933);
            using var data = new MemoryStream();
            zip.First().Extract(data);
            data.Position = 0;
            return (zip.First().FileName, (DBFile_Solid)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new XPF.KnownTypesBinder() }.Deserialize(data));
        }

        private DBFile_Solid NewFile(string relative, string entry, string editor)
        {
            return new DBFile_Solid(Path.Combine(folder, relative), entry, entry, string.Empty,
                new DBEditor(string.Empty, string.Empty, Guid.NewGuid().ToString(), editor, string.Empty, null, 1));
        }
    }
}
