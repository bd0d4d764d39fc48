/// <summary>The model the builder works on, and whether the program may change it.</summary>
internal sealed partial class RegionBuilder2
{
    /// <summary>The model (command object) the builder was made for.</summary>
    internal AnnotationToolCommand GetActive()
    {
        return GetSource();
    }

    /// <summary>The program's activation, as the licence gate finds it: editing commands check it before they run.</summary>
    internal bool IsActivated => LicenseGate.IsActivated();
}
