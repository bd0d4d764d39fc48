sealed class SegmentSpec {       
    public SegmentSpec(double height, double length, double thickness, SegmentKind kind,
        bool isExterior, bool isLoadBearing, bool isHidden, double offset) {
        IsCurved = kind == SegmentKind.Curved;
        Height = height;
        TopHeight = height;
        BottomHeight = height;
        Length = length;
        Thickness = thickness;
        Ratio = Length / (2 * Thickness) - 1;
        Kind = kind;
        Offset = offset;
        IsHidden = isHidden;
        IsExterior = isExterior;
        IsLoadBearing = isLoadBearing;
    }

    internal bool IsCurved;

    internal double Height;
    internal double TopHeight;
    internal double BottomHeight;

    internal bool IsExterior;
    internal bool IsLoadBearing;
    internal bool IsHidden;

    internal double Length;
    internal double Thickness;
    internal double Ratio;
    internal double Offset;

    internal SegmentKind Kind;
}
