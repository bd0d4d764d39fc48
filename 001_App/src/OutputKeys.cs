/// <summary>Keys of the output settings (analysis, design and load options) the exports read.</summary>
internal static class OutputKeys
{
    internal static readonly CalcerKey AnalysisSetting1 = CalcerKey.Framework(typeof(OutputKeys), "AnalysisSetting1", typeof(object));
    internal static readonly CalcerKey AnalysisSetting2 = CalcerKey.Framework(typeof(OutputKeys), "AnalysisSetting2", typeof(object));
    internal static readonly CalcerKey AnalysisSetting3 = CalcerKey.Framework(typeof(OutputKeys), "AnalysisSetting3", typeof(object));
    internal static readonly CalcerKey AnalysisSetting4 = CalcerKey.Framework(typeof(OutputKeys), "AnalysisSetting4", typeof(object));
    internal static readonly CalcerKey AnalysisSetting5 = CalcerKey.Framework(typeof(OutputKeys), "AnalysisSetting5", typeof(object));
    internal static readonly CalcerKey AnalysisSetting6 = CalcerKey.Framework(typeof(OutputKeys), "AnalysisSetting6", typeof(object));
    internal static readonly CalcerKey AnalysisSetting7 = CalcerKey.Framework(typeof(OutputKeys), "AnalysisSetting7", typeof(object));
    internal static readonly CalcerKey AnalysisSetting8 = CalcerKey.Framework(typeof(OutputKeys), "AnalysisSetting8", typeof(object));
    internal static readonly CalcerKey DecaySetting = CalcerKey.Framework(typeof(OutputKeys), "DecaySetting", typeof(object));
    internal static readonly CalcerKey DesignSetting1 = CalcerKey.Framework(typeof(OutputKeys), "DesignSetting1", typeof(object));
    internal static readonly CalcerKey DesignSetting2 = CalcerKey.Framework(typeof(OutputKeys), "DesignSetting2", typeof(object));
    internal static readonly CalcerKey DesignSetting3 = CalcerKey.Framework(typeof(OutputKeys), "DesignSetting3", typeof(object));
    internal static readonly CalcerKey DesignSetting4 = CalcerKey.Framework(typeof(OutputKeys), "DesignSetting4", typeof(object));
    internal static readonly CalcerKey FlagSetting = CalcerKey.Framework(typeof(OutputKeys), "FlagSetting", typeof(object));
    internal static readonly CalcerKey LoadSetting1 = CalcerKey.Framework(typeof(OutputKeys), "LoadSetting1", typeof(object));
    internal static readonly CalcerKey LoadSetting2 = CalcerKey.Framework(typeof(OutputKeys), "LoadSetting2", typeof(object));
    internal static readonly CalcerKey OutputKey = CalcerKey.Framework(typeof(OutputKeys), "OutputKey", typeof(object));
    internal static readonly CalcerKey ScaleIndex = CalcerKey.Framework(typeof(OutputKeys), "ScaleIndex", typeof(object));
    internal static readonly CalcerKey SecondFlagSetting = CalcerKey.Framework(typeof(OutputKeys), "SecondFlagSetting", typeof(object));
    internal static readonly CalcerKey WeightSetting = CalcerKey.Framework(typeof(OutputKeys), "WeightSetting", typeof(object));
}
