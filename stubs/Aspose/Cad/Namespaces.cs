// Stand-in for Aspose.CAD (a paid library, not to be used). 001_App imports these namespaces
// (WinMain.FileCommands.cs) but calls nothing in them; each holds one empty marker so that the imports
// resolve. No drawing is read or written through them.
namespace Aspose.Cad { internal static class NamespaceMarker { } }
namespace Aspose.Cad.FileFormats.Cad { internal static class NamespaceMarker { } }
namespace Aspose.Cad.FileFormats.Cad.CadObjects { internal static class NamespaceMarker { } }
namespace Aspose.Cad.FileFormats.Cad.CadObjects.HatchLoops { internal static class NamespaceMarker { } }
namespace Aspose.Cad.FileFormats.Dwg { internal static class NamespaceMarker { } }
namespace Aspose.Cad.ImageOptions { internal static class NamespaceMarker { } }
