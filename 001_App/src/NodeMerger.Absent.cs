using System;
using System.Collections.Generic;

/// <summary>
/// Members of the frame that its callers name and no partial file holds: the other names the
/// decompiler gave to its two end points and its story, and the result slots the checks write.
/// </summary>
internal sealed partial class NodeMerger
{
    // The end points under the callers' names (all are GetStartEndpoint / GetEndEndpoint).
    internal dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd awxj() => GetStartEndpoint();
    internal dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd awxk() => GetEndEndpoint();
    internal dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd GetStart() => GetStartEndpoint();
    internal dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd GetEnd() => GetEndEndpoint();
    internal dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd GetStartNode() => GetStartEndpoint();
    internal dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd GetEndNode() => GetEndEndpoint();
    internal dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd GetStartJoint() => GetStartEndpoint();
    internal dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd GetEndJoint() => GetEndEndpoint();

    /// <summary>A proxy has no end points of its own (FramePlanItem then reads the scene object's).</summary>
    internal bool IsProxy() => PrimaryOperand == null || SecondaryOperand == null;

    /// <summary>The story element the frame was placed on.</summary>
    internal BuildingElement awoc() => GetSourceInfo();

    /// <summary>True once the frame is removed from the model.</summary>
    internal bool IsRemoved() => atet();
    internal bool IsDeleted() => atet();

    /// <summary>The model history the frame lives in (ComJoin compares its step count with the tool's).</summary>
    internal CalcerContext GetContainer() => GetHistory();

    /// <summary>The reports written for the frame, by report name; null until a check makes the dictionary.</summary>
    [NonSerialized]
    internal Dictionary<string, ReportExportBase> Reports;

    internal IEnumerable<KeyValuePair<string, ReportExportBase>> SafeList => Reports ?? new Dictionary<string, ReportExportBase>();

    /// <summary>
    /// The seven result slots of the design checks, reset to -1 (no result) before a run
    /// (ArgumentPairReader, WinMain.15); a negative value shows nothing.
    /// </summary>
    [NonSerialized]
    internal double awws = -1d, awwt = -1d, awwu = -1d, awwv = -1d, awww = -1d, awwx = -1d, awwy = -1d;

    internal double ResultValue1 { get => awws; set => awws = value; }
    internal double ResultValue2 { get => awwt; set => awwt = value; }
    internal double ResultValue3 { get => awwu; set => awwu = value; }
    internal double ResultValue4 { get => awwv; set => awwv = value; }
    internal double ResultValue5 { get => awww; set => awww = value; }
    internal double ResultValue6 { get => awwx; set => awwx = value; }
    internal double ResultValue7 { get => awwy; set => awwy = value; }

    // The three column results (P-M-M ratio, major and minor shear): the imported bounds of
    // ArgumentPairReader and the maxima of WinMain's column results; SolidStressResult shows the largest.
    internal double MaxPmmRatio { get => awwu; set => awwu = value; }
    internal double MaxMajorShear { get => awwv; set => awwv = value; }
    internal double MaxMinorShear { get => awww; set => awww = value; }
    internal double xMin => awwu;
    internal double xMax => awwv;
    internal double xMaxAbs => awww;

    // The two ratios along X and Y: the beam/column capacity ratios (EtabsData2) and the storey
    // ratios (WinMain.ResponseSpectrum.Torsion).
    internal double FactorX { get => awws; set => awws = value; }
    internal double FactorY { get => awwt; set => awwt = value; }
    internal double ValueA => awws;
    internal double ValueB => awwt;
    internal double FirstValue => awwx;
    internal double SecondValue => awwy;

    /// <summary>
    /// The frame's twelve bar slots (a count and a diameter per group, as an ArrayValue) that the
    /// rebar sizing fills (RebarSizingCommand) and the wall edges read back (WinMain.4 GetArea).
    /// </summary>
    internal static readonly CalcerKey awwb = CalcerKey.Framework(typeof(NodeMerger), "awwb", typeof(DaDB.UI.ArrayValue));
}
