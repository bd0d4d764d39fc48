using System;
using System.Collections.Generic;
using Dialogs;

/// <summary>
/// DesignCheckElement's value under EntityRecord.Pressure, made as ShapeElement makes ProductEvaluator on
/// the same key (node, key, element) with the row exporter on Strain beside it; written in
/// ProductEvaluator's form: spacing times curvature times the shape's primary property, with the
/// element's own check keys (the four RowExporter also requires) in place of ShapeElement's.
/// </summary>
[Serializable]
internal sealed class dje_zK9KWLGLHKL2H5KSRR8SPPDMAU9EAUK2P4S7DGDT9VKW8MZ4ZY3XUHMC799B8B27QY6YX8VLU5LBB332_ejd : ValueSourceBase
{
    private DesignCheckElement element;

    internal dje_zK9KWLGLHKL2H5KSRR8SPPDMAU9EAUK2P4S7DGDT9VKW8MZ4ZY3XUHMC799B8B27QY6YX8VLU5LBB332_ejd(CalcerNode owner, CalcerKey key, DesignCheckElement element)
        : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        this.element = element;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        ICalcerHost source;
        ValuePair pair = host as ValuePair;
        if (pair != null)
        {
            source = pair.First();
        }
        else
        {
            source = new EmptyDataSource(Array.Empty<ICalcerHost>());
        }
        if (!host.TryGetValue2(CalcElementBase.Shape, out object shapeValue))
        {
            result = 0.0;
            return true;
        }
        ConvertedValue shape = (dynamic)shapeValue;
        if (!new ValuePair(source, shape).TryGetValue2(OperatorKind.PrimaryProperty, out object lookupValue))
        {
            result = 0.0;
            return true;
        }
        double factor = (dynamic)lookupValue;
        if (!host.TryGetValue2(EntityRecord.Spacing, out object spacingValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double spacing = (dynamic)spacingValue;
        if (!host.TryGetValue2(EntityRecord.Curvature, out object curvatureValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double curvature = (dynamic)curvatureValue;
        // As in ProductEvaluator, the element's check values are read only so that a missing one ends
        // the evaluation early.
        if (!host.TryGetValue2(DesignCheckElement.SpanRatioLimit, out _) || !host.TryGetValue2(DesignCheckElement.ColumnHeightLimit, out _)
            || !host.TryGetValue2(DesignCheckElement.BeamDepthLimit, out _) || !host.TryGetValue2(DesignCheckElement.IsCompositeFlag, out _))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        result = spacing * curvature * factor;
        return true;
    }
}
