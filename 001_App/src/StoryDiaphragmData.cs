/// <summary>
/// Center Mass 情報　文字列を保存する
/// </summary>
internal sealed class StoryDiaphragmData
{
    /// <summary>
    /// Every value is kept as the string it was given. Nothing is parsed or checked here, so null
    /// or empty strings are stored as they are.
    /// </summary>
    private string _Story;
    private string _Diaphragm;
    private string _CMX;
    private string _CMY;
    private string _CRX;
    private string _CRY;
    private string _EccX;
    private string _EccY;

    public StoryDiaphragmData(
        string inStory,
        string inDiaphragm,
        string inCMX,
        string inCMY,
        string inCRX,
        string inCRY,
        string inEccX,
        string inEccY)
    {
        // The constructor assigns through the public setters, so these values stay mutable after
        // construction.
        Story = inStory;
        Diaphragm = inDiaphragm;
        CMX = inCMX;
        CMY = inCMY;
        CRX = inCRX;
        CRY = inCRY;
        EccX = inEccX;
        EccY = inEccY;
    }

    /// <summary>
    /// Story Name
    /// </summary>
    public string Story { get => _Story; set => _Story = value; }

    /// <summary>
    /// Diaphragm Name
    /// </summary>
    public string Diaphragm { get => _Diaphragm; set => _Diaphragm = value; }

    /// <summary>
    /// Center Mass X
    /// </summary>
    public string CMX { get => _CMX; set => _CMX = value; }

    /// <summary>
    /// Center Mass Y
    /// </summary>
    public string CMY { get => _CMY; set => _CMY = value; }

    /// <summary>
    /// Center Rigid X
    /// </summary>
    public string CRX { get => _CRX; set => _CRX = value; }

    /// <summary>
    /// Center Rigid Y
    /// </summary>
    public string CRY { get => _CRY; set => _CRY = value; }

    /// <summary>
    /// Eccentricity X
    /// </summary>
    public string EccX { get => _EccX; set => _EccX = value; }

    /// <summary>
    /// Eccentricity Y
    /// </summary>
    public string EccY { get => _EccY; set => _EccY = value; }
}
