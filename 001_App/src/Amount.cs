public enum Amount
{
    None,
    Default,
    UpToOne,
    NearestOne,
    DownToOne,
    UpToFive,
    NearestFive,
    DownToFive,
    UpToTen,
    NearestTen,
    DownToTen
}
