namespace BuildingDB.DB
{
    /// <summary>
    /// The program (and its version) a model file or script is written for. Etabs974, the oldest,
    /// is the default; the other names of a version stand for the same value.
    /// </summary>
    internal enum EtabsVersion
    {
        Etabs974,
        Etabs2015,
        Etabs2016,
        ETABS16 = Etabs2016,
        V16 = Etabs2016,
        v16 = Etabs2016,
        Etabs18,
        Etabs2022,
        Etabs22 = Etabs2022,
        _22 = Etabs2022,
        Safe2016_Beam,
        Safe2016_Slab
    }
}
