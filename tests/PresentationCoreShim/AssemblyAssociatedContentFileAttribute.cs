// Test-only stand-in for the WPF assembly PresentationCore, which Mono lacks (see PresentationCoreShim.csproj).
namespace System.Windows.Resources
{
    /// <summary>The attribute with which the WPF build marks the main program's loose content files (the WebView2
    /// loader); without its type, Mono's test host crashes when it reads the program assembly's attributes.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AssemblyAssociatedContentFileAttribute : Attribute
    {
        public AssemblyAssociatedContentFileAttribute(string relativeContentFilePath)
        {
            RelativeContentFilePath = relativeContentFilePath;
        }

        public string RelativeContentFilePath { get; }
    }
}
