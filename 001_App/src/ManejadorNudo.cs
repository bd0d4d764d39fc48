/*
 * Computes a node coordinate from inputs held by the calculation host: a frame reference and X, Y
 * and Z values. Z comes from the plane that contains the frame's segment and its horizontal
 * perpendicular, evaluated at the given X and Y, so the node follows the frame's slope; the
 * supplied Z is used only when no intersection is found.
 */
using Dialogs;

using System;

[Serializable]
sealed class ManejadorNudo : ManejadorDireccionAsCalc3D
{
    private readonly ISectionFrame Marco;

    internal ManejadorNudo(ContenedorReporteAsCalc Contenedor, ClaveCalculo Clave, ISectionFrame Marco)
        : base(Contenedor, Clave, false, StringDecoder.GetString(994725065))
    {
        this.Marco = Marco;
    }

    internal override bool TryEvaluate(
        ICalcerHost Anfitrion,
        out object Coordenada)
    {
        // A missing input clears the flag, but reading continues; only a missing frame ends the
        // method early, because the segment lookups below need it.
        bool Exitoso = true;

        if (!Anfitrion.TryGetValue2(AnnotationToolCommand.KeyNode1, out object? Identificacion))
        { Exitoso = false; }

        FrameAnalysis? Etiqueta = null;

        if (!Anfitrion.TryGetValue2(BuildingLevel.Marco, out dynamic Identificador))
        { Exitoso = false; }
        else
        { Etiqueta = Identificador; }

        if (!Anfitrion.TryGetValue2(BuildingLevel.CoordenadaX, out dynamic CondenadaXi))
        { Exitoso = false; }

        if (!Anfitrion.TryGetValue2(BuildingLevel.CoordenadaY, out dynamic CondenadaYi))
        { Exitoso = false; }

        if (!Anfitrion.TryGetValue2(BuildingLevel.CoordenadaZ, out dynamic CondenadaZi))
        { Exitoso = false; }

        if (Etiqueta == null)
        {
            Coordenada = null!;

            return false;
        }

        double XI = Marco.GetFirstSegment().GetX(Etiqueta, true);
        double YI = Marco.GetFirstSegment().GetY(Etiqueta, true);
        double ZI = Marco.GetFirstSegment().GetZ(Etiqueta, true);

        double XF = Marco.GetSecondSegment().GetX(Etiqueta, true);
        double YF = Marco.GetSecondSegment().GetY(Etiqueta, true);
        double ZF = Marco.GetSecondSegment().GetZ(Etiqueta, true);

        if (Exitoso)
        {
            // Third plane point: the start point shifted by the segment direction turned 90
            // degrees in plan, at the start height. Example: start (0,0) and end (2,0) give (0,2).
            double XG = XI - (YF - YI);
            double YG = YI + (XF - XI);

            var Plano = new devDept.Geometry.Plane(
                new devDept.Geometry.Point3D(XI, YI, ZI),
                new devDept.Geometry.Point3D(XF, YF, ZF),
                new devDept.Geometry.Point3D(XG, YG, ZI));

            // A vertical line through (X, Y), running from Z -10 to 10, is intersected with the
            // plane; the Z of the intersection becomes the node height.
            devDept.Geometry.Point3D Punto1 = new devDept.Geometry.Point3D(
                CondenadaXi, CondenadaYi, -10);

            devDept.Geometry.Utility.LinePlaneIntersection(
                Punto1,
                new devDept.Geometry.Point3D(CondenadaXi, CondenadaYi, 10),
                Plano.Equation,
                out devDept.Geometry.Point3D Punto2);

            if (Punto2 != null)
            {
                // The tuple keeps the input X and Y unchanged and rounds only Z.
                Coordenada = ((double)CondenadaXi, (double)CondenadaYi, AnnotationToolCommand.RoundValue(Punto2.Z));
            }
            else
            {
                Coordenada = ((double)CondenadaXi, (double)CondenadaYi, AnnotationToolCommand.RoundValue((double)CondenadaZi));
            }
        }
        else
        { Coordenada = null!; }

        return Exitoso;
    }
}
