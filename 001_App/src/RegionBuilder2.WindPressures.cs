/*
 * ComputeLoads builds wind load entries for every selectable wire member of the region. It reads
 * an importance factor, section spacing, exposure factor and wind speed from the source, gives
 * each member a planar cap and normal, and cuts the model into sections along X and Y for four
 * wind angles (0, pi, pi/2, -pi/2). These sections go into the shared fields storyItems and
 * boundsByValue, then set the zone widths, the coefficients and which members are faces or edges
 * for each angle. AddWeightedEntry and AddOffsetEntry then add the loads. A last pass copies
 * Direct entries from each member's neighbours into its StyleCache, so it must run after all the
 * adds. The four nested classes are the per-call capture objects that the LINQ lambdas use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed partial class RegionBuilder2
{
    /// <summary>
    /// Results go out only through side effects: member Cap, Normal, Direction and StyleCache, the
    /// fields storyItems and boundsByValue, and the AddWeightedEntry and AddOffsetEntry calls. An
    /// early return leaves the two fields as they were before the call.
    /// </summary>
    private void ComputeLoads()
    {
        // The four wind angles are also dictionary keys. A lookup only hits when a key is built
        // from this same expression (0, Math.PI, HalfPi, -HalfPi), because the keys are compared
        // as exact doubles.
        const double HalfPi = Math.PI / 2;

        // The category's Kind sets the importance factor. Any kind outside the four cases keeps
        // the starting value 1, the same value the Third case sets.
        ChoiceValue category = ApplyConversions(GetSource().GetChoices(), new ConversionKey[] { ChoiceField.ChoiceKey });
        double importanceFactor = 1d;
        switch (category.Kind)
        {
            case ChoiceKind.First2:
                importanceFactor = 1.2;
                break;
            case ChoiceKind.Second:
                importanceFactor = 1.1;
                break;
            case ChoiceKind.Third:
                importanceFactor = 1d;
                break;
            case ChoiceKind.Fourth:
                importanceFactor = 0.8;
                break;
        }

        double spacing = ApplyConversions(GetSource().GetTextLayout(), new ConversionKey[] { PanelParameter.SectionSpacing });
        double exposureFactor = ApplyConversions(GetSource().GetTextLayout(), new ConversionKey[] { PanelParameter.ExposureFactor });
        double rawWindSpeed = ApplyConversions(GetSource().GetTextLayout(), new ConversionKey[] { PanelParameter.WindSpeed });
        // The raw speed is divided by 100 before it is squared. For example, a raw 3000 gives 30,
        // and 0.000613 * 30 * 30 * 100000 = 55170, which is then divided by
        // UnitRegistry.StandardGravity.
        double windSpeed = rawWindSpeed / 100d;
        double basePressure = 0.000613 * windSpeed * windSpeed * 100000d / UnitRegistry.StandardGravity;

        // The Cast throws InvalidCastException if any selectable item is not a DynamicValue.
        // ToArray never returns null, so the empty test is the only one that can return here, and
        // it adds no loads.
        DynamicValue[] members = GetAllItemsWithChildren()
            .Where(b => DelegateCache.Instance.IsSelectableWire(b))
            .Cast<DynamicValue>()
            .ToArray();
        if (members == null || members.Length == 0)
        {
            return;
        }

        // Each member gets a closed outline: its point list plus the first point repeated. From
        // this come a Region cap and that cap's plane Z axis, normalised, as the member normal.
        // ClassifyFaces later flips the normal to face outward. An empty point list throws at the
        // index.
        foreach (DynamicValue member in members)
        {
            List<Point3D> outline = new List<Point3D>();
            outline.AddRange(member.GetPointList());
            outline.Add(member.GetPointList()[0]);
            member.Cap = new Region(new LinearPath(outline));
            member.Normal = ((PlanarEntity)member.Cap).Plane.AxisZ;
            member.Normal.Normalize();
        }

        // The plan bounding box of all wire points (minX..maxX, minY..maxY) bounds the zone
        // rectangles built later. Zero width on an axis skips the sweep on that axis.
        Point3D[] allPoints = members.SelectMany(b => DelegateCache.Instance.GetWirePoints(b)).ToArray();
        double minX = allPoints.Min(b => b.X);
        double maxX = allPoints.Max(b => b.X);
        double minY = allPoints.Min(b => b.Y);
        double maxY = allPoints.Max(b => b.Y);
        double widthX = maxX - minX;
        double widthY = maxY - minY;

        // The sweep moves in steps of 50 model units. It keeps each cut at least 1 unit (the
        // clearance) inside a gap between two distinct coordinates.
        double step = 50d;
        double clearance = 1d;
        List<AngleSection> sectionsAt90 = new List<AngleSection>();
        List<AngleSection> sectionsAtMinus90 = new List<AngleSection>();
        List<AngleSection> sectionsAt0 = new List<AngleSection>();
        List<AngleSection> sectionsAt180 = new List<AngleSection>();

        if (widthX > 0d)
        {
            // The distinct X values, sorted, mark the gaps. Each pair of neighbours is swept, and
            // a gap narrower than the clearance is skipped entirely.
            double[] xCoords = allPoints.Select(b => b.X).OrderBy(b => b).Distinct().ToArray();
            for (int i = 0; i < xCoords.Length - 1; i++)
            {
                // Positions run from the lower coordinate past the upper one by up to one step, so
                // the last cut is clamped to the upper end of the gap. For a gap 0..120 the
                // positions 0, 50, 100, 150 become cuts at 1, 50, 100 and 119.
                for (double position = xCoords[i]; position < xCoords[i + 1] + step; position += step)
                {
                    if (xCoords[i + 1] - xCoords[i] < clearance)
                    {
                        continue;
                    }

                    double slice = position;
                    if (slice < xCoords[i] + clearance)
                    {
                        slice = xCoords[i] + clearance;
                    }
                    // When clamping to the upper bound drops below the lower bound, the gap is
                    // under twice the clearance and the cut goes to the midpoint. For a gap 0..1.5
                    // both positions 0 and 50 end up cutting at 0.75, so that slice is made twice.
                    if (slice > xCoords[i + 1] - clearance)
                    {
                        slice = xCoords[i + 1] - clearance;
                        if (slice < xCoords[i] + clearance)
                        {
                            slice = (xCoords[i] + xCoords[i + 1]) / 2d;
                        }
                    }

                    // An exception from either call is swallowed, and the sweep goes on with the
                    // next position. If the first call throws, the second call is not made for
                    // that cut.
                    try
                    {
                        // X cuts fill the pi/2 and -pi/2 lists. The second call gets the negated
                        // coordinate and its own pair of angles, with the same members and
                        // spacing.
                        SliceSections(slice, slice, 0d, HalfPi, members, sectionsAt90, spacing);
                        SliceSections(slice, -slice, Math.PI, -HalfPi, members, sectionsAtMinus90, spacing);
                    }
                    catch
                    {
                    }
                }
            }
        }

        // This mirrors the X sweep on Y coordinates. Y cuts fill the 0 list (with the negated
        // coordinate) and the pi list.
        if (widthY > 0d)
        {
            double[] yCoords = allPoints.Select(b => b.Y).OrderBy(b => b).Distinct().ToArray();
            for (int i = 0; i < yCoords.Length - 1; i++)
            {
                for (double position = yCoords[i]; position < yCoords[i + 1] + step; position += step)
                {
                    if (yCoords[i + 1] - yCoords[i] < clearance)
                    {
                        continue;
                    }

                    double slice = position;
                    if (slice < yCoords[i] + clearance)
                    {
                        slice = yCoords[i] + clearance;
                    }
                    if (slice > yCoords[i + 1] - clearance)
                    {
                        slice = yCoords[i + 1] - clearance;
                        if (slice < yCoords[i] + clearance)
                        {
                            slice = (yCoords[i] + yCoords[i + 1]) / 2d;
                        }
                    }

                    try
                    {
                        SliceSections(slice, -slice, -HalfPi, 0d, members, sectionsAt0, spacing);
                        SliceSections(slice, slice, HalfPi, Math.PI, members, sectionsAt180, spacing);
                    }
                    catch
                    {
                    }
                }
            }
        }

        // Both the 0 and pi/2 lists must hold sections, or nothing more happens. Members still
        // keep the Cap and Normal set above.
        if (!CollectionHelpers.HasItems(sectionsAt0) || !CollectionHelpers.HasItems(sectionsAt90))
        {
            return;
        }

        // storyItems is ordered 0, pi, pi/2, -pi/2. The per-angle loop below takes the first
        // section in it that matches each angle as the reference.
        storyItems = new List<AngleSection>();
        storyItems.AddRange(sectionsAt0);
        storyItems.AddRange(sectionsAt180);
        storyItems.AddRange(sectionsAt90);
        storyItems.AddRange(sectionsAtMinus90);

        // boundsByValue holds each angle's three-value extents. Items 2 and 3 are multiplied into
        // the offset load further down.
        boundsByValue = new Dictionary<double, (double, double, double)>();
        boundsByValue[0d] = GetExtents(sectionsAt0);
        boundsByValue[Math.PI] = GetExtents(sectionsAt180);
        boundsByValue[HalfPi] = GetExtents(sectionsAt90);
        boundsByValue[-HalfPi] = GetExtents(sectionsAtMinus90);

        double measureAt0 = 0d;
        double measureAt90 = 0d;
        double sectionMinX = 0d;
        double sectionMaxX = 0d;
        double sectionMinY = 0d;
        double sectionMaxY = 0d;

        // The start nodes (Item3) of each 0 section's segments are mapped into 3D through that
        // section's plane. This gives the X span of those sections, and the pi/2 block below gives
        // the Y span in the same way. A new capture object is made per section because the
        // projection runs lazily inside ToArray.
        if (CollectionHelpers.HasItems(sectionsAt0))
        {
            measureAt0 = sectionsAt0.Max(b => DelegateCache.Instance.GetMeasurementA(b));
            Point3D[] pointsAt0 = sectionsAt0.SelectMany(b =>
            {
                EdgeProjectionContext context = new EdgeProjectionContext();
                context.projection = b;
                return context.projection.Segments
                    .Select(i => i.Item3.Position())
                    .Select(p => context.ProjectTo3D(p));
            }).ToArray();
            sectionMinX = pointsAt0.Min(b => b.X);
            sectionMaxX = pointsAt0.Max(b => b.X);
        }

        if (CollectionHelpers.HasItems(sectionsAt90))
        {
            measureAt90 = sectionsAt90.Max(b => DelegateCache.Instance.GetMeasurementB(b));
            Point3D[] pointsAt90 = sectionsAt90.SelectMany(b =>
            {
                PlanePointProjector projector = new PlanePointProjector();
                projector.projection = b;
                return projector.projection.Segments
                    .Select(i => i.Item3.Position())
                    .Select(p => projector.ProjectTo3D(p));
            }).ToArray();
            sectionMinY = pointsAt90.Min(b => b.Y);
            sectionMaxY = pointsAt90.Max(b => b.Y);
        }

        // X is dominant when the largest 0 measurement reaches the largest pi/2 measurement within
        // 1e-05. For example, 10 against 10.000005 counts as alongX, so near ties go to X.
        bool alongX = measureAt0 >= measureAt90 - 1e-05;

        // minSpan is the shorter of the two section spans, and minHeight is the lowest section
        // height in the dominant direction. Both feed the zone widths.
        double minSpan = Math.Min(sectionMaxY - sectionMinY, sectionMaxX - sectionMinX);
        double minHeight = 0d;
        if (alongX && CollectionHelpers.HasItems(sectionsAt0))
        {
            minHeight = sectionsAt0.Min(b => b.Height);
        }
        else if (CollectionHelpers.HasItems(sectionsAt90))
        {
            minHeight = sectionsAt90.Min(b => b.Height);
        }

        // For a span of 20000 and a height of 6000, edgeZone is max(max(100, 800), min(2000,
        // 2400)) = 2000 and sideZone is max(600, 4000) = 4000. For a span of 2000 and a height of
        // 3000, edgeZone is 200 and sideZone is 600.
        double edgeZone = Math.Max(Math.Max(100d, 0.04 * minSpan), Math.Min(0.1 * minSpan, 0.4 * minHeight));
        double sideZone = Math.Max(600d, 2d * edgeZone);

        // The zone tuples are rectangles (minX, minY, maxX, maxY). ClassifyFaces reads only the Y
        // pair (Item2, Item4) or the X pair (Item1, Item3), so double.MinValue and MaxValue leave
        // the other axis open.
        Dictionary<double, bool> isParallel = new Dictionary<double, bool>();
        Dictionary<double, (double, double, double, double)> firstZones = new Dictionary<double, (double, double, double, double)>();
        Dictionary<double, (double, double, double, double)> secondZones = new Dictionary<double, (double, double, double, double)>();

        if (alongX)
        {
            // With X dominant, 0 and pi are the parallel angles. Their bands run along Y, sideZone
            // wide, from the section Y extents out to the global edges. The pi/2 and -pi/2 bands
            // run along X, edgeZone wide. Each angle's first and second band are the reverse of
            // its opposite angle's.
            isParallel[0d] = true;
            isParallel[Math.PI] = true;
            isParallel[HalfPi] = false;
            isParallel[-HalfPi] = false;
            firstZones[0d] = (double.MinValue, sectionMaxY - sideZone, double.MaxValue, maxY);
            secondZones[0d] = (double.MinValue, minY, double.MaxValue, sectionMinY + sideZone);
            secondZones[Math.PI] = (double.MinValue, sectionMaxY - sideZone, double.MaxValue, maxY);
            firstZones[Math.PI] = (double.MinValue, minY, double.MaxValue, sectionMinY + sideZone);
            firstZones[HalfPi] = (minX, double.MinValue, sectionMinX + edgeZone, double.MaxValue);
            secondZones[HalfPi] = (sectionMaxX - edgeZone, double.MinValue, maxX, double.MaxValue);
            secondZones[-HalfPi] = (minX, double.MinValue, sectionMinX + edgeZone, double.MaxValue);
            firstZones[-HalfPi] = (sectionMaxX - edgeZone, double.MinValue, maxX, double.MaxValue);
        }
        else
        {
            // With Y dominant, every band is measured from the global box. 0 and pi use edgeZone
            // strips along Y, and pi/2 and -pi/2 use sideZone strips along X, again swapped
            // between opposite angles.
            isParallel[0d] = false;
            isParallel[Math.PI] = false;
            isParallel[HalfPi] = true;
            isParallel[-HalfPi] = true;
            firstZones[0d] = (minX, maxY - edgeZone, maxX, maxY);
            secondZones[0d] = (minX, minY, maxX, minY + edgeZone);
            secondZones[Math.PI] = (minX, maxY - edgeZone, maxX, maxY);
            firstZones[Math.PI] = (minX, minY, maxX, minY + edgeZone);
            firstZones[HalfPi] = (minX, minY, minX + sideZone, maxY);
            secondZones[HalfPi] = (maxX - sideZone, minY, maxX, maxY);
            secondZones[-HalfPi] = (minX, minY, minX + sideZone, maxY);
            firstZones[-HalfPi] = (maxX - sideZone, minY, maxX, maxY);
        }

        // The largest sweep angle of the dominant sections drives the coefficient interpolation
        // below. The thresholds read it as degrees.
        double roofAngle = alongX
            ? sectionsAt0.Max(b => b.GetSweepAngle())
            : sectionsAt90.Max(b => b.GetSweepAngle());

        // cross holds six (A, B) pairs for zones 1 to 6 and is used for the non-parallel angles.
        // The other four tables hold four pairs for zones 1 to 4 and are blended into zone for the
        // parallel angles.
        double[] cross = { -0.85, -0.9, -1.3, -2d, -0.7, -1d, -0.85, -0.9, 0.75, 1.15, -0.55, -0.8 };
        double[] at5 = { 0.75, 1.15, -1.3, -2d, -0.7, -1d, -0.55, -0.8 };
        double[] at20 = { 1d, 1.5, -1.3, -2d, -0.9, -1.3, -0.8, -1.2 };
        double[] at30 = { 1.05, 1.3, 0.4, 0.5, -0.8, -1d, -0.7, -0.9 };
        double[] at90 = { 1.05, 1.3, 1.05, 1.3, -0.7, -0.9, -0.7, -0.9 };

        double[] zone = new double[8];
        // Blending is linear between the table angles 5, 20 and 30, flat from 30 to 45, and linear
        // toward at90 above 45. For 25 degrees, zone[0] = 1 + 0.5 * (1.05 - 1) = 1.025 and zone[2]
        // = -1.3 + 0.5 * (0.4 + 1.3) = -0.45.
        for (int k = 0; k < zone.Length; k++)
        {
            if (roofAngle <= 5d)
            {
                zone[k] = at5[k];
            }
            else if (roofAngle < 20d)
            {
                zone[k] = at5[k] + (roofAngle - 5d) / 15d * (at20[k] - at5[k]);
            }
            else if (roofAngle < 30d)
            {
                zone[k] = at20[k] + (roofAngle - 20d) / 10d * (at30[k] - at20[k]);
            }
            else if (roofAngle < 45d)
            {
                zone[k] = at30[k];
            }
            else if (roofAngle < 89d)
            {
                zone[k] = at30[k] + (roofAngle - 45d) / 45d * (at90[k] - at30[k]);
            }
            else
            {
                zone[k] = at90[k];
            }
        }

        // There are six orientation groups (back, front, down, up, and the side down and side up
        // groups). Each is split into a middle set and the sets for the first and second zone
        // band. Sets hold each member once, but one member can sit in several sets.
        HashSet<DynamicValue> backMid = new HashSet<DynamicValue>();
        HashSet<DynamicValue> backFirst = new HashSet<DynamicValue>();
        HashSet<DynamicValue> backSecond = new HashSet<DynamicValue>();
        HashSet<DynamicValue> frontMid = new HashSet<DynamicValue>();
        HashSet<DynamicValue> frontFirst = new HashSet<DynamicValue>();
        HashSet<DynamicValue> frontSecond = new HashSet<DynamicValue>();
        HashSet<DynamicValue> downMid = new HashSet<DynamicValue>();
        HashSet<DynamicValue> downFirst = new HashSet<DynamicValue>();
        HashSet<DynamicValue> downSecond = new HashSet<DynamicValue>();
        HashSet<DynamicValue> upMid = new HashSet<DynamicValue>();
        HashSet<DynamicValue> upFirst = new HashSet<DynamicValue>();
        HashSet<DynamicValue> upSecond = new HashSet<DynamicValue>();
        HashSet<DynamicValue> sideDownMid = new HashSet<DynamicValue>();
        HashSet<DynamicValue> sideDownFirst = new HashSet<DynamicValue>();
        HashSet<DynamicValue> sideDownSecond = new HashSet<DynamicValue>();
        HashSet<DynamicValue> sideUpMid = new HashSet<DynamicValue>();
        HashSet<DynamicValue> sideUpFirst = new HashSet<DynamicValue>();
        HashSet<DynamicValue> sideUpSecond = new HashSet<DynamicValue>();

        // Pick maps the zone side to a set: 0 gives the middle set, -1 the first-band set, and any
        // other value the second-band set.
        HashSet<DynamicValue> Pick(double zoneSide, HashSet<DynamicValue> mid, HashSet<DynamicValue> first, HashSet<DynamicValue> second)
        {
            if (zoneSide == 0d)
            {
                return mid;
            }
            return zoneSide == -1d ? first : second;
        }

        // ClassifyFaces sorts every segment owner of the given sections by the segment's plan
        // direction and its overlap with the section angle's bands. alongY measures overlap on Y
        // rather than X. sidesOnly keeps only the near-vertical segments and sends them to the
        // side sets.
        void ClassifyFaces(List<AngleSection> sections, bool alongY, bool sidesOnly)
        {
            foreach (AngleSection section in sections)
            {
                (double, double, double, double) firstZone = firstZones[section.GetBaseAngle()];
                (double, double, double, double) secondZone = secondZones[section.GetBaseAngle()];
                // The axis is a unit line along the base angle, and rotationAxis = axis × Z is
                // horizontal. At angle 0, (1,0,0) × (0,0,1) gives (0,-1,0).
                Line axis = new Line(0d, 0d, 0d, Math.Cos(section.GetBaseAngle()), Math.Sin(section.GetBaseAngle()), 0d);
                Vector3D axisDirection = axis.Direction;
                Vector3D rotationAxis = Vector3D.Cross(axisDirection, Vector3D.AxisZ);

                foreach ((PipeSegment, double, GraphNode, GraphNode) segment in section.Segments)
                {
                    DynamicValue member = segment.Item1.GetOwner() as DynamicValue;
                    if (member == null)
                    {
                        continue;
                    }

                    GraphNode start = segment.Item3;
                    GraphNode end = segment.Item4;
                    // Closed-loop sections reverse each segment, which turns its angle by 180
                    // degrees. A segment read as up in an open section is read as down here.
                    if (section.IsClosedLoop())
                    {
                        GraphNode swap = start;
                        start = end;
                        end = swap;
                    }

                    // The angle comes from the segment's node coordinates in the range -180 to 180
                    // degrees. Going from (0,0) to (0,-5) gives -90, which is down. The normal
                    // angle is a quarter turn further.
                    double segmentAngle = Math.Atan2(end.GetY() - start.GetY(), end.GetX() - start.GetX());
                    double normalAngle = segmentAngle + HalfPi;
                    double degrees = segmentAngle * 180d / Math.PI;

                    // A member's Direction is set only the first time any section reaches it, and
                    // later sections reuse it. The normal is flipped when the angle between it and
                    // the rotated outward axis is over 90 degrees, which is when its cosine is
                    // negative.
                    if ((Point3D)member.Direction == null)
                    {
                        Line rotated = axis.Clone() as Line;
                        rotated.Rotate(normalAngle, rotationAxis);
                        Vector3D outward = rotated.Direction;
                        Vector3D direction = member.Normal;
                        if (Math.Cos(Vector3D.AngleBetween(member.Normal, outward)) < 0d)
                        {
                            direction = -1d * direction;
                        }
                        member.Direction = direction;
                    }

                    // A direction with a real horizontal part is projected to plan and normalised.
                    // The segment is skipped when the sine of its angle to the axis exceeds 0.707,
                    // that is, roughly beyond 45 degrees from the axis or its reverse.
                    // Near-vertical directions skip this test.
                    if (Math.Abs(member.Direction.X) > 0.01 || Math.Abs(member.Direction.Y) > 0.01)
                    {
                        Vector3D planar = new Vector3D(member.Direction.X, member.Direction.Y, 0d);
                        planar.Normalize();
                        if (Math.Sin(Math.Abs(Vector3D.AngleBetween(axisDirection, planar))) > 0.707)
                        {
                            continue;
                        }
                    }

                    // For example, a member spanning X 0..1000 against a first band of X 0..200
                    // overlaps by 200. That is 0.2 of its length, over 0.1, so it goes to the
                    // first band. The second band is only checked when the first test fails.
                    double low;
                    double high;
                    double firstOverlap;
                    double secondOverlap;
                    if (alongY)
                    {
                        low = member.GetPointList().Min(b => b.Y);
                        high = member.GetPointList().Max(b => b.Y);
                        firstOverlap = Math.Min(firstZone.Item4, high) - Math.Max(firstZone.Item2, low);
                        secondOverlap = Math.Min(secondZone.Item4, high) - Math.Max(secondZone.Item2, low);
                    }
                    else
                    {
                        low = member.GetPointList().Min(b => b.X);
                        high = member.GetPointList().Max(b => b.X);
                        firstOverlap = Math.Min(firstZone.Item3, high) - Math.Max(firstZone.Item1, low);
                        secondOverlap = Math.Min(secondZone.Item3, high) - Math.Max(secondZone.Item1, low);
                    }

                    // A member with no extent along the measured axis has length 0. The ratios are
                    // then NaN or infinite, and with zero overlap both tests fail and it lands in
                    // the middle set.
                    double length = high - low;
                    if (firstOverlap < 0d)
                    {
                        firstOverlap = 0d;
                    }
                    if (secondOverlap < 0d)
                    {
                        secondOverlap = 0d;
                    }

                    double zoneSide = 0d;
                    if (firstOverlap / length > 0.1)
                    {
                        zoneSide = -1d;
                    }
                    else if (secondOverlap / length > 0.1)
                    {
                        zoneSide = 1d;
                    }

                    // Segments within one degree of -90 go to a down group and those within one
                    // degree of 90 to an up group. The rest go to back below -91 and to front
                    // otherwise, unless sidesOnly is set.
                    if (degrees >= -91d && degrees <= -89d)
                    {
                        if (sidesOnly)
                        {
                            Pick(zoneSide, sideDownMid, sideDownFirst, sideDownSecond).Add(member);
                        }
                        else
                        {
                            Pick(zoneSide, downMid, downFirst, downSecond).Add(member);
                        }
                    }
                    else if (degrees >= 89d && degrees <= 91d)
                    {
                        if (sidesOnly)
                        {
                            Pick(zoneSide, sideUpMid, sideUpFirst, sideUpSecond).Add(member);
                        }
                        else
                        {
                            Pick(zoneSide, upMid, upFirst, upSecond).Add(member);
                        }
                    }
                    else if (!sidesOnly)
                    {
                        if (degrees < -91d)
                        {
                            Pick(zoneSide, backMid, backFirst, backSecond).Add(member);
                        }
                        else
                        {
                            Pick(zoneSide, frontMid, frontFirst, frontSecond).Add(member);
                        }
                    }
                }
            }
        }

        // The dominant direction's sections are classified fully. The other direction only adds
        // its vertical segments to the side sets. Both calls fill the same sets.
        if (alongX)
        {
            ClassifyFaces(sectionsAt0, true, false);
            ClassifyFaces(sectionsAt90, false, true);
        }
        else
        {
            ClassifyFaces(sectionsAt90, false, false);
            ClassifyFaces(sectionsAt0, true, true);
        }

        // Join makes a fresh set holding the union of the given groups, so each face slot gets its
        // own set.
        HashSet<DynamicValue> Join(params IEnumerable<DynamicValue>[] parts)
        {
            return new HashSet<DynamicValue>(parts.SelectMany(part => part));
        }

        // The first two branches are the parallel angles. Their faces 1 to 4 take the middle set
        // on both sides A and B, with the first and second sets as edges, in mirrored order for
        // the opposite angle. The cross branches merge one band into the face and keep the other
        // band as the edge. They also fill faces 5 and 6 from the side sets.
        double[] angles = { 0d, Math.PI, HalfPi, -HalfPi };
        for (int index = 0; index < angles.Length; index++)
        {
            AngleBucket bucket = new AngleBucket();
            bucket.TargetAngle = angles[index];
            double angle = bucket.TargetAngle;
            bool parallel = isParallel[angle];

            HashSet<DynamicValue> face1A = new HashSet<DynamicValue>(), face1B = new HashSet<DynamicValue>(), edge1A = new HashSet<DynamicValue>(), edge1B = new HashSet<DynamicValue>();
            HashSet<DynamicValue> face2A = new HashSet<DynamicValue>(), face2B = new HashSet<DynamicValue>(), edge2A = new HashSet<DynamicValue>(), edge2B = new HashSet<DynamicValue>();
            HashSet<DynamicValue> face3A = new HashSet<DynamicValue>(), face3B = new HashSet<DynamicValue>(), edge3A = new HashSet<DynamicValue>(), edge3B = new HashSet<DynamicValue>();
            HashSet<DynamicValue> face4A = new HashSet<DynamicValue>(), face4B = new HashSet<DynamicValue>(), edge4A = new HashSet<DynamicValue>(), edge4B = new HashSet<DynamicValue>();
            HashSet<DynamicValue> face5A = new HashSet<DynamicValue>(), face5B = new HashSet<DynamicValue>(), edge5A = new HashSet<DynamicValue>(), edge5B = new HashSet<DynamicValue>();
            HashSet<DynamicValue> face6A = new HashSet<DynamicValue>(), face6B = new HashSet<DynamicValue>(), edge6A = new HashSet<DynamicValue>(), edge6B = new HashSet<DynamicValue>();

            if (angle == 0d && alongX || angle == HalfPi && !alongX)
            {
                face1A = Join(downMid); face1B = Join(downMid); edge1A = Join(downFirst); edge1B = Join(downSecond);
                face2A = Join(backMid); face2B = Join(backMid); edge2A = Join(backFirst); edge2B = Join(backSecond);
                face3A = Join(frontMid); face3B = Join(frontMid); edge3A = Join(frontFirst); edge3B = Join(frontSecond);
                face4A = Join(upMid); face4B = Join(upMid); edge4A = Join(upFirst); edge4B = Join(upSecond);
            }
            else if (angle == Math.PI && alongX || angle == -HalfPi && !alongX)
            {
                face4A = Join(downMid); face4B = Join(downMid); edge4B = Join(downFirst); edge4A = Join(downSecond);
                face3A = Join(backMid); face3B = Join(backMid); edge3B = Join(backFirst); edge3A = Join(backSecond);
                face2A = Join(frontMid); face2B = Join(frontMid); edge2B = Join(frontFirst); edge2A = Join(frontSecond);
                face1A = Join(upMid); face1B = Join(upMid); edge1B = Join(upFirst); edge1A = Join(upSecond);
            }
            else if (angle == HalfPi && alongX)
            {
                face4A = Join(upMid, upFirst); edge4A = Join(upSecond);
                face4B = Join(downMid, downFirst); edge4B = Join(downSecond);
                face3A = Join(frontMid, frontFirst); edge3A = Join(frontSecond);
                face3B = Join(backMid, backFirst); edge3B = Join(backSecond);
                face2A = Join(backMid, backFirst); edge2A = Join(backSecond);
                face2B = Join(frontMid, frontFirst); edge2B = Join(frontSecond);
                face1A = Join(downMid, downFirst); edge1A = Join(downSecond);
                face1B = Join(upMid, upFirst); edge1B = Join(upSecond);
                face5A = Join(sideDownMid); edge5A = Join(sideDownFirst);
                face5B = Join(sideDownMid); edge5B = Join(sideDownSecond);
                face6A = Join(sideUpMid); edge6A = Join(sideUpFirst);
                face6B = Join(sideUpMid); edge6B = Join(sideUpSecond);
            }
            else if (angle == -HalfPi && alongX)
            {
                face1A = Join(upMid, upSecond); edge1A = Join(upFirst);
                face1B = Join(downMid, downSecond); edge1B = Join(downFirst);
                face2A = Join(frontMid, frontSecond); edge2A = Join(frontFirst);
                face2B = Join(backMid, backSecond); edge2B = Join(backFirst);
                face3A = Join(backMid, backSecond); edge3A = Join(backFirst);
                face3B = Join(frontMid, frontSecond); edge3B = Join(frontFirst);
                face4A = Join(downMid, downSecond); edge4A = Join(downFirst);
                face4B = Join(upMid, upSecond); edge4B = Join(upFirst);
                face5A = Join(sideUpMid); edge5A = Join(sideUpSecond);
                face5B = Join(sideUpMid); edge5B = Join(sideUpFirst);
                face6A = Join(sideDownMid); edge6A = Join(sideDownSecond);
                face6B = Join(sideDownMid); edge6B = Join(sideDownFirst);
            }
            else if (angle == 0d && !alongX)
            {
                face4A = Join(downMid, downSecond); edge4A = Join(downFirst);
                face4B = Join(upMid, upSecond); edge4B = Join(upFirst);
                face3A = Join(backMid, backSecond); edge3A = Join(backFirst);
                face3B = Join(frontMid, frontSecond); edge3B = Join(frontFirst);
                face2A = Join(frontMid, frontSecond); edge2A = Join(frontFirst);
                face2B = Join(backMid, backSecond); edge2B = Join(backFirst);
                face1A = Join(upMid, upSecond); edge1A = Join(upFirst);
                face1B = Join(downMid, downSecond); edge1B = Join(downFirst);
                face5A = Join(sideDownMid); edge5A = Join(sideDownFirst);
                face5B = Join(sideDownMid); edge5B = Join(sideDownSecond);
                face6A = Join(sideUpMid); edge6A = Join(sideUpFirst);
                face6B = Join(sideUpMid); edge6B = Join(sideUpSecond);
            }
            else if (angle == Math.PI && !alongX)
            {
                face1A = Join(downMid, downFirst); edge1A = Join(downSecond);
                face1B = Join(upMid, upFirst); edge1B = Join(upSecond);
                face2A = Join(backMid, backFirst); edge2A = Join(backSecond);
                face2B = Join(frontMid, frontFirst); edge2B = Join(frontSecond);
                face3A = Join(frontMid, frontFirst); edge3A = Join(frontSecond);
                face3B = Join(backMid, backFirst); edge3B = Join(backSecond);
                face4A = Join(upMid, upFirst); edge4A = Join(upSecond);
                face4B = Join(downMid, downFirst); edge4B = Join(downSecond);
                face5A = Join(sideUpMid); edge5A = Join(sideUpSecond);
                face5B = Join(sideUpMid); edge5B = Join(sideUpFirst);
                face6A = Join(sideDownMid); edge6A = Join(sideDownSecond);
                face6B = Join(sideDownMid); edge6B = Join(sideDownFirst);
            }

            // An angle with no matching section in storyItems gets no weighted entries. Otherwise
            // the first match supplies the corner radius and miter limit used for every member at
            // that angle.
            AngleSection reference = storyItems.Where(bucket.HasMatchingAngle).FirstOrDefault();
            if (reference == null)
            {
                continue;
            }

            double cornerRadius = reference.GetCornerRadius();
            double miterLimit = reference.GetMiterLimit();

            // Distinct is needed because face and edge unions can share members. Without it a
            // member would get AddWeightedEntry more than once for the same slot.
            void Apply(double loadAngle, LayerKey layer, IEnumerable<DynamicValue> targets, int zoneIndex, HashSet<DynamicValue> edges, double coefficientA, double coefficientB)
            {
                foreach (DynamicValue member in targets.Distinct())
                {
                    AddWeightedEntry(angle, loadAngle, layer, member, zoneIndex, edges, coefficientA, coefficientB, importanceFactor, basePressure, miterLimit, exposureFactor, cornerRadius);
                }
            }

            // Parallel angles load at the wind angle itself with the interpolated zone pairs. Each
            // face's Primary and Secondary side takes both edge sets as targets but passes only
            // its own edge set.
            if (parallel)
            {
                Apply(angle, LayerKey.Primary, face1A.Concat(edge1A).Concat(edge1B), 1, edge1A, zone[0], zone[1]);
                Apply(angle, LayerKey.Secondary, face1B.Concat(edge1A).Concat(edge1B), 1, edge1B, zone[0], zone[1]);
                Apply(angle, LayerKey.Primary, face2A.Concat(edge2A).Concat(edge2B), 2, edge2A, zone[2], zone[3]);
                Apply(angle, LayerKey.Secondary, face2B.Concat(edge2A).Concat(edge2B), 2, edge2B, zone[2], zone[3]);
                Apply(angle, LayerKey.Primary, face3A.Concat(edge3A).Concat(edge3B), 3, edge3A, zone[4], zone[5]);
                Apply(angle, LayerKey.Secondary, face3B.Concat(edge3A).Concat(edge3B), 3, edge3B, zone[4], zone[5]);
                Apply(angle, LayerKey.Primary, face4A.Concat(edge4A).Concat(edge4B), 4, edge4A, zone[6], zone[7]);
                Apply(angle, LayerKey.Secondary, face4B.Concat(edge4A).Concat(edge4B), 4, edge4B, zone[6], zone[7]);
            }
            else
            {
                // Cross faces 1 to 4 load a quarter turn on with the fixed cross pairs and only
                // their own edges. Faces 5 and 6 load at the wind angle itself, so for -pi/2 faces
                // 1 to 4 carry load angle 0.
                Apply(angle + HalfPi, LayerKey.Primary, face1A.Concat(edge1A), 1, edge1A, cross[0], cross[1]);
                Apply(angle + HalfPi, LayerKey.Secondary, face1B.Concat(edge1B), 1, edge1B, cross[0], cross[1]);
                Apply(angle + HalfPi, LayerKey.Primary, face2A.Concat(edge2A), 2, edge2A, cross[2], cross[3]);
                Apply(angle + HalfPi, LayerKey.Secondary, face2B.Concat(edge2B), 2, edge2B, cross[2], cross[3]);
                Apply(angle + HalfPi, LayerKey.Primary, face3A.Concat(edge3A), 3, edge3A, cross[4], cross[5]);
                Apply(angle + HalfPi, LayerKey.Secondary, face3B.Concat(edge3B), 3, edge3B, cross[4], cross[5]);
                Apply(angle + HalfPi, LayerKey.Primary, face4A.Concat(edge4A), 4, edge4A, cross[6], cross[7]);
                Apply(angle + HalfPi, LayerKey.Secondary, face4B.Concat(edge4B), 4, edge4B, cross[6], cross[7]);
                Apply(angle, LayerKey.Primary, face5A.Concat(edge5A).Concat(edge5B), 5, edge5A, cross[8], cross[9]);
                Apply(angle, LayerKey.Secondary, face5B.Concat(edge5A).Concat(edge5B), 5, edge5B, cross[8], cross[9]);
                Apply(angle, LayerKey.Primary, face6A.Concat(edge6A).Concat(edge6B), 6, edge6A, cross[10], cross[11]);
                Apply(angle, LayerKey.Secondary, face6B.Concat(edge6A).Concat(edge6B), 6, edge6B, cross[10], cross[11]);
            }
        }

        // For example, importance 1.1, base 0.5, Item2 of 2, exposure 1 and Item3 of 3 give an
        // offset load of 3.3. Math.Round to two places rounds halves to even.
        foreach (double angle in new double[] { 0d, Math.PI, HalfPi, -HalfPi })
        {
            (double, double, double) extents = boundsByValue[angle];
            double offsetLoad = importanceFactor * basePressure * extents.Item2 * exposureFactor * extents.Item3;
            offsetLoad = Math.Round(offsetLoad, 2);
            foreach (DynamicValue member in members.Where(b => DelegateCache.Instance.HasInsertPoint(b)))
            {
                AddOffsetEntry(angle, angle, member, offsetLoad);
            }
        }

        // This pass copies entries between members. It runs after all direct entries are added,
        // because it reads whatever is already in the neighbours' StyleCache.
        foreach (DynamicValue member in members)
        {
            if (member.NeighborOffsets != null)
            {
                // For each distinct level only the first neighbour at that level is used, and its
                // level is the key the filter compares with the entry's first item.
                double[] levels = member.NeighborOffsets.Select(b => b.Item2).Distinct().ToArray();
                for (int index = 0; index < levels.Length; index++)
                {
                    double level = levels[index];
                    try
                    {
                        (DynamicValue, double, Vector3D) neighbor = member.NeighborOffsets.Where(b => b.Item2 == level).FirstOrDefault();
                        // Neighbours with a null member are skipped. Any exception while copying
                        // one level is swallowed, and the next level is still tried.
                        if (neighbor.Item1 != null)
                        {
                            FlaggedTupleFilter filter = new FlaggedTupleFilter();
                            DynamicValue source = neighbor.Item1;
                            filter.key = neighbor.Item2;
                            Vector3D direction = neighbor.Item3;
                            // ToArray snapshots the keys, so writing into a StyleCache cannot
                            // break the enumeration even when source and member are the same
                            // object.
                            foreach ((double, double, LayerKey, bool, ElementKind) entryKey in source.StyleCache.Keys.Where(filter.MatchesFlagged).ToArray())
                            {
                                (double, double, LayerKey, bool, ElementKind) targetKey = (entryKey.Item1, entryKey.Item1, entryKey.Item3, true, ElementKind.Offset);
                                // The copy is stored under an Offset-kind key with the neighbour's
                                // direction. It replaces an existing entry only when its magnitude
                                // is larger. For example, an existing -0.8 is replaced by a copied
                                // -1.2.
                                if (!member.StyleCache.TryGetValue(targetKey, out (double, string, Vector3D) existing) || Math.Abs(existing.Item1) < Math.Abs(source.StyleCache[entryKey].Item1))
                                {
                                    member.StyleCache[targetKey] = (source.StyleCache[entryKey].Item1, source.StyleCache[entryKey].Item2, direction);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            if (member.Neighbors != null)
            {
                // This repeats the offset copy for Neighbors. Copies are stored under
                // Neighbor-kind keys and use EdgeBinding as the filter.
                double[] levels = member.Neighbors.Select(b => b.Item2).Distinct().ToArray();
                for (int index = 0; index < levels.Length; index++)
                {
                    double level = levels[index];
                    try
                    {
                        (DynamicValue, double, Vector3D) neighbor = member.Neighbors.Where(b => b.Item2 == level).FirstOrDefault();
                        if (neighbor.Item1 != null)
                        {
                            EdgeBinding binding = new EdgeBinding();
                            DynamicValue source = neighbor.Item1;
                            binding.key = neighbor.Item2;
                            Vector3D direction = neighbor.Item3;
                            foreach ((double, double, LayerKey, bool, ElementKind) entryKey in source.StyleCache.Keys.Where(binding.IsFlaggedMatch).ToArray())
                            {
                                (double, double, LayerKey, bool, ElementKind) targetKey = (entryKey.Item1, entryKey.Item1, entryKey.Item3, true, ElementKind.Neighbor);
                                if (!member.StyleCache.TryGetValue(targetKey, out (double, string, Vector3D) existing) || Math.Abs(existing.Item1) < Math.Abs(source.StyleCache[entryKey].Item1))
                                {
                                    member.StyleCache[targetKey] = (source.StyleCache[entryKey].Item1, source.StyleCache[entryKey].Item2, direction);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
    }

    // The capture of ComputeLoads' point projection on the sections at 0: the section whose
    // plan points are put back in the model (section) space.
    private sealed class EdgeProjectionContext
    {
        /// <summary>
        /// This is assigned right after creation and before the lambda returns its deferred query,
        /// which reads it when ToArray runs.
        /// </summary>
        public AngleSection projection;

        /// <summary>
        /// The 2D section point is mapped onto the section's plane with PointAt, which gives the 3D
        /// point whose X feeds sectionMinX and sectionMaxX.
        /// </summary>
        internal Point3D ProjectTo3D(Point2D b)
        {
            return this.projection.GetPlane().PointAt(b);
        }
    }

    // The twin of EdgeProjectionContext for the sections at pi/2.
    private sealed class PlanePointProjector
    {
        public AngleSection projection;

        /// <summary>
        /// This projection works the same way, and its results give sectionMinY and sectionMaxY.
        /// </summary>
        internal Point3D ProjectTo3D(Point2D b)
        {
            return this.projection.GetPlane().PointAt(b);
        }
    }

    // The capture of ComputeLoads' copy from the previous neighbour at a joint: the base angle of
    // the section the two faces met in. Only the entries worked out directly (not copies) for
    // that wind angle are copied over.
    private sealed class FlaggedTupleFilter
    {
        /// <summary>
        /// This is compared with the first item of each StyleCache key.
        /// </summary>
        public double key;

        /// <summary>
        /// Copies are written with the Offset or Neighbor kind. Because only Direct entries match,
        /// a copied value is never passed on again to a further member in the same pass.
        /// </summary>
        internal bool MatchesFlagged((double, double, LayerKey, bool, ElementKind) b)
        {
            return b.Item1 == this.key && b.Item4 && b.Item5 == ElementKind.Direct;
        }
    }

    // The twin of FlaggedTupleFilter for the copy from the next neighbour.
    private sealed class EdgeBinding
    {
        public double key;

        /// <summary>
        /// This is the same test as MatchesFlagged, used for the Neighbors copy.
        /// </summary>
        internal bool IsFlaggedMatch((double, double, LayerKey, bool, ElementKind) b)
        {
            return b.Item1 == this.key && b.Item4 && b.Item5 == ElementKind.Direct;
        }
    }
}
