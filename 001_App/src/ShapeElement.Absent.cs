using System;

/// <summary>
/// The result rows of the shape element: one read-only row per result key that the constructor
/// attaches an evaluator to, shown after the editable settings (the sibling elements end their
/// rows the same way, with a read-only row of the value their evaluator fills).
/// </summary>
internal sealed partial class ShapeElement
{
    private AlignmentProperty ResultItem(CalcerKey key)
    {
        return AlignmentProperty.GetOrCreate(key, key, this, true, true, ColumnMode.Full, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty MomentAxisXItem() => ResultItem(EntityRecord.MomentAxisX);

    internal AlignmentProperty ShearXItem() => ResultItem(EntityRecord.ShearX);

    internal AlignmentProperty MomentAxisYItem() => ResultItem(EntityRecord.MomentAxisY);

    internal AlignmentProperty ShearYItem() => ResultItem(EntityRecord.ShearY);

    internal AlignmentProperty TorqueItem() => ResultItem(EntityRecord.Torque);

    internal AlignmentProperty AxialForceItem() => ResultItem(EntityRecord.AxialForce);

    internal AlignmentProperty DisplacementItem() => ResultItem(EntityRecord.Displacement);

    internal AlignmentProperty RotationItem() => ResultItem(EntityRecord.Rotation);

    internal AlignmentProperty DriftItem() => ResultItem(EntityRecord.Drift);

    internal AlignmentProperty CurvatureItem() => ResultItem(EntityRecord.Curvature);

    internal AlignmentProperty PressureItem() => ResultItem(EntityRecord.Pressure);
}
