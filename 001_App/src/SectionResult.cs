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
    internal string ReinforcementMessage;                          // the reinforcement message
    internal List<string> ReinforcementLines = new List<string>(); // one line per shear-reinforcement hatch
    internal double DemandForce;                                   // demand force (stress times area)
    internal double ConcreteShare;                                 // concrete share of the force
    internal double ReinforcementShare;                            // reinforcement share (area times depth over spacing)
    internal double DemandCapacityRatio;                           // demand/capacity ratio, the one compared
    internal string LoadRowLabel;                                  // label of the governing load row
    internal string ColumnPosition;                                // position of the column (the sides the perimeter has)
    internal IList<(Segment2D, double, bool)> wyn;                 // the perimeter segments
    internal HashSet<(RegionHatch, (double, double))> wyo;         // the shear-reinforcement hatches
    internal Region SectionRegion;                                 // the section region
    internal double RegionArea;                                    // area of the region
    internal double PerimeterLength;                               // perimeter length (area over depth)
    internal double PerimeterArea;                                 // perimeter area
    internal double InertiaY;                                      // inertia about y
    internal double InertiaX;                                      // inertia about x
    internal double InertiaXY;                                     // product of inertia
    internal double ColumnForce;                                   // column force of the row
    internal double AreaLoad;                                      // area load on the clipped area
    internal double FirstMoment;                                   // first moment of the row
    internal double SecondMoment;                                  // second moment of the row
    internal double TransferredFirstMoment;                        // transferred part of the first moment
    internal double TransferredSecondMoment;                       // transferred part of the second moment
    internal double Capacity;                                      // governing capacity (unit factor times the least limit)
    internal double CombinedStress;                                // combined stress at the point
    internal double CentroidX;                                     // centroid x
    internal double CentroidY;                                     // centroid y
    internal double PointX;                                        // point x
    internal double PointY;                                        // point y
    internal double OriginX;                                       // load origin x
    internal double OriginY;                                       // load origin y
    internal double SpanRatio;                                     // span ratio
    internal double ConcreteFactor;                                // concrete factor
    internal double FirstMomentFraction;                           // first moment fraction
    internal double SecondMomentFraction;                          // second moment fraction
    internal double FirstLimit;                                    // first limit
    internal double SecondLimit;                                   // second limit
    internal double ThirdLimit;                                    // third limit (0.33 times the root of the strength)
    internal Point3D GoverningPoint;                               // the governing point

    // The names the punching report (the main window's report) reads, each the value ComputeResult
    // keeps that the report's line prints beside it:
    /// <summary>The final ratio: the report's "F" line and last table column, DemandCapacityRatio = CombinedStress / Capacity.</summary>
    internal double UtilizationFactor => DemandCapacityRatio;
    /// <summary>The report's location column: the position class the perimeter's sides give.</summary>
    internal string LocationName => ColumnPosition;
    /// <summary>The report's axial load line: the governing row's column force.</summary>
    internal double AxialLoad => ColumnForce;
    /// <summary>The stress the report divides by T11 for the ratio: the combined stress (DemandCapacityRatio = CombinedStress / Capacity).</summary>
    internal double VucStress => CombinedStress;
    /// <summary>T11, the capacity the report divides the stress by: the governing capacity.</summary>
    internal double CapacityT11 => Capacity;
    /// <summary>The report's 0.33 times root-of-strength limit: the third limit.</summary>
    internal double RuLimit => ThirdLimit;
    /// <summary>The report's other two limits beside it (Ru and Rd): the first and the second limit.</summary>
    internal double RuFcLimit => FirstLimit;
    internal double RdValue => SecondLimit;
    /// <summary>The length the report prints beside the effective depth: the perimeter length.</summary>
    internal double MaxDrift => PerimeterLength;
    /// <summary>The report's area after them: the perimeter area (length times depth).</summary>
    internal double RuRatio => PerimeterArea;
    /// <summary>The report's shear demand (their sum): the area load on the clipped area and the column force.</summary>
    internal double ShearDemandX => AreaLoad;
    internal double ShearDemandY => ColumnForce;
    /// <summary>The table's stress and the capacity beside it.</summary>
    internal double ShearStress => CombinedStress;
    internal double PrincipalStress => Capacity;
    /// <summary>The table's two ratios: the moment fractions transferred by shear about the two axes.</summary>
    internal double CrackingRatio => FirstMomentFraction;
    internal double CrushingRatio => SecondMomentFraction;
    /// <summary>The report's three section values: the inertias about y and x and their product.</summary>
    internal double Stress1 => InertiaY;
    internal double Stress2 => InertiaX;
    internal double Stress3 => InertiaXY;
    /// <summary>The reinforced check (S22 over T22): the demand force over the concrete and steel shares.</summary>
    internal double S22Stress => DemandForce;
    internal double CapacityT22 => ConcreteShare + ReinforcementShare;
    /// <summary>The report's steel: the bars of the shear-reinforcement hatches, and the share they give.</summary>
    internal double SteelArea => wyo == null ? 0 : wyo.Sum(hatch => hatch.Item1.Area);
    internal double EffectiveSteelArea => ReinforcementShare;
    /// <summary>The report's reinforcement lines (grouped and counted), one per hatch.</summary>
    internal List<string> OpeningTypes => ReinforcementLines;

    // The values of the section the result was kept with (its widths, the column's spans and the
    // slab's thickness), which the report prints beside the reinforcement.
    internal double CoreWidthX;
    internal double CoreWidthY;
    internal double OpeningCx;
    internal double OpeningCy;
    internal double OpeningHx;
}
