/*
 * Builds an editable polyline sketch from weighted points. Each point becomes a SketchPoint joint,
 * and each consecutive pair of joints becomes two SketchSegment spans, one on the Base side and
 * one on the Right side. Calculate, CalculateAt and CalculateOnSegment share one pattern. Each
 * moves the joint coordinates, asks the BuildingElement to build a fresh sketch from them, and
 * merges that result into this one. It then copies each new segment's state onto the matching
 * existing segment by list position. ApplyContext reports sketches with too few or duplicate
 * points, and MatchesOther compares joints in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

using devDept.Eyeshot;
using devDept.Graphics;
using devDept.Geometry;
using devDept.Eyeshot.Translators;

[Serializable()]
internal sealed class SketchSource : IKindedElement
{
    internal SketchSource
(BuildingElement member, SketchOwner ownerEntity,
        double width, double depth, Dimension materialType,
        ElementKind localAxes, StripKind offsetType,
        params WeightedEntry[] pts)
        : base(member, ownerEntity, materialType, localAxes, offsetType, false)
    {
        // With fewer than two points no span could be formed, so construction fails outright
        // instead of producing an empty sketch.
        if (pts.Length < 2)
        {
            throw new Exception("Schematic centerlines require 2 or more points.");
        }
        

        // make schematic points
        Joints = new List<SketchPoint>();
        // Spans must exist before the segment loop below, because each SketchSegment is given this
        // collection and is not stored anywhere else here.
        Spans = new SegmentCollection<SketchSegment>(this, true, IsSchematicGenerated());
        for (int i = 0; i < pts.Length; i++)
        {
            var pt =  new SketchPoint
(this,
                GetToolCommand(), null, pts[i].GetAmount(), pts[i].GetWeight(), pts[i].GetCategory(), pts[i].GetIndex(), false, true, false, null, false, false, 0d);
            Joints.Add(pt);
        }

        // make schematic lines
        int frameLineNumber = 0;
        for (int i = 0; i < pts.Length - 1; i++)
        {
            new SketchSegment
(Spans, GetToolCommand(), this,
                frameLineNumber, i + 1,
                iExtrusionPoint.Base, width, depth, Array.Empty<Dialogs.ICalcerHost>());
            new SketchSegment
(Spans, GetToolCommand(), this,
                frameLineNumber, i + 1,
                iExtrusionPoint.Right, width, depth, Array.Empty<Dialogs.ICalcerHost>());
            frameLineNumber++;
        }

        // Bindings are applied last, once every joint and segment is in place.
        GetToolCommand().ApplyBindings(PrilaFens.WinMain.MBuilding, new SceneObject[] { this });
    }

    internal List<SketchPoint> Joints;
    internal SegmentCollection<SketchSegment> Spans;

    /// <summary>
    /// Only the joints are reported as children; the segments are reached through GetSpans or
    /// Spans.
    /// </summary>
    internal override IEnumerable<object> GetChildObjects()
    {
        return Joints;
    }
    internal IEnumerable<SketchSegment> GetSpans()
    {
        return Spans;
    }

    /// <summary>
    /// Each joint is shifted by (x, y). A joint at (2, 3) with x = 1 and y = -1 becomes (3, 2) and
    /// keeps its cached head and level. Width and depth are fixed at 50 when rebuilding.
    /// </summary>
    internal override SceneObject Calculate(double x, double y, BuildingElement method)
    {
        var pts = Joints.Select((SketchPoint mp) => new WeightedEntry
(mp.GetX() + x,
        mp.GetY() + y,
        mp.GetCachedHead(), mp.GetCachedLevel())).ToArray();
        SketchSource m = method.BuildSketch(50d, 50d,
            GetLiteral(IndexLiteral),
            ((BoundaryOwner)GetLiteral(LabelLiteral)).Kind,
            ((SketchOrientation)GetLiteral(TitleLiteral)).Strip, pts);
        // A null from BuildSketch means no sketch could be built; nothing is merged and null is
        // returned.
        if (m == null)
        {
            return null;
        }
        if (m != null && !ReferenceEquals(this, m))
        {
            MergeFrom(m);
        }
        
        var s = new List<SketchSegment>(Spans);
        var t = new List<SketchSegment>(m.Spans);
        // The loop runs over this sketch's segment count and indexes the new sketch's list with
        // it, so it relies on both having the same order and at least as many new segments.
        for (int i = 0; i < Spans.GetCount(); i++)
        {
            s[i].CopyStateFrom(t[i]);
        }
        return m;
    }

    internal override SceneObject CalculateAt(Point2D p, double freq, BuildingElement method)
    {
        // Each joint is moved by OffsetPoint relative to p and freq; the rest matches Calculate.
        var pts = Joints.Select((SketchPoint mp) => (mp, AnnotationToolCommand.OffsetPoint(mp.GetX(), mp.GetY(), p, freq)))
  .Select(((SketchPoint Joint, Point2D P) z) => new WeightedEntry
(z.P.X, z.P.Y, z.Joint.GetCachedHead(), z.Joint.GetCachedLevel())).ToArray();
        SketchSource m = method.BuildSketch(50d, 50d,
            GetLiteral(IndexLiteral),
            ((BoundaryOwner)GetLiteral(LabelLiteral)).Kind,
            ((SketchOrientation)GetLiteral(TitleLiteral)).Strip, pts);
        if (m == null)
        {
            return null;
        }
        if (m != null && !ReferenceEquals(this, m))
        {
            MergeFrom(m);
        }

        var s = new List<SketchSegment>(Spans);
        var t = new List<SketchSegment>(m.Spans);
        for (int i = 0; i < Spans.GetCount(); i++)
        {
            s[i].CopyStateFrom(t[i]);
        }
        return m;
    }

    internal override SceneObject CalculateOnSegment(Segment2D seg, BuildingElement method)
    {
        // Each joint is replaced by its projection onto seg, then rebuilt and merged as in
        // Calculate.
        var pts = Joints.Select((SketchPoint pt) => (pt, AnnotationToolCommand.ProjectOntoSegment(pt.GetX(), pt.GetY(), seg)))
  .Select(((SketchPoint Joint, Point2D P) z)
   => new WeightedEntry
(z.P.X, z.P.Y, z.Joint.GetCachedHead(), z.Joint.GetCachedLevel())).ToArray();
        SketchSource m = method.BuildSketch(50d, 50d,
            GetLiteral(IndexLiteral),
            ((BoundaryOwner)GetLiteral(LabelLiteral)).Kind,
            ((SketchOrientation)GetLiteral(TitleLiteral)).Strip, pts);
        if (m == null)
        {
            return null;
        }
        if (m != null && !ReferenceEquals(this, m))
        {
            MergeFrom(m);
        }
        var s = new List<SketchSegment>(Spans);
        var t = new List<SketchSegment>(m.Spans);
        for (int i = 0; i < Spans.GetCount(); i++)
        {
            s[i].CopyStateFrom(t[i]);
        }
        return m;
    }

    internal override void MergeFrom(SceneObject obj)
    {
        // A null source leaves this sketch unchanged.
        if (obj == null)
        {
            return;
        }
        
        base.MergeFrom(obj);
    }

    protected override void CollectState(Dictionary<object, Dialogs.IPropertyItem> dic)
    {
        base.CollectState(dic);
        // Adds the segment list to the collected state as its own property entry.
        AddPropertyItem(GetDescriptor());
    }

    /// <summary>
    /// Wraps Spans in a sorted observable list keyed by the "Lines" descriptor; GetOrCreate
    /// suggests repeated calls share one list.
    /// </summary>
    public SortedObservableList<SketchSegment> GetDescriptor
()
    {
        return SortedObservableList<SketchSegment>.GetOrCreate(
            new CalcerDescriptor(new ResourceKey((byte)1, "Lines"), "", "",
            "Elbow.Lines", default((bool, byte, byte, byte, byte)?)),
            Spans, true, CaseTextSource, false, false, ViewMode.Hidden, null, null, null, null, false);
    }

    /// <summary>
    /// Two sketches match only when they have the same number of joints and every joint has the
    /// same geometry as the joint at the same position. The same points in another order do not
    /// match.
    /// </summary>
    internal override bool MatchesOther(SceneObject obj) // comparison
    {
        if (obj is SketchSource copy)
        {
            if (Joints.Count != copy.Joints.Count) { return false; }
            bool eq = true;
            int count = Joints.Count;
            for (int i = 0; i < count; i++)
            {
                if (!Joints[i].IsSameGeometry(copy.Joints[i])) 
                { eq = false; break; }
            }
            if (eq)
            {
                return true;
            }
        }
        return false;
    }

    internal override void ApplyContext(BuildOptions info) // errors
    {
        // Stops at the first problem found, so at most one error is added per call.
        if (Joints.Count < 2)
        {
            info.GetErrors().Add("This elbow has too few points.");
            info.SetHasErrors(true);
            return;
        }
        foreach (var joint in Joints)
        {
            // Each joint is compared with every other joint, and Equals skips the joint itself.
            // Two distinct joints at the same geometry add a single duplicate error, however many
            // duplicates exist.
            if (Joints.Where((SketchPoint mp) => !mp.Equals(joint) && mp.IsSameGeometry
(joint)).Any())
            {
                info.GetErrors().Add("This elbow has a duplicate point.");
                info.SetHasErrors(true);
                return;
            }
        }
    }

    /// <summary>Removes the sketch from its storey's elements (as FoundMat.Delete).</summary>
    internal void Delete()
    {
        (GetOwnerNode() as ItemCollection<SceneObject>)?.RemoveValue(this);
    }

    /// <summary>
    /// Whether the sketch's joints and spans are generated from its points (the schematic the
    /// constructor makes) rather than drawn one by one; a sketch source always makes them so.
    /// </summary>
    internal bool IsSchematicGenerated()
    {
        return true;
    }
}
