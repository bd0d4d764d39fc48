using devDept.Geometry;
using System.Collections.Generic;
using System.Linq;
using Region = devDept.Eyeshot.Entities.Region;

/// <summary>
/// The governing result of a punching check of one column section (SectionCalculator.ComputeResult):
/// the worst demand/capacity ratio over the sampled perimeter points and load rows, with the values
/// it was found with. A new result is empty (ratio 0); ComputeResult keeps the row and point whose
/// ratio is the largest.
/// </summary>
internal sealed class SectionResult
{
    // The fields under the names SectionCalculator writes them.
    internal string wyf;                                   // the reinforcement message
    internal List<string> wyg = new List<string>();        // one line per shear-reinforcement hatch
    internal double wyh;                                   // demand force (stress times area)
    internal double wyi;                                   // concrete share of the force
    internal double wyj;                                   // reinforcement share (area times depth over spacing)
    internal double wyk;                                   // demand/capacity ratio, the one compared
    internal string wyl;                                   // label of the governing load row
    internal string wym;                                   // position of the column (the sides the perimeter has)
    internal IList<(Segment2D, double, bool)> wyn;         // the perimeter segments
    internal HashSet<(RegionHatch, (double, double))> wyo; // the shear-reinforcement hatches
    internal Region wyp;                                   // the section region
    internal double wyq;                                   // area of the region
    internal double wyr;                                   // perimeter length (area over depth)
    internal double wys;                                   // perimeter area
    internal double wyt;                                   // inertia about y
    internal double wyu;                                   // inertia about x
    internal double wyv;                                   // product of inertia
    internal double wyw;                                   // column force of the row
    internal double wyx;                                   // area load on the clipped area
    internal double wyy;                                   // first moment of the row
    internal double wyz;                                   // second moment of the row
    internal double wza;                                   // transferred part of the first moment
    internal double wzb;                                   // transferred part of the second moment
    internal double wzc;                                   // governing capacity (unit factor times the least limit)
    internal double wzd;                                   // combined stress at the point
    internal double wze;                                   // centroid x
    internal double wzf;                                   // centroid y
    internal double wzg;                                   // point x
    internal double wzh;                                   // point y
    internal double wzi;                                   // load origin x
    internal double wzj;                                   // load origin y
    internal double wzk;                                   // span ratio
    internal double wzl;                                   // concrete factor
    internal double wzm;                                   // first moment fraction
    internal double wzn;                                   // second moment fraction
    internal double wzo;                                   // first limit
    internal double wzp;                                   // second limit
    internal double wzq;                                   // third limit (0.33 times the root of the strength)
    internal Point3D wzr;                                  // the governing point

    // The names the punching report (the main window's report) reads, each the value ComputeResult
    // keeps that the report's line prints beside it:
    /// <summary>The final ratio: the report's "F" line and last table column, wyk = wzd / wzc.</summary>
    internal double UtilizationFactor => wyk;
    /// <summary>The report's location column: the position class the perimeter's sides give.</summary>
    internal string LocationName => wym;
    /// <summary>The report's axial load line: the governing row's column force.</summary>
    internal double AxialLoad => wyw;
    /// <summary>The stress the report divides by T11 for the ratio: the combined stress (wyk = wzd / wzc).</summary>
    internal double VucStress => wzd;
    /// <summary>T11, the capacity the report divides the stress by: the governing capacity.</summary>
    internal double CapacityT11 => wzc;
    /// <summary>The report's 0.33 times root-of-strength limit: the third limit.</summary>
    internal double RuLimit => wzq;
    /// <summary>The report's other two limits beside it (Ru and Rd): the first and the second limit.</summary>
    internal double RuFcLimit => wzo;
    internal double RdValue => wzp;
    /// <summary>The length the report prints beside the effective depth: the perimeter length.</summary>
    internal double MaxDrift => wyr;
    /// <summary>The report's area after them: the perimeter area (length times depth).</summary>
    internal double RuRatio => wys;
    /// <summary>The report's shear demand (their sum): the area load on the clipped area and the column force.</summary>
    internal double ShearDemandX => wyx;
    internal double ShearDemandY => wyw;
    /// <summary>The table's stress and the capacity beside it.</summary>
    internal double ShearStress => wzd;
    internal double PrincipalStress => wzc;
    /// <summary>The table's two ratios: the moment fractions transferred by shear about the two axes.</summary>
    internal double CrackingRatio => wzm;
    internal double CrushingRatio => wzn;
    /// <summary>The report's three section values: the inertias about y and x and their product.</summary>
    internal double Stress1 => wyt;
    internal double Stress2 => wyu;
    internal double Stress3 => wyv;
    /// <summary>The reinforced check (S22 over T22): the demand force over the concrete and steel shares.</summary>
    internal double S22Stress => wyh;
    internal double CapacityT22 => wyi + wyj;
    /// <summary>The report's steel: the bars of the shear-reinforcement hatches, and the share they give.</summary>
    internal double SteelArea => wyo == null ? 0 : wyo.Sum(hatch => hatch.Item1.Area);
    internal double EffectiveSteelArea => wyj;
    /// <summary>The report's reinforcement lines (grouped and counted), one per hatch.</summary>
    internal List<string> OpeningTypes => wyg;

    // The values of the section the result was kept with (its widths, the column's spans and the
    // slab's thickness), which the report prints beside the reinforcement.
    internal double CoreWidthX;
    internal double CoreWidthY;
    internal double OpeningCx;
    internal double OpeningCy;
    internal double OpeningHx;
}
