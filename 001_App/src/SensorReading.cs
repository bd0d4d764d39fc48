using System;

/// <summary>
/// Binary serialization writes all three fields, so LoadCaseElement must also be serializable or
/// serializing a reading fails at runtime.
/// </summary>
[Serializable]
internal struct SensorReading
{
    private LoadCaseElement _Source;
    private bool _IsActive;
    private double _Value;

    #region Constructors

    /// <summary>
    /// A constructor with arguments. All fields will be set to the supplied values.
    /// </summary>
    /// <param name="source"></param>
    /// <param name="isActive"></param>
    /// <param name="value"></param>
    public SensorReading(LoadCaseElement source, bool isActive, double value)
    {
        _Source = source;
        _IsActive = isActive;
        _Value = value;
    }
    #endregion

    #region Accessors

    public bool GetIsActive()
    {
        return _IsActive;
    }

    /// <summary>
    /// As a struct, setters change only the copy they are called on. A reading taken from a list
    /// indexer or a method return stays unchanged in its source.
    /// </summary>
    public void SetIsActive(bool isActive)
    {
        _IsActive = isActive;
    }

    public double GetValue()
    {
        return _Value;
    }

    public void SetValue(double value)
    {
        _Value = value;
    }

    internal LoadCaseElement GetSource()
    {
        return _Source;
    }

    internal void SetSource(LoadCaseElement source)
    {
        _Source = source;
    }

    #endregion //Accessors
}
