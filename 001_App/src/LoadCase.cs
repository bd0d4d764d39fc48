/*
 * Holds one load case: its name, analysis type, a signed value, a pattern label, and either a list
 * of scaled load patterns or a list of named axis entries with angles. ComputeDirectionFlags
 * derives the case's StatusFlags from whichever list is filled, so call it after PatternScales or
 * AxisFactors is populated. GetDirectionFlags then returns that result, and the other accessors
 * read or replace single fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed partial class LoadCase
{
    private string mName;
    private CSiAPIv1.eLoadCaseType mLoadCaseType;
    private StatusFlags mReferencePoint;
    private double mValue;
    private string mDirection;
    private CSiAPIv1.eLoadPatternType mLoadCaseTypeEtabs;

    /// <summary>
    /// When non-empty, this list takes precedence over mShakeLoadValues in ComputeDirectionFlags,
    /// and only its first entry is read.
    /// </summary>
    private List<(LoadPattern Load, double Scale)> mLoadScaleFactors;
    private List<(string LoadName, double Value, double Angle)> mShakeLoadValues;
    /// <summary>
    /// Starts at 1 and is read and written only through GetPriority and SetPriority.
    /// </summary>
    private int mGroupLoadLength = 1;

    public LoadCase(string Name, CSiAPIv1.eLoadCaseType LoadCaseType, double Value, CSiAPIv1.eLoadPatternType LoadCaseTypeEtabs)
    {
        this.mName = Name;
        this.mLoadCaseType = LoadCaseType;
        this.mValue = Value;
        // The label is looked up once here from the pattern type, and later changes go through
        // SetPatternName.
        this.mDirection = LoadPattern.LookupTypeLabel(LoadCaseTypeEtabs);
        this.mLoadScaleFactors = new List<(LoadPattern, double)>();
        this.mShakeLoadValues = new List<(string, double, double)>();
    }

    /// <summary>
    /// With both lists empty, the flags keep their previous value. Otherwise one of six single-flag
    /// values is set. The first three are used when a dominant Ex or Ey entry exists and the last
    /// three otherwise, picked by whether mValue is zero, positive or negative.
    /// </summary>
    internal void ComputeDirectionFlags()
    {
        if (this.mLoadScaleFactors.Any<(LoadPattern, double)>())
        {
            this.mReferencePoint = mLoadScaleFactors[0].Load.GetOptions();
            // This overwrites mValue, so a later call that takes the axis branch tests this value
            // rather than the constructor's.
            this.mValue = mLoadScaleFactors[0].Load.GetPrimaryValue();
        }
        else if (this.mShakeLoadValues.Any())
        {
            // Math.Cos and Math.Sin take radians, so Angle is read as radians here. A factor above
            // 0.7 means the component lies within about 45 degrees of that axis, e.g. an Ex entry
            // at 0.5 rad gives cos 0.88 and sets the flag.
            // The readers (XReadLoads2020, Do_SoilPressure) store the names upper-cased, so case is ignored.
            bool flag =
                this.mShakeLoadValues.Any(b =>
                    string.Equals(b.LoadName, "Ex", StringComparison.OrdinalIgnoreCase) && Math.Abs(Math.Cos(b.Angle)) > 0.7 ||
                    string.Equals(b.LoadName, "Ey", StringComparison.OrdinalIgnoreCase) && Math.Abs(Math.Sin(b.Angle)) > 0.7);

            // Example: with mValue -2 and an Ey entry at 1.2 rad, sin is 0.93, so flag is true and
            // the negative branch sets the third flag. A NaN mValue matches no branch and leaves
            // the flags unchanged.
            if (flag)
            {
                if (this.mValue == 0.0)
                {
                    this.mReferencePoint = new StatusFlags(true, false, false, false, false, false);
                }
                else if (this.mValue > 0.0)
                {
                    this.mReferencePoint = new StatusFlags(false, true, false, false, false, false);
                }
                else if (this.mValue < 0.0)
                {
                    this.mReferencePoint = new StatusFlags(false, false, true, false, false, false);
                }
            }
            else
            {
                if (this.mValue == 0.0)
                {
                    this.mReferencePoint = new StatusFlags(false, false, false, true, false, false);
                }
                else if (this.mValue > 0.0)
                {
                    this.mReferencePoint = new StatusFlags(false, false, false, false, true, false);
                }
                else if (this.mValue < 0.0)
                {
                    this.mReferencePoint = new StatusFlags(false, false, false, false, false, true);
                }
            }
        }
    }

    public string Name
    {
        get { return this.mName; }
        set { this.mName = value; }
    }

    /// <summary>
    /// The setter swaps the list reference, so assigning null makes ComputeDirectionFlags throw
    /// from Any whenever the pattern list is empty.
    /// </summary>
    public List<(string LoadName, double Value, double Angle)> AxisFactors
    {
        get { return this.mShakeLoadValues; }
        set { this.mShakeLoadValues = value; }
    }
    internal List<(LoadPattern Load, double Scale)> PatternScales
    {
        get { return this.mLoadScaleFactors; }
        set { this.mLoadScaleFactors = value; }
    }

    public StatusFlags GetDirectionFlags()
    {
        return this.mReferencePoint;
    }

    public void SetDirectionFlags(StatusFlags ReferencePoint)
    {
        this.mReferencePoint = ReferencePoint;
    }

    public string GetPatternName()
    {
        return this.mDirection;
    }

    public void SetPatternName(string Direction)
    {
        this.mDirection = Direction;
    }

    public int GetPriority()
    {
        return this.mGroupLoadLength;
    }

    public void SetPriority(int GroupLoadLength)
    {
        this.mGroupLoadLength = GroupLoadLength;
    }

    public CSiAPIv1.eLoadCaseType GetLoadCaseType()
    {
        return this.mLoadCaseType;
    }

    public void SetLoadCaseType(CSiAPIv1.eLoadCaseType LoadCaseType)
    {
        this.mLoadCaseType = LoadCaseType;
    }
}

[Serializable]
internal sealed class DefaultOptions
{
    private int mValue = 3;

    public DefaultOptions()
    {
    }
}
