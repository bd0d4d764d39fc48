/*
 * Checks and reorders four-vertex outlines and assigns points to building levels. IsDegenerateQuad
 * finds quads whose vertices sit on only two plan positions. NormalizeQuad reorders a quad's
 * vertices by comparing their plan positions and heights. ResolveStackPoint uses a point's height
 * to pick a hole-location index, that index's element rule and a matching level, and creates the
 * level when none matches.
 */
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class ArgumentPairReader : ScenarioCommandBase {
    private bool IsDegenerateQuad(
        (string Name, List<Point3D> Vertices, string Material, string FillPattern, string HeadTemplate, double HeadOffset) v
    ) {
        // Grouping by plan (X, Y) puts vertically stacked vertices in one group, so an upright
        // rectangle gives two groups.
        IEnumerable<IGrouping<(double X, double Y), Point3D>> groups = (from b in v.Vertices
                                                                        group b by (b.X, b.Y)).Distinct();
        // The quad counts only when it has exactly four vertices, exactly two plan positions, and
        // at least one group passes HasTwoPoints.
        return v.Vertices.Count == 4 && groups.Count() == 2 && groups.Any(DelegateCache.Instance.HasTwoPoints);
    }

    private (string, List<Point3D>, string, string, string, double) NormalizeQuad((string Name, List<Point3D> Vertices, string Material, string FillPattern, string HeadTemplate, double HeadOffset) v) {
        List<Point3D> list = new List<Point3D>(v.Vertices);
        // If the first two vertices share a plan position within 1E-07, vertex 0 stays first and
        // the other three are reversed (order 0,3,2,1).
        if (AnnotationToolCommand.AreNear2D(v.Vertices[0].X, v.Vertices[0].Y, v.Vertices[1].X, v.Vertices[1].Y, 1E-07)) {
            list = new List<Point3D> {
                v.Vertices[0],
                v.Vertices[3],
                v.Vertices[2],
                v.Vertices[1]
            };
        }
        (string, List<Point3D>, string, string, string, double) result;
        // Example: A(0,0,0), B(0,0,10), C(5,0,10), D(5,0,0) first becomes A,D,C,B. Since 0 is not
        // greater than 10, it is then reversed to B,C,D,A. Equal heights also reverse the list.
        if (list[0].Z > list[2].Z) {
            result = (v.Name, list, v.Material, v.FillPattern, v.HeadTemplate, v.HeadOffset);
        } else {
            list = new List<Point3D> {
                list[3],
                list[2],
                list[1],
                list[0]
            };
            result = (v.Name, list, v.Material, v.FillPattern, v.HeadTemplate, v.HeadOffset);
        }
        return result;
    }

    /// <summary>
    /// Returns the point's X and Y with the chosen level, the owner of the matched rule, and the
    /// hole-location index.
    /// </summary>
    private (double, double, BuildingLevel, BuildingElement, int) ResolveStackPoint(Point3D location, AnnotationToolCommand area, (string Name, int Id, double X, double Y)[] holeLocations) {
        BuildingLevel[] array = (from p in area.Levels
                                 where DelegateCache.Instance.EvaluateDynamicFlag(p)
                                 orderby DelegateCache.Instance.GetDynamicAttribute(p)
                                 select p).ToArray();
        int num;
        for (num = 0; num < holeLocations.Length; num++) {
            // This picks the first entry whose Y is at or above the point's Z; the last entry is
            // used as a fallback. Example: Ys [300, 600] and Z=450 give index 1.
            if (location.Z <= holeLocations[num].Y || num == holeLocations.Length - 1) {
                CodeMatcher matcher = new CodeMatcher();
                matcher.Code = num;
                StoryInfo storyInfo = area.ElementRules.FirstOrDefault(matcher.MatchesCode);
                if (storyInfo != null) {
                    ElevationFilter filter = new ElevationFilter();
                    BuildingElement xz = storyInfo.GetOwnerNode();
                    // The elevation is relative to that entry's Y, so Z=450 with Y=600 gives -150.
                    filter.minimumElevation = location.Z - holeLocations[matcher.Code].Item4;
                    BuildingLevel buildingLevel = array.FirstOrDefault(filter.MatchesElevation);
                    if (buildingLevel == null) {
                        // The new level gets a unique name that ends with the elevation divided by
                        // 100 and rounded to two places (-150 gives -1.5).
                        buildingLevel = new BuildingLevel(area.Levels, area, AnnotationToolCommand.GetUniqueName(area.Levels, StringDecoder.GetString(994777077) + Math.Round(filter.minimumElevation / 100.0, 2), 1, false, true, string.Empty), default(CalcCellKind), filter.minimumElevation, -0.5, null, null);
                        array = (from p in area.Levels
                                 where DelegateCache.Instance.EvaluateDynamicFlag(p)
                                 orderby DelegateCache.Instance.GetDynamicAttribute(p)
                                 select p).ToArray();
                    }
                    return (location.X, location.Y, buildingLevel, xz, matcher.Code);
                }
            }
        }
        // This is reached when holeLocations is empty or no element rule matches any tested index.
        return (location.X, location.Y, default(BuildingLevel), default(BuildingElement), 0);
    }
}
