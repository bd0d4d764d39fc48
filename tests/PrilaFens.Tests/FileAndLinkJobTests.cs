using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using Microsoft.Win32;
using Xunit;

namespace PrilaFens.Tests
{
    /// <summary>
    /// The auto-save's backup file and the recent lists read at the start, from the first call below the
    /// window that runs under Mono, and the rule the model's save rests on (the history stays out of the file).
    /// The recent lists' buttons, the live link to ETABS and the update download keep their logic in WinMain (a WPF window), so they have no test here.
    /// </summary>
    public class FileAndLinkJobTests
    {
        // The backstage's recent imports and exports: the list that AddImports and the Clear and Close buttons
        // store (one multi-string value under the window's key) is what the window's start reads back into the list it
        // shows, in its order, in place of what the list held; with nothing stored the list is empty.
        [Fact]
        public void RecentListsReadBackAtTheStart()
        {
            string subKey = @"Software\PrilaFensTests" + Guid.NewGuid().ToString("N");
            string key = @"HKEY_CURRENT_USER\" + subKey;
            var imports = new ObservableCollection<string> { "old.dwg" };
            var exports = new ObservableCollection<string> { "old.dwg" };
            try
            {
                Registry.SetValue(key, "Imports_list", new[] { "plan2.dwg", "plan1.dxf" });

                RecentFiles.Read(imports, key, "Imports_list");
                RecentFiles.Read(exports, key, "Files_list");
            }
            finally { Registry.CurrentUser.DeleteSubKeyTree(subKey, false); }

            Assert.Equal(new[] { "plan2.dwg", "plan1.dxf" }, imports);
            Assert.Empty(exports);
        }

        // tryToRunEtab, the auto-save ResetAutoSaveTimer schedules: the numbered backup is the analysis data
        // written by Serializer.SerializeToFile(path, data, 1, 1, 1, 1), as DeepCloneInstance calls it; the file's own
        // reader (ReadFromBytes: ReadFromFile's twin, whose error branch opens a WPF dialog Mono cannot load) gives back
        // its type byte, the stories and the unit options.
        [Fact]
        public void AutoSaveBackupReadsBackAsTheSavedData()
        {
            var data = new EtabsData2
            {
                BaseLevel = -1.5,
                Factor = 2.54,
                Digits = 3,
                Stories = new List<(string, double, double)> { ("Story1", 3.2, 3.2), ("Story2", 3.0, 6.2) }
            };
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".e2k");
            try
            {
                Serializer.SerializeToFile(path, data, 1, 1, 1, 1);

                var back = Serializer.ReadFromBytes<EtabsData2>(File.ReadAllBytes(path), out byte type, out byte major, out _, out _);

                Assert.Equal(1, type);
                Assert.Equal(1, major);
                Assert.Equal(-1.5, back.BaseLevel);
                Assert.Equal(2.54, back.Factor);
                Assert.Equal(3, back.Digits);
                Assert.Equal(data.Stories, back.Stories);
            }
            finally
            {
                File.Delete(path);
            }
        }

        // The save (SaveContext.Save: the model through Serializer.SerializeToFile): the model's history keeps its
        // steps as actions that capture the changed values, which BinaryFormatter refuses; the history stays out of the
        // file, and a context read back starts with an empty history that records and undoes again.
        [Fact]
        public void HistoryStaysOutOfTheSavedFile()
        {
            double width = 1.0;
            var history = new CalcerContext();
            history.Record(() => width = 1.0, () => width = 2.0);
            history.Commit();
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".e2k");
            try
            {
                Serializer.SerializeToFile(path, history, 1, 1, 1, 1);

                var back = Serializer.ReadFromBytes<CalcerContext>(File.ReadAllBytes(path), out _, out _, out _, out _);

                Assert.Equal(0, back.GetStepCount());
                Assert.Empty(back.StopPoints);
                back.Record(() => width = 2.0, () => width = 3.0);
                back.Commit();
                Assert.True(back.Undo());
                Assert.Equal(2.0, width);
            }
            finally
            {
                File.Delete(path);
            }
        }

        // The backup reader's rule: a file whose header does not mark it as a saved model (second byte not 1) is refused
        // before anything is read from it.
        [Fact]
        public void ReaderRefusesFileWithoutTheSaveMark()
        {
            var error = Assert.Throws<Exception>(() => Serializer.ReadFromBytes<EtabsData2>(new byte[40], out _, out _, out _, out _));

            Assert.Equal("The file is not suitable to open.", error.Message);
        }

        // The reader takes only the types the program's files carry: a file in the same layout that holds another type
        // (here a StringBuilder) is refused as it is read.
        [Fact]
        public void ReaderRefusesFileHoldingAnotherType()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".e2k");
            try
            {
                Serializer.SerializeToFile(path, new StringBuilder("plain text"), 1, 1, 1, 1);

                Assert.Throws<SerializationException>(() => Serializer.ReadFromBytes<object>(File.ReadAllBytes(path), out _, out _, out _, out _));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
