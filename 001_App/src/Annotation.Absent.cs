/// <summary>Members of the node annotation that its callers name and its file does not hold.</summary>
internal sealed partial class Annotation
{
    /// <summary>
    /// Whether <paramref name="other"/> is a node annotation at this one's point in all three coordinates (plan position and
    /// elevation of the anchors), within the model tolerance: the coincident nodes of a storey that
    /// AnnotationToolCommand.LinkRelatedItems links together.
    /// </summary>
    internal bool PointInRangeWithAll(SceneObject other)
    {
        if (!(other is Annotation annotation) || ReferenceEquals(annotation, this))
        {
            return false;
        }
        AnnotationAnchor first = GetAnchor();
        AnnotationAnchor second = annotation.GetAnchor();
        if (first == null || second == null)
        {
            return false;
        }
        return AnnotationToolCommand.AreEqual3D(first.GetX(), first.GetY(), first.GetZ(), second.GetX(), second.GetY(), second.GetZ(), AnnotationToolCommand.ModelTolerance);
    }

    /// <summary>
    /// Links a coincident node to this one: it takes this node's restraint, offset, format, label and children, the settings
    /// MergeFrom hands from one node to another, so the nodes at one point act as one.
    /// </summary>
    internal void LinkTo(Annotation other)
    {
        if (other != null && !ReferenceEquals(other, this))
        {
            MergeFrom(other);
        }
    }
}
