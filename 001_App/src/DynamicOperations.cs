/*
 * Stores a RegionBuilder2 and a flag from its constructor, then passes the builder, filters and
 * version on to Initialize.
 */
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout;
using System.Windows.Media.Effects;
using BuildingDB.DB;

internal sealed partial class DynamicOperations : TextSectionParser {
    private RegionBuilder2 Source;
    private bool IsEnabled;

    /// <summary>
    /// Both fields are assigned before Initialize runs, so they already hold their values if
    /// Initialize reads them.
    /// </summary>
    internal DynamicOperations(RegionBuilder2 b, CodeFilters e, BuildingDB.DB.EtabsVersion i, bool m) {
        Source = b;
        IsEnabled = m;
        Initialize(b, e, i);
    }
}
