/// <summary>
/// The layers of the view a temporary drawing, a snap source or a helper line belongs to (flags:
/// a snap search masks the layers it looks at).
/// </summary>
[System.Flags]
internal enum DrawMode2
{
    Base = 1,
    Member = 2,
    Level = 4,
    Grid = 8,
    Temporary = 16,
    Sys = 32,
    ajk = 64,
    abf = 128
}
