/*
 * Builds one chart series for a rebar read from the host's element metadata, using the yield
 * stress and elastic modulus values that MBuilding returns for it.
 */
using System;
using static PrilaFens.WinMain;
using devDept.Geometry;
using Dialogs;

[Serializable]
internal sealed class RebarSeriesFactory : SeriesFactory {
    internal RebarSeriesFactory(SeriesContext context, PropertyKey key) : base(context, key, false, StringDecoder.GetString(994725065)) {
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result) {
        bool found = true;
        object value;
        // The return value reports only whether this metadata lookup succeeded; the series below
        // is built either way.
        if (!host.TryGetValue2(SettingKey.ElementMetadata, out value)) {
            found = false;
        }
        // The dynamic cast converts the value to Rebar at runtime rather than at compile time.
        Rebar rebar = (dynamic)value;
        double sizeValue = MBuilding.GetPropertyValue(rebar, new PropertyKey[] { Rebar.Operator, Dimension.YieldStress });
        double convertedSize = MBuilding.GetPropertyValue(rebar, new PropertyKey[] { Rebar.Operator, ConvertedValue.ElasticModulus });
        ChartSeries series = new ChartSeries(new SeriesSource(EntityKind.Default), rebar, null, 5d, sizeValue, convertedSize,
            new EdgeSpan(RangeKind.Angle, 10d, 90d), new EdgeSpan(RangeKind.Angle, 10d, 90d),
            new object[] { new Point2D(0d, 0d) });
        result = new BDSRRIS[] { series };
        return found;
    }
}
