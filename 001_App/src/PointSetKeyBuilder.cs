/*
 * Holds a collection and a title for the main window's common editor, and gathers 3D points into a
 * text key built from their X and Y values. ShowEdit hands both stored values to the main window
 * unchanged.
 */
using System.Collections.Generic;
using System.Linq;

internal readonly struct CommonEditCommand {
    private readonly Dialogs.IEditableCollection target;
    private readonly string title;

    internal CommonEditCommand(Dialogs.IEditableCollection target, string title) {
        this.target = target;
        this.title = title;
    }

    internal void ShowEdit() {
        PrilaFens.WinMain.winMainThis.ShowCommonEdit(target, title);
    }
}

internal sealed class PointSetKeyBuilder {
    internal HashSet<DynamicValue> segments = new HashSet<DynamicValue>();
    internal HashSet<(double x, double y, double z)> points = new HashSet<(double x, double y, double z)>();

    public PointSetKeyBuilder() { }

    /// <summary>
    /// Z is dropped, so points that differ only in Z produce one line. For example, (1, 2, 5), (1,
    /// 2, 7) and (0, 3, 1) give "0, 3\n1, 2", and an empty set gives an empty string. Number text
    /// follows the current culture.
    /// </summary>
    internal string BuildKey() {
        var groupedCoordinates = points
            .Select(point => (X: point.x, Y: point.y))
            .Distinct()
            .OrderBy(pair => pair.X)
            .ThenBy(pair => pair.Y)
            .Select(pair => $"{pair.X}, {pair.Y}")
            .ToArray();

        return string.Join("\n", groupedCoordinates);
    }
    
}
