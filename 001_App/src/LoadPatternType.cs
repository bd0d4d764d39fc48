public enum LoadPatternType
{
    ReducibleLive,
    Seismic,
    Wind,
    Dead,
    SuperDead,
    Live,
    Snow,
    Temperature,
    Other
}
