namespace BuildingDB.DB.Sections
{
    public enum SDExportType
    {
        E2K,
        ApiDB
    }
}
