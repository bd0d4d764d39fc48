// Stand-in for the Eyeshot CAD library (devDept.*), which no registry serves: the project's files
// import these namespaces of the library (using directives) without naming any of their types.
// A namespace exists only through a type, so each holds one empty marker class.
namespace devDept.Data { internal static class NamespaceMarker { } }
namespace devDept.Serialization { internal static class NamespaceMarker { } }
namespace devDept.Eyeshot.Toolkit { internal static class NamespaceMarker { } }
namespace devDept.Eyeshot.Control { internal static class NamespaceMarker { } }
namespace devDept.Eyeshot.Control.Wpf { internal static class NamespaceMarker { } }
namespace devDept.Eyeshot.Entities.Utility { internal static class NamespaceMarker { } }
namespace devDept.Eyeshot.Header { internal static class NamespaceMarker { } }
namespace devDept.Eyeshot.Triangulation { internal static class NamespaceMarker { } }
namespace devDept.Graphics.WpfControl { internal static class NamespaceMarker { } }
