/*
 * Holds a label's text, its 3D position and a LabeledReading style as three mutable fields, read
 * and replaced through plain getter and setter pairs with no checks.
 */
using devDept.Geometry;

/// <summary>
/// Text placed at a 3D point, with its style.
/// </summary>
sealed class PlacedLabel {
    private string Name;
    private Point3D Point;
    private LabeledReading idrag;

    /// <summary>
    /// Stores the arguments as given; a null text or style is not rejected.
    /// </summary>
    internal PlacedLabel(string v1, Point3D p3, LabeledReading idrag) {
        Name = v1;
        Point = p3;
        this.idrag = idrag;
    }

    internal string GetText() {
        return Name;
    }

    internal void SetText(string v) {
        Name = v;
    }

    internal Point3D GetPosition() {
        return Point;
    }

    internal void SetPosition(Point3D v) {
        Point = v;
    }

    internal LabeledReading GetStyle() {
        return idrag;
    }

    internal void SetStyle(LabeledReading v) {
        idrag = v;
    }
}
