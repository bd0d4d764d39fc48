using System;
using System.Collections.Generic;
using System.Linq;

namespace PrilaFens.DB_SettingsData;

[Serializable]
abstract class DBFile
{
    #region Fields

    [NonSerialized]
    ResourceKey iid;
    string iid_Str; // For Serialize. Do not edit.

    [NonSerialized]
    internal string path;
    [NonSerialized]
    internal string innerFileName;

    protected string title;
    protected int version;
    protected string password;
    DBEditor editor;
    internal abstract DBData[] Datas { get; }

    #endregion Fields

    internal DBFile(string path, string innerFileName, string title, string password, DBEditor creator)
    {
        iid = new ResourceKey(30);
        iid_Str = iid.GetId().ToString();

        this.title = title;
        version = 1;
        this.password = password;
        editor = creator;
        this.path = path;
        this.innerFileName = innerFileName;
    }

    internal void AddVersion() => version++;

    [System.Runtime.Serialization.OnDeserialized]
    void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
    {
        iid = new ResourceKey(30, iid_Str);
    }

    #region Properties
    internal ResourceKey ID => iid;
    internal string Title { get => title; set => title = value; }
    internal int Version => version;
    internal string Password { get => password; set => password = value; }
    internal DBEditor Editor { get => editor; set => editor = value; }

    #endregion Properties

    #region Methods
    internal void Save()
    {
        if (path != string.Empty && innerFileName != string.Empty)
            ZipSerializer.SaveToZip(path, innerFileName, this);
    }

    internal IEnumerable<DBD_Help> FindHelps(params string[] keywords)
    {
        List<DBD_Help> result = [];
        foreach (DBD_Help ds in Datas.Where(x => x is DBD_Help))
        {
            if (ds.KeyWords.Any(x => !CollectionHelpers.dnc(keywords) || keywords.Contains(x)))
                result.Add(ds);
        }
        return result;
    }

    internal IEnumerable<DBD_Language> FindLanguages(string guid)
    {
        List<DBD_Language> result = [];
        foreach (DBD_Language ds in Datas.Where(x => x is DBD_Language _lang && _lang.Guid == guid))
        {
            result.Add(ds);
        }
        return result;
    }

    internal IEnumerable<string> FindKeywords(string guid)
    {
        List<string> result = [];
        foreach (DBD_KeyWords ds in Datas.Where(x => x is DBD_KeyWords _lang && _lang.GUID == guid))
        {
            result.AddRange(ds.KeyWords);
        }
        return result;
    }
    #endregion Methods
}

[Serializable]
class DBFile_List : DBFile
{
    internal DBFile_List(string path, string innerFileName, string title, string password, params DBFile[] files) : this(path, innerFileName, title, password, WinMain.GetCurrentEditor(), files) { }
    protected List<DBFile> listFile = [];
    internal DBFile_List(string path, string innerFileName, string title, string password, DBEditor creator, params DBFile[] files) : base(path, innerFileName, title, password, creator)
    {
        listFile = new List<DBFile>(files);
    }
    internal override DBData[] Datas => listFile.SelectMany(x => x.Datas).ToArray();
}

[Serializable]
class DBFile_Solid : DBFile
{
    internal DBFile_Solid(string path, string innerFileName, string title, string password) : this(path, innerFileName, title, password, WinMain.GetCurrentEditor()) { }
    protected List<DBData> listData = [];
    internal DBFile_Solid(string path, string innerFileName, string title, string password, DBEditor creator) : base(path, innerFileName, title, password, creator)
    {
        listData = [];
    }
    internal override DBData[] Datas => [.. listData];
    internal void AddData(DBData dB)
    {
        listData.Add(dB);
    }
    internal void RomoveData(DBData dbk)
    {
        listData.Remove(dbk);
    }

}
