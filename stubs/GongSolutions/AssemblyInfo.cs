// Stand-in for GongSolutions.Wpf.DragDrop, which no registry serves here: its XAML namespace, for XAML that sets
// the attached drop handler (001_App sets it from code).
using System.Windows.Markup;

[assembly: XmlnsDefinition("urn:gong-wpf-dragdrop", "GongSolutions.Wpf.DragDrop")]
[assembly: XmlnsPrefix("urn:gong-wpf-dragdrop", "dd")]
