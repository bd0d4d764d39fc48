// Test-only stand-in for the WPF assembly PresentationCore, which Mono lacks (see PresentationCoreShim.csproj).
namespace System.Windows.Input
{
    /// <summary>The WPF command binding named in a field of ToolContext (the bindings it gives each control), so that
    /// the tool host loads. Nothing here is called.</summary>
    public class CommandBinding
    {
    }
}
