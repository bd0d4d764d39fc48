/*
 * Keeps one load pattern's name, type, status flags and two numeric values, set through the
 * constructor and later read or replaced through paired get and set methods. The pattern type can
 * also be turned into an uppercase display label. A switch maps each type to a numeric id that is
 * passed to StringDecoder; this works per instance or statically for any type value.
 */
using CSiAPIv1;
using System;

/// <summary>
/// Serializable lets the runtime's serializers write all five fields, so the enum and StatusFlags
/// types stored here must be serializable too.
/// </summary>
[Serializable]
internal sealed class LoadPattern
{
    private string name;
    private eLoadPatternType patternType;
    private StatusFlags options;
    /// <summary>
    /// Both values are stored exactly as given; nothing in this class checks their sign or range.
    /// </summary>
    private double primaryValue;
    private double secondaryValue;

    /// <summary>
    /// Arguments are copied without checks, so a null name is kept and later returned by Name.
    /// </summary>
    public LoadPattern(string name, eLoadPatternType patternType, StatusFlags options, double primaryValue, double secondaryValue)
    {
        this.name = name;
        this.patternType = patternType;
        this.options = options;
        this.primaryValue = primaryValue;
        this.secondaryValue = secondaryValue;
    }

    /// <summary>
    /// Name is the only property; the other fields use explicit Get and Set methods. The name can
    /// be replaced at any time, and nothing else in this class depends on it.
    /// </summary>
    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    #region Methods / Accessors

    public eLoadPatternType GetPatternType()
    {
        return patternType;
    }

    public void SetPatternType(eLoadPatternType value)
    {
        patternType = value;
    }

    public StatusFlags GetOptions()
    {
        return options;
    }

    public void SetOptions(StatusFlags value)
    {
        options = value;
    }

    public double GetPrimaryValue()
    {
        return primaryValue;
    }

    public void SetPrimaryValue(double value)
    {
        primaryValue = value;
    }

    public double GetSecondaryValue()
    {
        return secondaryValue;
    }

    public void SetSecondaryValue(double value)
    {
        secondaryValue = value;
    }

    /// <summary>
    /// Reads the current patternType on each call, so the label follows any later SetPatternType.
    /// </summary>
    public string GetTypeLabel()
    {
        return LookupTypeLabel(patternType);
    }

    /// <summary>
    /// Return the string representation of the loadpattern type.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    internal static string LookupTypeLabel(eLoadPatternType type)
    {
        // Every branch of the switch below assigns retStr, so this initial value is never
        // returned.
        string retStr = string.Empty;

        // Each case only picks the numeric id handed to StringDecoder; the label text itself comes
        // from the decoder.
        switch (type)
        {
            case eLoadPatternType.Dead:
                retStr = StringDecoder.GetString(994823954);
                break;
            case eLoadPatternType.SuperDead:
                retStr = StringDecoder.GetString(994823975);
                break;
            case eLoadPatternType.DeadManufacture:
                retStr = StringDecoder.GetString(994823990);
                break;
            case eLoadPatternType.DeadWater:
                retStr = StringDecoder.GetString(994824159);
                break;
            case eLoadPatternType.DeadWearing:
                retStr = StringDecoder.GetString(994823954);
                break;
            case eLoadPatternType.Impact:
                retStr = StringDecoder.GetString(994824174);
                break;
            case eLoadPatternType.Hyperstatic:
                retStr = StringDecoder.GetString(994824189);
                break;
            case eLoadPatternType.Notional:
                retStr = StringDecoder.GetString(994824079);
                break;
            case eLoadPatternType.Live:
                retStr = StringDecoder.GetString(994824067);
                break;
            case eLoadPatternType.Move:
                retStr = StringDecoder.GetString(994836171);
                break;
            case eLoadPatternType.Other:
                retStr = StringDecoder.GetString(994824084);
                break;
            case eLoadPatternType.Creep:
                retStr = StringDecoder.GetString(994824104);
                break;
            case eLoadPatternType.Quake:
                retStr = StringDecoder.GetString(994824124);
                break;
            case eLoadPatternType.QuakeDrift:
                retStr = StringDecoder.GetString(994824079);
                break;
            case eLoadPatternType.ReduceLive:
                retStr = StringDecoder.GetString(994824112);
                break;
            case eLoadPatternType.Rooflive:
                retStr = StringDecoder.GetString(994823775);
                break;
            case eLoadPatternType.Snow:
                retStr = StringDecoder.GetString(994823791);
                break;
            case eLoadPatternType.Temperature:
                retStr = StringDecoder.GetString(994823776);
                break;
            case eLoadPatternType.Wind:
                retStr = StringDecoder.GetString(994823794);
                break;
            // Any value not listed above, such as an integer cast to the enum, uses the same id as
            // Other and so gets the Other label.
            default:
                retStr = StringDecoder.GetString(994824084);
                break;
        }
        // ToUpper uses the current culture, so callers always receive an uppercased label whose
        // exact casing follows the thread's culture.
        return retStr.ToUpper();
    }
    #endregion
}
