/*
 * Builds one circle-shaped region on the XY plane from a diameter input, tags it with an operator
 * read from a second input, and returns it as a one-element body array.
 */
using devDept.Geometry;
using devDept.Eyeshot.Entities;
using System;
using Dialogs;

[Serializable()]
internal sealed class CircleRegionSource : SlabGenerator
{
    #region INPUTS

    protected readonly InputParam diameterSource;
    protected readonly InputParam offsetSource;

    #endregion

    #region OUTPUTS
    internal CircleRegionSource(GeneratorOwner owner, InputParam input, InputParam diameter, InputParam section) : base(owner, input, false, StringDecoder.GetString(994725065))
    {
        diameterSource = diameter;
        offsetSource = section;
    }

    #endregion

    #region Functions
    internal override bool TryGetBoundaries(ICalcerHost DA, out object outPut)
    {

        bool success = true;
        // A failed read only clears the success flag; the circle is still built, and a null value
        // gives a diameter of 0.
        if (!DA.TryGetValue2(diameterSource, out object dimRadius)) { success = false; }
        double dia = dimRadius == null ? default(double) : (double)(dynamic)dimRadius;
        if (!DA.TryGetValue2(offsetSource, out object sectME)) { success = false; }
        OperatorKind secME = (dynamic)sectME;
        CalcerRecord n = null;
        if (DA.TryGetValue2(Mapper.OutputKey, out object n1))
        {
            n = (dynamic)n1;
        }
        // A record marked void_extraZone_ drops the operator, so the region carries none.
        if (n != null && n.ImVal == NodeFlag.void_extraZone_)
        {
            secME = null;
        }
        // The radius is half the diameter, so a diameter of 10 gives a radius of 5, centred at the
        // origin.
        Circle o = new Circle(Plane.XY, new Point2D(0, 0), dia / 2);
        RegionCollection p = new RegionCollection(secME, new Region[] { new Region((ICurve)o) });
        outPut = new BodySet[] { p };
        return success;
    }
    #endregion
}
