/*
 * Holds one item's id, name, two category labels, a note, a min/max value pair, a count and an
 * ordering number, all set once by the constructor.
 */
using System.Management;
using System.Security.Principal;
using System.IO.Compression;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Windows;
using ETABSv1;
using System.Diagnostics.Eventing.Reader;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.StartPanel;
using System.Windows.Interop;
using System.Security.Policy;
using Aspose.Cells;
using System.Security.RightsManagement;
using Microsoft.CSharp.RuntimeBinder;

using MathNet.Numerics;

internal sealed partial class CadItem
{
    int id;
    string name;
    string category;
    string category2;
    string note;
    int order;
    /// <summary>
    /// The constructor stores minValue and maxValue exactly as passed, so minValue may be greater
    /// than maxValue.
    /// </summary>
    double minValue;
    double maxValue;
    int count;

    /// <summary>
    /// The order value comes last in this parameter list, after count. Callers must pass the
    /// arguments in this sequence.
    /// </summary>
    internal CadItem(int id, string name, string category, string category2, string note, double minValue, double maxValue, int count, int order)
    {
        this.id = id;

        this.name = name;

        this.category = category;

        this.category2 = category2;

        this.note = note;

        this.minValue = minValue;

        this.maxValue = maxValue;

        this.count = count;

        this.order = order;
    }
}
