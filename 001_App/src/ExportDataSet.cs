/*
 * Groups many lists of tuples with a title and a scale, and has no behaviour of its own. The lists
 * have no initialisers, so each one stays null until some code assigns it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using CSiAPIv1;
using Dialogs;

internal sealed class ExportDataSet {
    internal List<(string, int, double, double)> intLabels;
    internal List<(string, devDept.Geometry.Segment3D, string, string, string, double)> segmentLabels;
    internal List<(string, double, double, double)> vectorData;
    internal List<(string, List<devDept.Geometry.Point3D>, string, string, string, double)> polylinePoints;
    /// <summary>
    /// Each arc entry holds a label, a Segment3D, five doubles, and a nested tuple of three doubles
    /// at the end.
    /// </summary>
    internal List<(string, devDept.Geometry.Segment3D, double, double, double, double, double, (double, double, double))> arcData;
    internal List<(string, string, double, string, double, string)> textRows;
    /// <summary>
    /// Eight items: in the generic form the last double sits in Rest, a one-item ValueTuple of double
    /// (read as Rest.Item1).
    /// </summary>
    internal List<(string, string, double, string[], string, string, double, double)> tableRows;
    internal string title;
    internal double scale;
    internal List<(string, double)> namedValues;
    internal List<(string, (string, string)[])> groupRecords;
    internal List<(string, (string, double)[])> pairWithValues;
    internal List<(string, string, double, string, (double, double)[])> tagRecords;
    /// <summary>
    /// The dynamic items in compositeRecords are bound at run time, so member access on them is
    /// checked only when that code executes.
    /// </summary>
    internal List<(string, string, (string, dynamic)[], (string, object, double, object, string)[], (string, List<(string, dynamic)>, List<(string, string, string, double, string, string, double)>)[])> compositeRecords;
    internal List<(string, string, string[], string[], string[], string[], (string, double)[])> detailRows;
}
