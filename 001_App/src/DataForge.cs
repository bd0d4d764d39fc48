/*
 * Turns a list of (height, width) sections into beam shapes laid side by side along X, then
 * rotated about the Z axis. Sections come from the descriptor list first and then from the
 * optional extra array. A small serializable child item class registers only its base parameters.
 */
using System;
using System.Collections.Generic;
using devDept.Geometry;
using Dialogs;

internal sealed partial class dje_zEF4ZC3MEQUT7F2L3SCGGTVP2ZT43JFCRYKF4BNG3KFEFS4T5NHS4X_ejd : ValueSourceBase
{
    private void BuildProfile(ICalcerHost host, List<IBeamSpec> beams, ElementListCalcer source, (double, double)[] extraSections, double startOffset, double angle, OperatorKind kind)
    {
        // Running sum of the widths already placed, so each section starts where the previous one
        // ended.
        var offsetSum = 0.0;
        List<(double, double)> sections = new List<(double, double)>();
        if (source != null)
            foreach (ElementDescriptor descriptor in source.Elements)
            {
                ValuePair pair = new ValuePair(host, descriptor);
                dynamic firstValue;
                pair.TryGetValue2(ElementDescriptor.DepthKey, out firstValue);
                // The dynamic value is converted to double at runtime, so the stored value must be
                // convertible.
                double sectionHeight = firstValue;
                dynamic secondValue;
                pair.TryGetValue2(ElementDescriptor.Depth, out secondValue);
                double sectionWidth = secondValue;
                sections.Add((sectionHeight, sectionWidth));
            }
        if (extraSections != null)
        {
            foreach ((double, double) extra in extraSections)
            {
                sections.Add((extra.Item1, extra.Item2));
            }
        }
        {
            {
                foreach (var section in sections)
                {
                    var height = section.Item1;
                    var width = section.Item2;
                    // Points at x=0 span the height centred on the X axis, and the third point
                    // sets the width along X.
                    SegmentDimension dimension = new SegmentDimension((Point2D)new Point3D(0, -height / 2.0), (Point2D)new Point3D(0, height / 2.0), (Point2D)new Point3D(width, -height / 2.0), kind, null, false);
                    // With startOffset 1 and widths 2 then 3, the shifts are 1+0+1=2 and
                    // 1+2+1.5=4.5. Rotation comes after the shift, so the whole row turns about
                    // the origin.
                    beams.Add(dimension.CreateTransformed(new Translation((double)(startOffset + offsetSum + width / 2.0), 0, 0)).Rotate2(new Rotation((double)angle, Vector3D.AxisZ)));
                    offsetSum += width;
                }
            }
        }
    }
}

[Serializable]
internal class ProfileFeature2 : ChildItem2
{
    internal ProfileFeature2(CalcerNode owner, AnnotationToolCommand command, string name, LoadCaseElement element, params ICalcerHost[] hosts) : base(owner, command, name, element, hosts)
    {
    }

    protected override void RegisterParameters(Dictionary<object, IPropertyItem> parameters)
    {
        base.RegisterParameters(parameters);
    }
}
