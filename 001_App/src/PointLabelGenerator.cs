/*
 * Builds floating text labels for loads in a 3D view and supplies the point and label geometry for
 * each one. AppendMeasurementLabels walks the load collections held by the analysis model in three
 * passes: nodes (Bucket), frames (FramePlanItem) and shells (DynamicValue). For each target it
 * builds one text and queues a PointLabelGenerator for it through context.AddOperation. Each
 * generator later answers ClassifyItems, which either makes a single Point entity at its stored
 * position or recolours the entities GetEntities returns, then places one text label at the mean
 * of their vertices. HashCode and Equals cover all six stored fields, so generators with identical
 * content compare and hash alike.
 */
using App.Views;
using PrilaFens;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

/// <summary>
/// One labelled point in the view: a stored position, text, font size and highlight flag, turned
/// into an entity plus a text label by ClassifyItems.
/// </summary>
internal sealed class PointLabelGenerator : EntityBase2
{
    /// <summary>
    /// Picks the fallback colour in ResolveColor when the selection appearance gives Color.Empty:
    /// opaque red when true, translucent cyan when false. Every generator queued by
    /// AppendMeasurementLabels passes true.
    /// </summary>
    private bool highlighted;

    /// <summary>
    /// World X of the fallback Point entity; the label is then placed from entity vertices, not
    /// read directly from these coordinates.
    /// </summary>
    private double positionX;

    private double positionY;

    private double positionZ;

    /// <summary>
    /// Text shown in the label; also part of HashCode and Equals.
    /// </summary>
    private string labelText;

    /// <summary>
    /// Font size passed to CreateTextLabel; AppendMeasurementLabels takes it from
    /// state.GetFontSize().
    /// </summary>
    private float fontSize;

    /// <summary>
    /// owner is wrapped as the single base argument and read back in ClassifyItems as Arguments[0],
    /// both as the point's EntityData and as the object whose selection appearance is looked up.
    /// text must not be null, because its GetHashCode is called below.
    /// </summary>
    public PointLabelGenerator(object owner, AnalysisContext context, bool highlighted, double x, double y, double z, string text, float fontSize) : base(1, new object[]
    {
        owner
    }, context, null, null)
    {
        this.highlighted = highlighted;
        this.labelText = text;
        this.fontSize = fontSize;
        this.positionX = x;
        this.positionY = y;
        this.positionZ = z;
        // Folds each field into the base hash with the multiply-by-23 pattern, over the same
        // fields Equals compares. A field added to one of the two must be added to the other, or
        // equal generators could hash differently.
        this.HashCode = this.HashCode * 23 + highlighted.GetHashCode();
        this.HashCode = this.HashCode * 23 + text.GetHashCode();
        this.HashCode = this.HashCode * 23 + x.GetHashCode();
        this.HashCode = this.HashCode * 23 + y.GetHashCode();
        this.HashCode = this.HashCode * 23 + z.GetHashCode();
        this.HashCode = this.HashCode * 23 + fontSize.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        // Base equality is checked first, so generators with identical fields still differ when
        // the base state differs.
        if (!base.Equals(obj))
        {
            return false;
        }
        PointLabelGenerator other = obj as PointLabelGenerator;
        // Coordinates and font size are compared exactly with ==. A position recomputed with a
        // tiny rounding difference therefore yields a distinct generator.
        return other != null && this.highlighted == other.highlighted && this.labelText == other.labelText && this.positionX == other.positionX && this.positionY == other.positionY && this.positionZ == other.positionZ && this.fontSize == other.fontSize;
    }

    /// <summary>
    /// Returns entity and label collections through UpdateCollections, each grouped under key 0 of
    /// a map.
    /// </summary>
    internal override (IEnumerable<devDept.Eyeshot.Entities.Entity>, IEnumerable<devDept.Eyeshot.Entities.Entity>, IEnumerable<devDept.Eyeshot.Labels.Label>, IEnumerable<devDept.Eyeshot.Labels.Label>) ClassifyItems(ViewDisplayState state, RegionBuilder2 regionBuilder)
    {
        List<devDept.Eyeshot.Entities.Entity> entities = new List<devDept.Eyeshot.Entities.Entity>();
        List<devDept.Eyeshot.Labels.Label> labels = new List<devDept.Eyeshot.Labels.Label>();
        // The maps hold the same list instances as entities and labels, so whatever is added to
        // those lists below is what UpdateCollections receives.
        Dictionary<int, IEnumerable<devDept.Eyeshot.Entities.Entity>> entityMap = new Dictionary<int, IEnumerable<devDept.Eyeshot.Entities.Entity>>
        {
            [0] = entities
        };
        Dictionary<int, IEnumerable<devDept.Eyeshot.Labels.Label>> labelMap = new Dictionary<int, IEnumerable<devDept.Eyeshot.Labels.Label>>
        {
            [0] = labels
        };
        (bool isSelected, Color color, string[] details) selection = state.GetMasterSelectObject().CollectAppearance(state, this.Arguments[0], WinMain.MBuilding, this.Parameter);
        // With no entities yet, one Point is created at the stored position. Otherwise the
        // entities from GetEntities are reused and only recoloured, and no new point is made.
        if (!this.GetEntities().Any<devDept.Eyeshot.Entities.Entity>())
        {
            // byEntity makes the point draw with its own Color rather than its layer's colour.
            // EntityData links it back to the owner object.
            devDept.Eyeshot.Entities.Point point = new devDept.Eyeshot.Entities.Point(this.positionX, this.positionY, this.positionZ)
            {
                EntityData = this.Arguments[0],
                LineWeight = 3f,
                ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity,
                Color = this.ResolveColor(selection.color)
            };
            entities.Add(point);
        }
        else
        {
            entities.AddRange(this.GetEntities());
            // The colour is resolved once and applied to every entity. The comparison skips the
            // assignment when an entity already has it.
            Color color = this.ResolveColor(selection.color);
            foreach (devDept.Eyeshot.Entities.Entity entity in entities)
            {
                if (color != entity.Color)
                {
                    entity.Color = color;
                }
            }
        }
        // Guards the averages below, since Enumerable.Average throws on an empty sequence.
        if (entityMap[0].Any<devDept.Eyeshot.Entities.Entity>())
        {
            // The label sits at the mean of all vertex coordinates across the entities, and
            // entities with null Vertices add no coordinates. Vertices (0,0,0) and (4,2,6) put the
            // label at (2,1,3). Text is red at this generator's font size.
            devDept.Eyeshot.Labels.TextOnly label = EntityBase2.CreateTextLabel(new Point3D(
                entityMap[0].SelectMany((devDept.Eyeshot.Entities.Entity i) => i.Vertices == null ? new double[0] : i.Vertices.Select((Point3D j) => j.X)).Average(),
                entityMap[0].SelectMany((devDept.Eyeshot.Entities.Entity i) => i.Vertices == null ? new double[0] : i.Vertices.Select((Point3D j) => j.Y)).Average(),
                entityMap[0].SelectMany((devDept.Eyeshot.Entities.Entity i) => i.Vertices == null ? new double[0] : i.Vertices.Select((Point3D j) => j.Z)).Average()), this.labelText, Color.Red, this.fontSize);
            // Fill is yellow at alpha 220 of 255, so the red text stands on a nearly opaque
            // background.
            label.FillColor = Color.FromArgb(220, 255, 255, 0);
            labels.Add(label);
        }
        // Both maps are passed on together, so entities and labels stay paired under key 0.
        return this.UpdateCollections(entityMap, labelMap);
    }

    /// <summary>
    /// Only Color.Empty triggers a fallback. System.Drawing treats Empty as different from a
    /// transparent colour built with FromArgb, so any colour from the selection appearance, even a
    /// fully transparent one, is returned unchanged.
    /// </summary>
    private Color ResolveColor(Color color)
    {
        if (color == Color.Empty)
        {
            if (this.highlighted)
            {
                color = Color.FromArgb(255, 0, 0);
            }
            else
            {
                // Alpha 100 of 255 makes unhighlighted points translucent light cyan.
                color = Color.FromArgb(100, 179, 255, 255);
            }
        }
        return color;
    }

    /// <summary>
    /// Queues one highlighted PointLabelGenerator, under operation code 1, per loaded node, frame
    /// and shell of analysis. When fixedHeight is true, height is an absolute Z; otherwise it is an
    /// offset added to the target's own Z. The three passes run independently, each gated by its
    /// own view switch on state.
    /// </summary>
    internal static void AppendMeasurementLabels(ViewDisplayState state, FrameAnalysis analysis, AnalysisContext context, double height, bool fixedHeight)
    {
        RegionBuilder2 builder = analysis.Model;
        // gravityOnly switches every pass between a reduced text and the full listing. In each
        // pass the two branches are mutually exclusive.
        bool gravityOnly = state.GetShowLoadGravityOnly();
        // text is shared by all three passes and reset to empty for each target before its loads
        // are appended.
        string text;
        if (state.GetShowLoadNode())
        {
            // Every bucket found in any of the five node load collections, deduplicated. This set
            // is not filtered by analysis; only the loops below filter by analysis. A bucket whose
            // loads all belong to another analysis therefore still gets a label with empty text.
            Bucket[] buckets = builder.HatchEntries.Select((ValueTuple<FrameAnalysis, Bucket, Assignment, double, double, double> j) => j.Item2)
                .Concat(builder.SourceLowerItems.Select((ValueTuple<FrameAnalysis, Bucket, Assignment, double, double, double> j) => j.Item2))
                .Concat(builder.itemOffsetsC.Select((ValueTuple<FrameAnalysis, Bucket, Assignment, double, double, double> j) => j.Item2))
                .Concat(builder.itemOffsetsD.Select((ValueTuple<FrameAnalysis, Bucket, Assignment, double, double, double> j) => j.Item2))
                .Concat(builder.itemWeights.Select((ValueTuple<FrameAnalysis, Bucket, Assignment, double> j) => j.Item2))
                .Distinct<Bucket>().ToArray<Bucket>();
            for (int k = 0; k < buckets.Length; k++)
            {
                Bucket seg = buckets[k];
                text = string.Empty;
                if (gravityOnly)
                {
                    // The gravity-only text lists only HatchEntries whose Item6 is nonzero, one
                    // segment per load. Its closing string depends on GetIsDefaultEnabled.
                    foreach ((FrameAnalysis, Bucket, Assignment, double, double, double) load in from j in builder.HatchEntries
                                                                                                                                 where ReferenceEquals(j.Item1, analysis) && j.Item2 == seg
                                                                                                                                 where Math.Abs(j.Item6) > 0.0
                                                                                                                                 select j)
                    {
                        text = text + load.Item3.ReadName() + StringDecoder.GetString(994826388) + load.Item6.ToString()
                            + (state.GetIsDefaultEnabled() ? StringDecoder.GetString(994826415) : StringDecoder.GetString(994830606));
                    }
                }
                if (!gravityOnly)
                {
                    foreach ((FrameAnalysis, Bucket, Assignment, double, double, double) load in from j in builder.HatchEntries
                                                                                                                                 where ReferenceEquals(j.Item1, analysis) && j.Item2 == seg
                                                                                                                                 select j)
                    {
                        // shown counts nonzero components. shown++ <= 1 tests the value before the
                        // increment, so the first two nonzero components print their values and a
                        // third prints a fixed placeholder string instead. With Item4 = 5, Item5 =
                        // 0 and Item6 = -2, both values appear. With all three nonzero, Item6 is
                        // replaced by the placeholder.
                        int shown = 0;
                        text = text + load.Item3.ReadName() + StringDecoder.GetString(994826297);
                        // Zero components are left out entirely; Math.Abs keeps negative values
                        // in.
                        if (Math.Abs(load.Item4) > 0.0)
                        {
                            text += shown++ <= 1 ? StringDecoder.GetString(994826291) + load.Item4.ToString() : StringDecoder.GetString(994831036);
                        }
                        if (Math.Abs(load.Item5) > 0.0)
                        {
                            text += shown++ <= 1 ? StringDecoder.GetString(994826463) + load.Item5.ToString() : StringDecoder.GetString(994831036);
                        }
                        if (Math.Abs(load.Item6) > 0.0)
                        {
                            text += shown++ <= 1 ? StringDecoder.GetString(994826448) + load.Item6.ToString() : StringDecoder.GetString(994831036);
                        }
                        text += (state.GetIsDefaultEnabled() ? StringDecoder.GetString(994826421) : StringDecoder.GetString(994826403));
                    }
                }
                if (!gravityOnly)
                {
                    foreach ((FrameAnalysis, Bucket, Assignment, double, double, double) load in from j in builder.SourceLowerItems
                                                                                                                                 where ReferenceEquals(j.Item1, analysis) && j.Item2 == seg
                                                                                                                                 select j)
                    {
                        // Same two-values-then-placeholder rule as the hatch entries, but every
                        // value is divided by 100 before printing, so 250 shows as 2.5.
                        int shown = 0;
                        text = text + load.Item3.ReadName() + StringDecoder.GetString(994826297);
                        if (Math.Abs(load.Item4) > 0.0)
                        {
                            text += shown++ <= 1 ? StringDecoder.GetString(994827080) + (load.Item4 / 100.0).ToString() : StringDecoder.GetString(994831036);
                        }
                        if (Math.Abs(load.Item5) > 0.0)
                        {
                            text += shown++ <= 1 ? StringDecoder.GetString(994827101) + (load.Item5 / 100.0).ToString() : StringDecoder.GetString(994831036);
                        }
                        if (Math.Abs(load.Item6) > 0.0)
                        {
                            text += shown++ <= 1 ? StringDecoder.GetString(994827094) + (load.Item6 / 100.0).ToString() : StringDecoder.GetString(994831036);
                        }
                        text += (state.GetIsDefaultEnabled() ? StringDecoder.GetString(994827115) : StringDecoder.GetString(994826403));
                    }
                }
                if (!gravityOnly)
                {
                    foreach ((FrameAnalysis, Bucket, Assignment, double, double, double) load in from j in builder.itemOffsetsC
                                                                                                                                 where ReferenceEquals(j.Item1, analysis) && j.Item2 == seg
                                                                                                                                 select j)
                    {
                        // itemOffsetsC entries follow the same rule with their own prefixes and
                        // closing string, with values printed unscaled.
                        int shown = 0;
                        text = text + load.Item3.ReadName() + StringDecoder.GetString(994826297);
                        if (Math.Abs(load.Item4) > 0.0)
                        {
                            text += shown++ <= 1 ? StringDecoder.GetString(994827128) + load.Item4.ToString() : StringDecoder.GetString(994831036);
                        }
                        if (Math.Abs(load.Item5) > 0.0)
                        {
                            text += shown++ <= 1 ? StringDecoder.GetString(994827021) + load.Item5.ToString() : StringDecoder.GetString(994831036);
                        }
                        if (Math.Abs(load.Item6) > 0.0)
                        {
                            text += shown++ <= 1 ? StringDecoder.GetString(994827014) + load.Item6.ToString() : StringDecoder.GetString(994831036);
                        }
                        text += (state.GetIsDefaultEnabled() ? StringDecoder.GetString(994827035) : StringDecoder.GetString(994826403));
                    }
                }
                if (!gravityOnly)
                {
                    foreach ((FrameAnalysis, Bucket, Assignment, double, double, double) load in from j in builder.itemOffsetsD
                                                                                                                                 where ReferenceEquals(j.Item1, analysis) && j.Item2 == seg
                                                                                                                                 select j)
                    {
                        // itemOffsetsD entries follow the same rule with their own prefixes and
                        // closing string, again unscaled.
                        int shown = 0;
                        text = text + load.Item3.ReadName() + StringDecoder.GetString(994826297);
                        if (Math.Abs(load.Item4) > 0.0)
                        {
                            text += shown++ <= 1 ? StringDecoder.GetString(994827054) + load.Item4.ToString() : StringDecoder.GetString(994831036);
                        }
                        if (Math.Abs(load.Item5) > 0.0)
                        {
                            text += shown++ <= 1 ? StringDecoder.GetString(994827043) + load.Item5.ToString() : StringDecoder.GetString(994831036);
                        }
                        if (Math.Abs(load.Item6) > 0.0)
                        {
                            text += shown++ <= 1 ? StringDecoder.GetString(994827060) + load.Item6.ToString() : StringDecoder.GetString(994831036);
                        }
                        text += (state.GetIsDefaultEnabled() ? StringDecoder.GetString(994827209) : StringDecoder.GetString(994826403));
                    }
                }
                if (!gravityOnly)
                {
                    // Each weight prints one value between two fixed strings. Unlike the other
                    // node loads, its closing string does not depend on GetIsDefaultEnabled.
                    foreach ((FrameAnalysis, Bucket, Assignment, double) weight in from j in builder.itemWeights
                                                                                                                   where ReferenceEquals(j.Item1, analysis) && j.Item2 == seg
                                                                                                                   select j)
                    {
                        text = text + weight.Item3.ReadName() + StringDecoder.GetString(994827230) + weight.Item4.ToString() + StringDecoder.GetString(994827239);
                    }
                }
                double x = seg.Point.X;
                double y = seg.Point.Y;
                double z = seg.Point.Z;
                // Position is the bucket's point. With height 0.5 and a bucket at Z = 3, the label
                // Z is 3.5, or exactly 0.5 when fixedHeight is set. owner is null, so Arguments[0]
                // in ClassifyItems is null.
                context.AddOperation(1, new PointLabelGenerator(null, context, true, x, y, fixedHeight ? height : z + height, text, state.GetFontSize()));
            }
        }
        if (state.GetShowLoadFrame())
        {
            // Frames carrying any frame-level load, deduplicated, then kept only when their owner
            // model is this analysis. Because of that filter, the per-frame queries below match on
            // the frame alone.
            FramePlanItem[] frames = builder.groupsByKey.Keys
                .Concat(builder.styledLabels.Select((ValueTuple<FramePlanItem, LoadCaseElement, string, string, string, double, double, ValueTuple<NamedItem>> j) => j.Item1))
                .Concat(builder.sheetWeights.Select((ValueTuple<FramePlanItem, LoadCaseElement, double, string> j) => j.Item1))
                .Concat(builder.Markers.Select((ValueTuple<FramePlanItem, LoadCaseElement, string, string, string, double, NamedItem> j) => j.Item1))
                .Distinct<FramePlanItem>().ToArray<FramePlanItem>().Where(delegate (FramePlanItem j)
                {
                    return ReferenceEquals(j.GetOwnerModel(), analysis);
                }).ToArray<FramePlanItem>();
            for (int k = 0; k < frames.Length; k++)
            {
                FramePlanItem lines = frames[k];
                text = string.Empty;
                if (gravityOnly)
                {
                    foreach (ValueTuple<FramePlanItem, LoadCaseElement, string, string, string, double, NamedItem> marker in from j in builder.Markers
                                                                                                                            where ReferenceEquals(j.Item1, lines)
                                                                                                                            select j)
                    {
                        // Markers whose Item4 matches none of the three compared strings are left
                        // out of the gravity-only text. Only a match on the third string negates
                        // the value.
                        double sign = 1.0;
                        if (marker.Item4 == StringDecoder.GetString(994827259) || marker.Item4 == StringDecoder.GetString(994827148) || marker.Item4 == StringDecoder.GetString(994821719))
                        {
                            if (marker.Item4 == StringDecoder.GetString(994821719))
                            {
                                sign = -1.0;
                            }
                            // Values are scaled by 100. Item6 = 0.05 with the negating match
                            // prints -5.
                            text = text + marker.Item2.ReadName() + StringDecoder.GetString(994826388) + (sign * marker.Item6 * 100.0).ToString()
                                + (state.GetIsDefaultEnabled() ? StringDecoder.GetString(994827165) : StringDecoder.GetString(994830606));
                        }
                    }
                    // GetEntries supplies this frame's entries. Both values, Item6 and Rest.Item1,
                    // get the same sign and the ×100 scale, and they are printed alongside
                    // Rest.Item2, Rest.Item3 and the strings Item5 and Item7.
                    foreach (ValueTuple<FramePlanItem, LoadCaseElement, string, string, string, double, string, ValueTuple<double, double, double, NamedItem>> entry in builder.GetEntries(lines))
                    {
                        double sign = 1.0;
                        if (entry.Item4 == StringDecoder.GetString(994827259) || entry.Item4 == StringDecoder.GetString(994827148) || entry.Item4 == StringDecoder.GetString(994821719))
                        {
                            if (entry.Item4 == StringDecoder.GetString(994821719))
                            {
                                sign = -1.0;
                            }
                            text = text + entry.Item2.ReadName()
                                + StringDecoder.GetString(994827155) + entry.Rest.Item2.ToString()
                                + StringDecoder.GetString(994827170) + entry.Item5
                                + StringDecoder.GetString(994829768) + (sign * entry.Item6 * 100.0).ToString()
                                + StringDecoder.GetString(994827187) + entry.Rest.Item3.ToString()
                                + StringDecoder.GetString(994826847) + entry.Item7
                                + StringDecoder.GetString(994829768) + (sign * entry.Rest.Item1 * 100.0).ToString()
                                + (state.GetIsDefaultEnabled() ? StringDecoder.GetString(994826863) : StringDecoder.GetString(994826403));
                        }
                    }
                    // Styled labels use the same string filter and sign rule. Only Item6 is scaled
                    // by 100, while Item7 prints unscaled.
                    foreach (ValueTuple<FramePlanItem, LoadCaseElement, string, string, string, double, double, ValueTuple<NamedItem>> styled in from j in builder.styledLabels
                                                                                                                                     where ReferenceEquals(j.Item1, lines)
                                                                                                                                     select j)
                    {
                        double sign = 1.0;
                        if (styled.Item4 == StringDecoder.GetString(994827259) || styled.Item4 == StringDecoder.GetString(994827148) || styled.Item4 == StringDecoder.GetString(994821719))
                        {
                            if (styled.Item4 == StringDecoder.GetString(994821719))
                            {
                                sign = -1.0;
                            }
                            text = text + styled.Item2.ReadName()
                                + StringDecoder.GetString(994826879) + styled.Item3
                                + StringDecoder.GetString(994829768) + styled.Item5
                                + StringDecoder.GetString(994826757) + styled.Item7.ToString()
                                + StringDecoder.GetString(994826779) + (sign * styled.Item6 * 100.0).ToString()
                                + (state.GetIsDefaultEnabled() ? StringDecoder.GetString(994826792) : StringDecoder.GetString(994826403));
                        }
                    }
                }
                // The full listing includes every marker, entry and styled label without the
                // string filter or the sign change. It also adds sheet weights, which the
                // gravity-only text leaves out.
                if (!gravityOnly)
                {
                    foreach (ValueTuple<FramePlanItem, LoadCaseElement, string, string, string, double, NamedItem> marker in from j in builder.Markers
                                                                                                                            where ReferenceEquals(j.Item1, lines)
                                                                                                                            select j)
                    {
                        text = text + marker.Item2.ReadName()
                            + StringDecoder.GetString(994826809) + marker.Item4
                            + StringDecoder.GetString(994826954) + (marker.Item6 * 100.0).ToString()
                            + (state.GetIsDefaultEnabled() ? StringDecoder.GetString(994826792) : StringDecoder.GetString(994826403));
                    }
                    foreach (ValueTuple<FramePlanItem, LoadCaseElement, string, string, string, double, string, ValueTuple<double, double, double, NamedItem>> entry in builder.GetEntries(lines))
                    {
                        text = text + entry.Item2.ReadName()
                            + StringDecoder.GetString(994826973) + entry.Item4
                            + StringDecoder.GetString(994826984) + entry.Rest.Item2.ToString()
                            + StringDecoder.GetString(994827170) + entry.Item5
                            + StringDecoder.GetString(994829768) + (entry.Item6 * 100.0).ToString()
                            + StringDecoder.GetString(994827187) + entry.Rest.Item3.ToString()
                            + StringDecoder.GetString(994826847) + entry.Item7
                            + StringDecoder.GetString(994829768) + (entry.Rest.Item1 * 100.0).ToString()
                            + (state.GetIsDefaultEnabled() ? StringDecoder.GetString(994826863) : StringDecoder.GetString(994826403));
                    }
                    foreach (ValueTuple<FramePlanItem, LoadCaseElement, string, string, string, double, double, ValueTuple<NamedItem>> styled in from j in builder.styledLabels
                                                                                                                                     where ReferenceEquals(j.Item1, lines)
                                                                                                                                     select j)
                    {
                        text = text + styled.Item2.ReadName()
                            + StringDecoder.GetString(994826879) + styled.Item4
                            + StringDecoder.GetString(994826954) + styled.Item3
                            + StringDecoder.GetString(994829768) + styled.Item5
                            + StringDecoder.GetString(994827003) + styled.Item7.ToString()
                            + StringDecoder.GetString(994829768) + (styled.Item6 * 100.0).ToString()
                            + (state.GetIsDefaultEnabled() ? StringDecoder.GetString(994826792) : StringDecoder.GetString(994826403));
                    }
                    // Sheet weights print Item3 unscaled.
                    foreach ((FramePlanItem, LoadCaseElement, double, string) weight in from j in builder.sheetWeights
                                                                                        where ReferenceEquals(j.Item1, lines)
                                                                                        select j)
                    {
                        text = text + weight.Item2.ReadName() + StringDecoder.GetString(994826894) + weight.Item3.ToString()
                            + (state.GetIsDefaultEnabled() ? StringDecoder.GetString(994827239) : StringDecoder.GetString(994826403));
                    }
                }
                // The label goes at the frame's midpoint. Start (0,0,3) and end (4,0,3) give
                // (2,0,3), and with height 0.5 and fixedHeight false the label Z is 3.5.
                double x = (lines.StartPoint.X + lines.EndPoint.X) / 2.0;
                double y = (lines.StartPoint.Y + lines.EndPoint.Y) / 2.0;
                double z = (lines.StartPoint.Z + lines.EndPoint.Z) / 2.0;
                context.AddOperation(1, new PointLabelGenerator(null, context, true, x, y, fixedHeight ? height : z + height, text, state.GetFontSize()));
            }
        }
        if (state.GetShowLoadShell())
        {
            // Shells carrying region labels or offsets, deduplicated and kept only when owned by
            // this analysis.
            foreach (DynamicValue win in builder.regionLabels.Select((ValueTuple<DynamicValue, LoadCaseElement, string, double, NamedItem, double> j) => j.Item1)
                .Concat(builder.regionOffsets.Select((ValueTuple<DynamicValue, LoadCaseElement, double, NamedItem> j) => j.Item1))
                .Distinct<DynamicValue>().ToArray<DynamicValue>().Where(delegate (DynamicValue j)
                {
                    return ReferenceEquals(j.GetOwnerModel(), analysis);
                }).ToArray<DynamicValue>())
            {
                text = string.Empty;
                if (gravityOnly)
                {
                    foreach (ValueTuple<DynamicValue, LoadCaseElement, string, double, NamedItem, double> forpower in from j in builder.regionLabels
                                                                                                                     where ReferenceEquals(j.Item1, win)
                                                                                                                     select j)
                    {
                        // Values below 1 after scaling by 10000 are skipped: 0.00005 gives 0.5 and
                        // is dropped, while 0.0002 gives 2 and is kept. The test uses the signed
                        // value, so a negative Item4 is always dropped here.
                        if (!(forpower.Item4 * 10000.0 < 1.0))
                        {
                            double sign = 1.0;
                            if (forpower.Item3 == StringDecoder.GetString(994827259) || forpower.Item3 == StringDecoder.GetString(994827148) || forpower.Item3 == StringDecoder.GetString(994821719))
                            {
                                if (forpower.Item3 == StringDecoder.GetString(994821719))
                                {
                                    sign = -1.0;
                                }
                                text = text + forpower.Item2.ReadName() + StringDecoder.GetString(994826388) + (sign * forpower.Item4 * 10000.0).ToString()
                                    + (state.GetIsDefaultEnabled() ? StringDecoder.GetString(994826902) : StringDecoder.GetString(994830606));
                            }
                        }
                    }
                }
                if (!gravityOnly)
                {
                    // The full listing prints every region label with its Item3 string and Item4
                    // scaled by 10000, with no threshold and no sign change.
                    foreach (ValueTuple<DynamicValue, LoadCaseElement, string, double, NamedItem, double> forpowerEdge in from j in builder.regionLabels
                                                                                                                         where ReferenceEquals(j.Item1, win)
                                                                                                                         select j)
                    {
                        text = text + forpowerEdge.Item2.ReadName()
                            + StringDecoder.GetString(994826809) + forpowerEdge.Item3
                            + StringDecoder.GetString(994826954) + (forpowerEdge.Item4 * 10000.0).ToString()
                            + (state.GetIsDefaultEnabled() ? StringDecoder.GetString(994826919) : StringDecoder.GetString(994826403));
                    }
                }
                if (!gravityOnly)
                {
                    // Region offsets print Item3 unscaled, with the same fixed strings used for
                    // sheet weights.
                    foreach (ValueTuple<DynamicValue, LoadCaseElement, double, NamedItem> area in from j in builder.regionOffsets
                                                                                                 where ReferenceEquals(j.Item1, win)
                                                                                                 select j)
                    {
                        text = text + area.Item2.ReadName() + StringDecoder.GetString(994826894) + area.Item3.ToString()
                            + (state.GetIsDefaultEnabled() ? StringDecoder.GetString(994827239) : StringDecoder.GetString(994826403));
                    }
                }
                // The label goes at the mean of the shell's points. GetPointList must yield at
                // least one point, since Average throws on an empty sequence. Corners (0,0,0),
                // (2,0,0), (2,2,0) and (0,2,0) give the centre (1,1,0).
                double centerX = win.GetPointList().Select((Point3D j) => j.X).Average();
                double centerY = win.GetPointList().Select((Point3D j) => j.Y).Average();
                double centerZ = win.GetPointList().Select((Point3D j) => j.Z).Average();
                context.AddOperation(1, new PointLabelGenerator(null, context, true, centerX, centerY, fixedHeight ? height : centerZ + height, text, state.GetFontSize()));
            }
        }
    }
}
