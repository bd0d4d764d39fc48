/*
 * Computes bending properties of a section made of a web under a top flange, using the
 * composite-area method with the parallel-axis theorem. Heights are measured from the web's
 * bottom: the web spans the total height minus the flange thickness, and the flange sits on top of
 * it. Each computation returns a SectionResult, and RunDemo prints one result to the console.
 */
using System;

internal sealed class SectionCalculator2
{
    internal struct SectionResult
    {
        /// <summary>
        /// Distance from the bottom of the web to the neutral axis.
        /// </summary>
        internal double Centroid;
        internal double Inertia;
        /// <summary>
        /// Holds the cube root of 12 times the inertia divided by the flange width: the depth of a
        /// solid rectangle of flange width with the same inertia.
        /// </summary>
        internal double RadiusOfGyration;
        internal string Description;
    }
    /// <summary>
    /// The web is split into a rectangle of bottomWidth plus a triangle of width (topWidth -
    /// bottomWidth), with the triangle's centroid at two thirds of the web height. No input is
    /// validated, and Description is left empty. With the demo values (40, 10, 15, 15, 80), the web
    /// height is 30 and the taper 0, so centroid = (6750 + 28000) / 1250 = 27.8, inertia ≈ 155617
    /// and the third value ≈ 28.6.
    /// </summary>
    internal static SectionCalculator2.SectionResult ComputeTrapezoidSection(double totalHeight, double flangeThickness, double topWidth, double bottomWidth, double flangeWidth) { double flangeB = flangeWidth; double webBase = bottomWidth; double webTop = topWidth; double flangeT = flangeThickness; double webHeight = totalHeight - flangeThickness; double taper = webTop - webBase; double centroid = (webBase * webHeight * webHeight / 2d + taper * webHeight * webHeight / 3d + flangeB * flangeT * (webHeight + flangeT / 2d)) / (webBase * webHeight + taper * webHeight / 2d + flangeB * flangeT); double inertia = webBase * webHeight * webHeight * webHeight / 12d + webBase * webHeight * global::System.Math.Pow(webHeight / 2d - centroid, 2d) + flangeB * flangeT * flangeT * flangeT / 12d + flangeB * flangeT * global::System.Math.Pow(webHeight + flangeT / 2d - centroid, 2d) + taper * webHeight * webHeight * webHeight / 36d + taper * webHeight / 2d * global::System.Math.Pow(2d * webHeight / 3d - centroid, 2d); double equivalentDepth = global::System.Math.Pow(12d * inertia / flangeWidth, 0.3333333333333333d); return new SectionCalculator2.SectionResult { Centroid = centroid, Inertia = inertia, RadiusOfGyration = equivalentDepth, Description = string.Empty }; }
    /// <summary>
    /// Throws ArgumentException when the flange is at least as thick as the section or no wider
    /// than the web top. The web is treated as a rectangle of the mean of its two widths, so
    /// results match ComputeTrapezoidSection only when those widths are equal. Description is
    /// formatted from the total height, the flange thickness and the equivalent depth.
    /// </summary>
    internal static SectionCalculator2.SectionResult ComputeCompositeSection(double totalHeight, double flangeThickness, double webWidthTop, double webWidthBottom, double flangeWidth) { if (flangeThickness >= totalHeight) throw new System.ArgumentException(StringDecoder.GetString(994994677)); if (flangeWidth <= webWidthTop) throw new System.ArgumentException(StringDecoder.GetString(994994593)); double webHeight = totalHeight - flangeThickness; double avgWebWidth = (webWidthTop + webWidthBottom) / 2d; double webArea = avgWebWidth * webHeight; double flangeArea, centroid; double webCentroid = webHeight / 2d; double webInertia = avgWebWidth * global::System.Math.Pow(webHeight, 3d) / 12d; double flangeB = flangeWidth; flangeArea = flangeB * flangeThickness; double flangeCentroid = webHeight + flangeThickness / 2d; double inertia, equivalentDepth; double flangeInertia = flangeB * global::System.Math.Pow(flangeThickness, 3d) / 12d; double totalArea = webArea + flangeArea; centroid = (webArea * webCentroid + flangeArea * flangeCentroid) / totalArea; double webTotal = webInertia + webArea * global::System.Math.Pow(centroid - webCentroid, 2d); double flangeTotal = flangeInertia + flangeArea * global::System.Math.Pow(flangeCentroid - centroid, 2d); inertia = webTotal + flangeTotal; equivalentDepth = global::System.Math.Pow(12d * inertia / flangeWidth, 0.3333333333333333d); return new SectionCalculator2.SectionResult { Centroid = centroid, Inertia = inertia, RadiusOfGyration = equivalentDepth, Description = string.Format(StringDecoder.GetString(994994259), totalHeight, flangeThickness, equivalentDepth) }; }
    /// <summary>
    /// Any exception from the computation or formatting is caught and written as a prefixed message
    /// instead of propagating; the args parameter is not read.
    /// </summary>
    internal static void RunDemo(string[] args) { try { double height = 40d; double width = 80d; SectionCalculator2.SectionResult result = SectionCalculator2.ComputeTrapezoidSection(height, 10d, 15d, 15d, width); global::System.Console.WriteLine(StringDecoder.GetString(994994233)); global::System.Console.WriteLine(string.Format(StringDecoder.GetString(994994386), height)); global::System.Console.WriteLine(string.Format(StringDecoder.GetString(994994420), width)); global::System.Console.WriteLine(string.Format(StringDecoder.GetString(994994334), result.Centroid)); global::System.Console.WriteLine(string.Format(StringDecoder.GetString(994994354), result.Inertia)); global::System.Console.WriteLine(string.Format(StringDecoder.GetString(994995041), result.RadiusOfGyration)); } catch (System.Exception ex) { System.Console.WriteLine(StringDecoder.GetString(994994960) + ex.Message); } }
}
