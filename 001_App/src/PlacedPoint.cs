/*
 * Reads five numeric values and a node position for one base-plate element, stores the position as
 * its single sample point, and builds a multi-line text from these values for display. The
 * constructor does all the reading, and GetLabel only formats what was stored.
 */
using System;
using System.Collections.Generic;
using devDept.Geometry;

internal sealed class PlacedPoint : StructuralMember {
    private Point3D anchor;
    internal double length;
    internal double width;
    internal double angle;
    internal double thickness;
    internal double depth;
    /// <summary>
    /// Each stored value comes from one EvaluateQuery call with a one-key array; for example,
    /// length is read from the OriginX key and depth from the SlopeY key.
    /// </summary>
    internal PlacedPoint(AnnotationToolCommand command, Dialogs.ICalcerHost host, BasePlateElement element, BasePlateElement otherElement, FrameAnalysis analysis)
        : base(command, host, analysis, element, otherElement, "Edge Constraint Result", null) {
        length = EvaluateQuery(element, new[] { BasePlateElement.OriginX });
        width = EvaluateQuery(element, new[] { BasePlateElement.OriginY });
        angle = EvaluateQuery(element, new[] { BasePlateElement.OriginZ });
        thickness = EvaluateQuery(element, new[] { BasePlateElement.SlopeX });
        depth = EvaluateQuery(element, new[] { BasePlateElement.SlopeY });

        // The anchor comes from the element's locator and the owner model's UseAltAxis setting,
        // and it is recorded together with that locator in WeightedPoints.
        anchor = analysis.GetNodePosition(element.GetLocator(), GetOwnerModel().Model.UseAltAxis, 0, null);
        WeightedPoints.Add((anchor, element.GetLocator()));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override IEnumerable<Point3D> GetSamplePoints() => new Point3D[] { anchor };

    internal Point3D GetAnchor() => anchor;
    [System.Runtime.CompilerServices.SpecialName] 
    public override string GetLabel()
    {
        string text = string.Empty;

        if (Label != string.Empty)
        {
            text = text + StringDecoder.GetString(995004101) + Label + StringDecoder.GetString(995004124);
        }

        if (anchor != null)
        {
            // Coordinates are divided by 100 before rounding to four places, so an X of 12345.678
            // prints as 123.4568.
            text = text + StringDecoder.GetString(995004113) + Math.Round(anchor.X / 100, 4) + ", " + Math.Round(anchor.Y / 100, 4) + ", " + Math.Round(anchor.Z / 100, 4) + StringDecoder.GetString(995004157);
        }

        text = text + StringDecoder.GetString(995004145) + Math.Round(length, 4) + StringDecoder.GetString(995004060);
        text = text + StringDecoder.GetString(995004048) + Math.Round(width, 4) + StringDecoder.GetString(995004060);
        // The angle is stored in radians and printed in degrees, so Math.PI / 2 prints as 90.
        text = text + StringDecoder.GetString(995004092) + Math.Round(angle * 180 / Math.PI, 4) + StringDecoder.GetString(995004082);
        text = text + StringDecoder.GetString(995004737) + Math.Round(thickness, 4) + StringDecoder.GetString(995004060);
        text = text + StringDecoder.GetString(995004755) + Math.Round(depth, 4) + StringDecoder.GetString(995004060);
        if (text != string.Empty)
        {
            // Drops the last two characters of the final piece appended above.
            text = text.Remove(text.Length - 2, 2); // 마지막줄 불필요 엔터 제거
        }

        return text;
    }
    /// <summary>
    /// True when GetNodePosition gave no point; GetLabel then leaves out the coordinate part.
    /// </summary>
    internal bool IsAnchorMissing() => anchor == null;
}
