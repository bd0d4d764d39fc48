public enum dje_z94TALD2F7RUUCMN6F24AQ7DGGL3XSGCJ72_ejd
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
