using System;

/// <summary>
/// A ray of a radial grid (ArcModel): its angle in degrees and the angle its label is written at,
/// kept as calcer values like the ring's scale and label height (ZCoordinateKey).
/// </summary>
[Serializable]
internal sealed class AngleKey : GridRow {
	internal static readonly CalcerKey AngleLiteral = CalcerKey.Framework(typeof(AngleKey), "Angle", typeof(double));

	internal static readonly CalcerKey AngleLabelLiteral = CalcerKey.Framework(typeof(AngleKey), "AngleLabel", typeof(double));

	internal AngleKey(CalcerNode context, AnnotationToolCommand command, ArcModel arc, string name, double angle, double labelAngle, bool option, AggregateMode mode) : base(context,
		command, arc, name, option, mode, Array.Empty<Dialogs.ICalcerHost>()) {
		this.SetCalcerLiteral(AngleKey.AngleLiteral, false, angle);
		this.SetCalcerLiteral(AngleKey.AngleLabelLiteral, false, labelAngle);
	}

	internal double GetAngle() {
		return this.GetValue(AngleKey.AngleLiteral);
	}

	internal double GetAngleLabel() {
		return this.GetValue(AngleKey.AngleLabelLiteral);
	}
}
