// Test-only stand-in for the WPF assembly PresentationCore, which Mono lacks (see PresentationCoreShim.csproj).
namespace System.Windows.Media
{
    /// <summary>The WPF colour named in the signature of DBD_Language.Color (a language label's colour, kept as four
    /// bytes): the binary serializer reads the label's methods when it saves a language file, so the type must resolve.
    /// Nothing here is called.</summary>
    public struct Color
    {
    }
}
