using System.Linq;

namespace PrilaFens
{
    public partial class WinMain
    {
        /// <summary>
        /// Finds, for a selected pier, the joint-shear report DoDesign stored on it and the model
        /// item (among Items) that the pier belongs to, the pair the joint-shear report writer takes.
        /// </summary>
        private sealed class ItemLookup
        {
            public StructuralMember[] Items;

            internal (ReportExportBase, StructuralMember) FindItemByKey(NodeMerger pier)
            {
                ReportExportBase report = null;
                pier.Reports?.TryGetValue(StringDecoder.GetString(994815720), out report);
                StructuralMember item = Items?.FirstOrDefault(b => ReferenceEquals(b.GetPrimaryKey(), pier));
                return (report, item);
            }
        }
    }
}
