using System;

/// <summary>
/// The group of the code's table that a structural system belongs to. The period rules test
/// group 3 and, inside it, systems 16 to 18; system 12 takes its own rule outside group 3
/// (SeismicCoefficient, RatingEvaluator), so 16-18 are held in group 3 and every other system
/// in a group of its own number.
/// </summary>
[Serializable]
internal sealed class BucketGroup
{
    private readonly int id;

    internal BucketGroup(int id)
    {
        this.id = id;
    }

    internal int GetCode() => id;

    internal int GetGroupId() => id;

    // The period rule of the 2016 code tests the same group 3 under this name (SeismicCoefficient: GetKind().GetCode(), RatingEvaluator: GetGroupId()).
    internal int GetMaterialCode() => id;

    public override string ToString() => id.ToString();
}

internal sealed partial class BucketItem
{
    private const int FrameGroup = 3;

    /// <summary>The group of the code's table that the system belongs to.</summary>
    internal BucketGroup GetKind()
    {
        return new BucketGroup(code >= 16 && code <= 18 ? FrameGroup : code);
    }

    internal BucketGroup GetGroup() => GetKind();
}

internal sealed partial class BucketItem
{
    // The 2016 period rule's name for the system's group: the same lines as SeismicCoefficient's GetKind() and RatingEvaluator's GetGroup().
    internal BucketGroup GetSystem() => GetKind();
}
