namespace Dialogs
{
    /// <summary>
    /// A straight strip of a section or plan drawing (a beam, wall or plate seen in plan or cut):
    /// from a start to an end point, with a width (the offset point lies at that distance beside
    /// the start), a style, and the object it was made from (its tag).
    /// </summary>
    internal interface IBeamSpec
    {
        bool GetReversed();

        devDept.Geometry.Point2D GetStartPoint();

        devDept.Geometry.Point2D GetEndPoint();

        devDept.Geometry.Point2D GetOffsetPoint();

        OperatorKind GetStyle();

        object GetTag();

        /// <summary>The width: the distance from the start to the offset point.</summary>
        double GetOffset();

        /// <summary>The length: the distance from the start to the end point.</summary>
        double GetSpan();

        /// <summary>A copy moved by the transformation.</summary>
        IBeamSpec Rotate2(devDept.Geometry.Transformation transformation);
    }
}
