// Stand-in for Xceed.Wpf.AvalonDock.Layout.Serialization.XmlLayoutSerializer, which no registry serves here:
// the stand-in DockingManager docks nothing, so there is no layout to write or read; both calls do nothing.
using System.IO;

namespace Xceed.Wpf.AvalonDock.Layout.Serialization
{
    public class XmlLayoutSerializer
    {
        public XmlLayoutSerializer(DockingManager manager)
        {
            Manager = manager;
        }

        public DockingManager Manager { get; }

        public void Serialize(TextWriter writer)
        {
        }

        public void Deserialize(TextReader reader)
        {
        }
    }
}
