/*
 * Gives a NodeMerger its start and end endpoints and its copy operations. PrimaryOperand serves as
 * the start and SecondaryOperand as the end, and both are moved through SetPosition. Each
 * Calculate variant looks up an entry from MBuilding.ujj(), reads the node states stored for both
 * operands, transforms their X/Y, and passes them with each endpoint's category and level to
 * CopyBeam on the target element. When CopyBeam returns an object other than this one, that object
 * is merged into this one before it is returned.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using devDept.Geometry;
using CalcerContracts;
using Dialogs;
using static PrilaFens.WinMain;

internal sealed partial class NodeMerger : SceneObject, ISDD
{
    void ISDD.MoveStart(StoryInfo b, double e, double i)
    {
        // The explicit ISDD implementation forwards to a private method, so class code can move
        // endpoints without casting to ISDD.
        MoveStartEndpoint(b, e, i);
    }
    private void MoveStartEndpoint(StoryInfo b, double e, double i)
    {
        GetStartEndpoint().SetPosition(b, e, i);
    }
    void ISDD.MoveEnd(StoryInfo b, double e, double i)
    {
        MoveEndEndpoint(b, e, i);
    }
    private void MoveEndEndpoint(StoryInfo b, double e, double i)
    {
        GetEndEndpoint().SetPosition(b, e, i);
    }

    internal PlacementCalcer GetStartEndpoint()
    {
        return PrimaryOperand;
    }

    internal PlacementCalcer GetEndEndpoint()
    {
        return SecondaryOperand;
    }

    internal override IEnumerable<object> GetEndpoints()
    {
        // Start comes before end here, matching GetStartEndpoint and GetEndEndpoint.
        return new PlacementCalcer[] { PrimaryOperand, SecondaryOperand };
    }

    public override string ToString()
    {
        if (this.compactMode == true)
        {
            return this.ReadName();
        }
        else
        {
            // Subtracting int.MinValue shifts the serial number, so a SerialNumber of int.MinValue
            // prints as 0.
            return StringDecoder.GetString(994648495) + (SerialNumber - int.MinValue).ToString() + StringDecoder.GetString(994836406);
        }
    }

    internal override IEnumerable<PropertyBag> GetFeatures(ICalcerHost b)
    {
        var d = new ValuePair(b, this);
        dynamic c;

        // When SourceProperty has no value, an empty array is returned rather than null.
        if (!d.TryGetValue2(SourceProperty, out c))
        {
            return new PropertyBag[0];
        }
        else return ((NamedItem3)c).ComputeElements(b);
    }

internal override SceneObject Calculate(double b, double e, BuildingElement i)
{
    // Takes the first entry whose Spec child cache contains this object's source info; its node
    // states hold the stored coordinates of both operands.
    var d = MBuilding.ujj().Where(x => x.Spec.GetChildrenCache().Contains<object>(GetSourceInfo())).FirstOrDefault();
    // Both endpoints are shifted by (b, e). For example, a start at (2, 3) with b=1 and e=-1 is
    // copied to (3, 2).
    NodeMerger j = i.CopyBeam(d.GetNodeStates()[PrimaryOperand].X + b, d.GetNodeStates()[PrimaryOperand].Y + e, d.GetNodeStates()[SecondaryOperand].X + b, d.GetNodeStates()[SecondaryOperand].Y + e, d.GetNodeStates()[PrimaryOperand].Category, d.GetNodeStates()[SecondaryOperand].Category, d.GetNodeStates()[PrimaryOperand].Level, d.GetNodeStates()[SecondaryOperand].Level, GetValue(SourceProperty), false, chainedParts);
    // The cast to object forces a reference comparison, so MergeFrom runs only when CopyBeam
    // returned a different object.
    if (j != null && (object)this != j)
    {
        this.MergeFrom(j);
    }
    return j;
}

internal override SceneObject CalculateAt(Point2D b, double e, BuildingElement i)
{
    var d = MBuilding.ujj().Where(IsListedByOwner).FirstOrDefault();
    // Both endpoints go through OffsetPoint with the same b and e.
    var c = AnnotationToolCommand.OffsetPoint(d.GetNodeStates()[PrimaryOperand].X, d.GetNodeStates()[PrimaryOperand].Y, b, e);
    var P = AnnotationToolCommand.OffsetPoint(d.GetNodeStates()[SecondaryOperand].X, d.GetNodeStates()[SecondaryOperand].Y, b, e);
    NodeMerger j = i.CopyBeam(c.X, c.Y, P.X, P.Y, d.GetNodeStates()[PrimaryOperand].Category, d.GetNodeStates()[SecondaryOperand].Category, d.GetNodeStates()[PrimaryOperand].Level, d.GetNodeStates()[SecondaryOperand].Level, GetValue(SourceProperty), false, chainedParts);
    if (j != null && (object)this != j)
    {
        this.MergeFrom(j);
    }
    return j;
}

internal override SceneObject CalculateOnSegment(Segment2D b, BuildingElement e)
{
    var d = MBuilding.ujj().Where(IsListedByOwnerAlt).FirstOrDefault();
    var c = new Point2D(d.GetNodeStates()[PrimaryOperand].X, d.GetNodeStates()[PrimaryOperand].Y);
    var P = new Point2D(d.GetNodeStates()[SecondaryOperand].X, d.GetNodeStates()[SecondaryOperand].Y);
    // Each endpoint is projected separately onto the same segment b.
    c = AnnotationToolCommand.ProjectOntoSegment(c.X, c.Y, b);
    P = AnnotationToolCommand.ProjectOntoSegment(P.X, P.Y, b);
    NodeMerger j = e.CopyBeam(c.X, c.Y, P.X, P.Y, d.GetNodeStates()[PrimaryOperand].Category, d.GetNodeStates()[SecondaryOperand].Category, d.GetNodeStates()[PrimaryOperand].Level, d.GetNodeStates()[SecondaryOperand].Level, GetValue(SourceProperty), false, chainedParts);
    if (j != null && (object)this != j)
    {
        this.MergeFrom(j);
    }
    return j;
}
}
