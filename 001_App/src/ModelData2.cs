/*
 * Serializable container of string-keyed tables plus a polyline list; the constructor creates only
 * Lengths, so every other field starts null until assigned.
 */
using System;
using System.Collections.Generic;
using devDept.Geometry;

[Serializable]
internal sealed partial class ModelData2
{
    internal Dictionary<string, (bool, bool, Point3D)> PointsByKey;
    internal List<(string, bool, List<Point3D>, string, double)> Polylines;
    internal Dictionary<string, LoadPattern> Sections;
    internal Dictionary<string, LoadCase> Stories;
    internal Dictionary<string, Column> Grids;
    /// <summary>
    /// Keys compare their doubles exactly.
    /// </summary>
    internal Dictionary<(double, double, string), double> Lengths;
    internal ModelData2()
    {
        Lengths = new Dictionary<(double, double, string), double>();
    }
}
