// Test-only stand-in for the WPF assembly PresentationCore, which Mono lacks (see PresentationCoreShim.csproj).
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    public enum FlowDirection
    {
        LeftToRight,
        RightToLeft
    }
}
