// Test-only stand-in for the WPF assembly PresentationFramework, which Mono lacks (see PresentationFrameworkShim.csproj).
namespace System.Windows.Controls
{
    /// <summary>The WPF control named in ToolContext's fields (the controls it binds the tools' commands to), so that
    /// the tool host loads. Nothing here is called.</summary>
    public class Control
    {
    }
}
