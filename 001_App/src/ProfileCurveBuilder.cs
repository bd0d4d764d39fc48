/*
 * Builds the closed 2D outline of a channel cross-section for either of two table-driven section
 * kinds and wraps it as a single region for the host. TryEvaluate reads the operator kind, a unit
 * flag, the section state and the depth from the host. It looks up the section's dimensions by
 * depth, solves for the angle of the sloped inner flange faces, and emits twelve lines and arcs
 * that trace the profile as one loop. The curves become a CompositeCurve, then a Region on the XY
 * plane, then a RegionCollection returned in a one-element BodySet array.
 */
using System;
using System.Collections.Generic;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

[Serializable]
internal sealed class ProfileCurveBuilder : ShapeBuilderBase {
		
		/// <summary>
		/// Key whose host value supplies the operator kind stored on the output RegionCollection.
		/// </summary>
		protected readonly ParameterKey Parameters;
		
		internal ProfileCurveBuilder(ShapeContext owner, ParameterKey key, ParameterKey parameters) : base(owner, key, false, StringDecoder.GetString(994725065)) {
			Parameters = parameters;
		}
		
		/// <summary>
		/// Returns ok, which is false if any host lookup failed. Even then a result is always
		/// assigned and the geometry is still built from whatever values came back.
		/// </summary>
		internal override bool TryEvaluate(CalcerInterop.ICalcerHost host, out object result) {
			List<ICurve> curves;
			dynamic depth;
			double leftA;
			double leftB;
			double depthValue;
			double flangeWidthA;
			double flangeWidthB;
			double webThicknessA;
			double webThicknessB;
			double rootRadiusA;
			double filletRadiusA;
			double taperAngleA;
			double rootRadiusB;
			double filletRadiusB;
			double taperAngleB;
			double toeRadiusA;
			double innerDepthA;
			double toeRadiusB;
			double innerDepthB;
			bool ok;
			double filletEndXA;
			double filletEndYA;
			double toeEndXA;
			double toeEndYA;
			double rightA;
			double toeStartYA;
			double filletEndXB;
			double filletEndYB;
			double toeEndXB;
			double toeEndYB;
			double rightB;
			double toeStartYB;
			ValuePair pair = host as ValuePair;
			if ( pair != null ) {
				pair.First();
				pair.Second();
			}
			// Starts true; each failed TryGetValue2 clears it without stopping evaluation.
			ok = true;
			curves = new List<ICurve>();
			double flangeThicknessA;
			double taperDropA;
			double toeOffsetA;
			double flangeThicknessB;
			double taperDropB;
			double toeOffsetB;
			LengthUnit unit;
			SectionState state;
			double flangeReachA;
			double filletCenterXA;
			double filletCenterYA;
			double toeCenterXA;
			double toeCenterYA;
			double flangeReachB;
			double filletCenterXB;
			double filletCenterYB;
			double toeCenterXB;
			double toeCenterYB;
			OperatorKind operatorKind;
			CompositeCurve outline;
			RegionCollection regions;
			double diagonalA;
			double slopeA;
			double wrapA;
			double complementA;
			double diagonalB;
			double slopeB;
			double wrapB;
			double complementB;
			if ( !host.TryGetValue2(Parameters, out dynamic kindValue) ) {
				ok = false;
			}
			operatorKind = kindValue;
			unit = default(LengthUnit);
			if ( host.TryGetValue2(ContextKey.Segment, out dynamic unitValue) ) {
				unit = ((ArcSegmentValue)unitValue).Unit;
			}
			// A unit other than the default means no profile is built: an empty BodySet array is
			// returned and reported as success.
			if ( unit != default(LengthUnit) ) {
				result = new CalcerInterop.BodySet[0];
				return true;
			}
			if ( !host.TryGetValue2(LineLoadCommand.pointDescriptor, out dynamic stateValue) ) {
				ok = false;
			}
			// A missing or null state falls back to the default state, so the branch test below
			// always has a Kind to read.
			state = stateValue ?? SectionState.CreateDefault();
			if ( !host.TryGetValue2(LineLoadCommand.sizeDescriptor, out depth) ) {
				ok = false;
			}
			// The depth is both the lookup key into SteelSectionTables and the full outer height;
			// the outline spans y from -depth/2 to +depth/2.
			depthValue = depth;
			if ( state.Kind == SectionKind.TaperedChannel ) {
				// The outer web face is placed CentroidOffset to the left of the origin, so the
				// origin sits at the table's centroid offset.
				leftA = -SteelSectionTables.GetValue(SectionKind.TaperedChannel, Axis.CentroidOffset, depthValue);
				flangeWidthA = SteelSectionTables.GetValue(SectionKind.TaperedChannel, Axis.FlangeWidth, depthValue);
				webThicknessA = SteelSectionTables.GetValue(SectionKind.TaperedChannel, Axis.WebThickness, depthValue);
				rootRadiusA = SteelSectionTables.GetValue(SectionKind.TaperedChannel, Axis.RootRadius, depthValue);
				toeRadiusA = SteelSectionTables.GetValue(SectionKind.TaperedChannel, Axis.ToeRadius, depthValue);
				flangeThicknessA = SteelSectionTables.GetValue(SectionKind.TaperedChannel, Axis.FlangeThickness, depthValue);
				innerDepthA = SteelSectionTables.GetValue(SectionKind.TaperedChannel, Axis.InnerDepth, depthValue);
				filletRadiusA = rootRadiusA;
				// Horizontal distance from the fillet centre to the half-flange-width point; zero
				// makes the Atan argument infinite, giving a slope of ±π/2.
				flangeReachA = flangeWidthA / 2 - webThicknessA - filletRadiusA;
				diagonalA = Math.Sqrt(Math.Pow((flangeThicknessA - rootRadiusA), 2) + Math.Pow((flangeReachA), 2));
				slopeA = Math.Atan((flangeThicknessA - rootRadiusA) / (flangeReachA));
				// Angle between the diagonal and the radius to the tangent point; if filletRadius
				// exceeds diagonal, Math.Acos returns NaN and every derived point becomes NaN.
				wrapA = Math.Acos(filletRadiusA / (diagonalA));
				// Example: flangeThickness−rootRadius = 3 and flangeReach = 4 give diagonal 5 and
				// slope ≈ 0.6435; filletRadius 2.5 gives wrap = acos(0.5) ≈ 1.0472, so taperAngle
				// ≈ 3.1416 − 0.6435 − 1.0472 ≈ 1.4509 rad.
				taperAngleA = Math.PI - slopeA - wrapA;
				// Tangent point where the root fillet meets the sloped inner flange line, offset
				// from the fillet centre by the radius at taperAngle.
				filletEndXA = leftA + webThicknessA + filletRadiusA - filletRadiusA * Math.Cos(taperAngleA);
				filletEndYA = innerDepthA / 2 + filletRadiusA * Math.Sin(taperAngleA);
				complementA = Math.PI / 2 - taperAngleA;
				// Continuing the example, complement ≈ 0.1199 and tan ≈ 0.1205, so the drop is
				// about 0.12 × flangeWidth/2.
				taperDropA = flangeWidthA / 2 * Math.Tan(complementA);
				// Tangent length of the toe arc for its turning angle, used to shift the toe's
				// upper end along the flange tip.
				toeOffsetA = toeRadiusA * Math.Tan(taperAngleA / 2);
				toeEndXA = leftA + flangeWidthA - toeRadiusA + toeRadiusA * Math.Cos(taperAngleA);
				toeEndYA = depth / 2d - rootRadiusA + taperDropA + toeOffsetA - toeRadiusA * Math.Sin(taperAngleA);
				// Equal to leftA + flangeWidthA, so the first and fifth lines are vertical
				// segments along the flange tips.
				rightA = leftA + flangeWidthA;
				toeStartYA = depth / 2d - rootRadiusA + taperDropA + toeOffsetA;
				filletCenterXA = leftA + webThicknessA + filletRadiusA;
				filletCenterYA = depth / 2d - flangeThicknessA;
				toeCenterXA = leftA + flangeWidthA - toeRadiusA;
				toeCenterYA = depth / 2d - rootRadiusA + taperDropA + toeOffsetA;
				
				// The loop runs from the upper toe start: up the flange tip, across the top, down
				// the outer web, across the bottom, and up the lower tip. It then goes back
				// through the lower toe arc, sloped face, root fillet and inner web, and returns
				// through the upper fillet, sloped face and toe arc. Each curve ends where the
				// next begins.
				curves.Add(new Line(Plane.XY, new Point2D(rightA, toeStartYA), new Point2D(leftA + flangeWidthA, depth / 2d)));
				curves.Add(new Line(Plane.XY, new Point2D(leftA + flangeWidthA, depth / 2d), new Point2D(leftA, depth / 2d)));
				curves.Add(new Line(Plane.XY, new Point2D(leftA, depth / 2d), new Point2D(leftA, -depth / 2d)));
				curves.Add(new Line(Plane.XY, new Point2D(leftA, -depth / 2d), new Point2D(leftA + flangeWidthA, -depth / 2d)));
				curves.Add(new Line(Plane.XY, new Point2D(leftA + flangeWidthA, -depth / 2d), new Point2D(rightA, -toeStartYA)));
				// Lower-half points are the upper-half points with y negated, so the profile is
				// symmetric about the x axis.
				curves.Add(new Arc(Plane.XY, new Point2D(toeCenterXA, -toeCenterYA), new Point2D(rightA, -toeStartYA), new Point2D(toeEndXA, -toeEndYA)));
				curves.Add(new Line(Plane.XY, new Point2D(toeEndXA, -toeEndYA), new Point2D(filletEndXA, -filletEndYA)));
				curves.Add(new Arc(Plane.XY, new Point2D(filletCenterXA, -filletCenterYA), new Point2D(leftA + webThicknessA, -innerDepthA / 2), new Point2D(filletEndXA, -filletEndYA)));
				// Inner web face, running between the ends of the two root fillets at
				// ±innerDepth/2.
				curves.Add(new Line(Plane.XY, new Point2D(leftA + webThicknessA, -innerDepthA / 2), new Point2D(leftA + webThicknessA, innerDepthA / 2)));
				curves.Add(new Arc(Plane.XY, new Point2D(filletCenterXA, filletCenterYA), new Point2D(filletEndXA, filletEndYA), new Point2D(leftA + webThicknessA, innerDepthA / 2)));
				curves.Add(new Line(Plane.XY, new Point2D(filletEndXA, filletEndYA), new Point2D(toeEndXA, toeEndYA)));
				curves.Add(new Arc(Plane.XY, new Point2D(toeCenterXA, toeCenterYA), new Point2D(toeEndXA, toeEndYA), new Point2D(rightA, toeStartYA)));
			}
			else if (state.Kind == SectionKind.SlopedChannel) {
				// Same construction as the first branch, with dimensions read from the
				// SlopedChannel table.
				leftB = -SteelSectionTables.GetValue(SectionKind.SlopedChannel, Axis.CentroidOffset, depthValue);
				flangeWidthB = SteelSectionTables.GetValue(SectionKind.SlopedChannel, Axis.FlangeWidth, depthValue);
				webThicknessB = SteelSectionTables.GetValue(SectionKind.SlopedChannel, Axis.WebThickness, depthValue);
				rootRadiusB = SteelSectionTables.GetValue(SectionKind.SlopedChannel, Axis.RootRadius, depthValue);
				toeRadiusB = SteelSectionTables.GetValue(SectionKind.SlopedChannel, Axis.ToeRadius, depthValue);
				flangeThicknessB = SteelSectionTables.GetValue(SectionKind.SlopedChannel, Axis.FlangeThickness, depthValue);
				innerDepthB = SteelSectionTables.GetValue(SectionKind.SlopedChannel, Axis.InnerDepth, depthValue);
				filletRadiusB = rootRadiusB;
				flangeReachB = flangeWidthB / 2 - webThicknessB - filletRadiusB;
				diagonalB = Math.Sqrt(Math.Pow((flangeThicknessB - rootRadiusB), 2) + Math.Pow((flangeReachB), 2));
				slopeB = Math.Atan((flangeThicknessB - rootRadiusB) / (flangeReachB));
				wrapB = Math.Acos(filletRadiusB / (diagonalB));
				taperAngleB = Math.PI - slopeB - wrapB;
				filletEndXB = leftB + webThicknessB + filletRadiusB - filletRadiusB * Math.Cos(taperAngleB);
				filletEndYB = innerDepthB / 2 + filletRadiusB * Math.Sin(taperAngleB);
				complementB = Math.PI / 2 - taperAngleB;
				taperDropB = flangeWidthB / 2 * Math.Tan(complementB);
				toeOffsetB = toeRadiusB * Math.Tan(taperAngleB / 2);
				toeEndXB = leftB + flangeWidthB - toeRadiusB + toeRadiusB * Math.Cos(taperAngleB);
				toeEndYB = depth / 2d - rootRadiusB + taperDropB + toeOffsetB - toeRadiusB * Math.Sin(taperAngleB);
				rightB = leftB + flangeWidthB;
				toeStartYB = depth / 2d - rootRadiusB + taperDropB + toeOffsetB;
				filletCenterXB = leftB + webThicknessB + filletRadiusB;
				filletCenterYB = depth / 2d - flangeThicknessB;
				toeCenterXB = leftB + flangeWidthB - toeRadiusB;
				toeCenterYB = depth / 2d - rootRadiusB + taperDropB + toeOffsetB;
				
				curves.Add(new Line(Plane.XY, new Point2D(rightB, toeStartYB), new Point2D(leftB + flangeWidthB, depth / 2d)));
				curves.Add(new Line(Plane.XY, new Point2D(leftB + flangeWidthB, depth / 2d), new Point2D(leftB, depth / 2d)));
				curves.Add(new Line(Plane.XY, new Point2D(leftB, depth / 2d), new Point2D(leftB, -depth / 2d)));
				curves.Add(new Line(Plane.XY, new Point2D(leftB, -depth / 2d), new Point2D(leftB + flangeWidthB, -depth / 2d)));
				curves.Add(new Line(Plane.XY, new Point2D(leftB + flangeWidthB, -depth / 2d), new Point2D(rightB, -toeStartYB)));
				curves.Add(new Arc(Plane.XY, new Point2D(toeCenterXB, -toeCenterYB), new Point2D(rightB, -toeStartYB), new Point2D(toeEndXB, -toeEndYB)));
				curves.Add(new Line(Plane.XY, new Point2D(toeEndXB, -toeEndYB), new Point2D(filletEndXB, -filletEndYB)));
				curves.Add(new Arc(Plane.XY, new Point2D(filletCenterXB, -filletCenterYB), new Point2D(leftB + webThicknessB, -innerDepthB / 2), new Point2D(filletEndXB, -filletEndYB)));
				curves.Add(new Line(Plane.XY, new Point2D(leftB + webThicknessB, -innerDepthB / 2), new Point2D(leftB + webThicknessB, innerDepthB / 2)));
				curves.Add(new Arc(Plane.XY, new Point2D(filletCenterXB, filletCenterYB), new Point2D(filletEndXB, filletEndYB), new Point2D(leftB + webThicknessB, innerDepthB / 2)));
				curves.Add(new Line(Plane.XY, new Point2D(filletEndXB, filletEndYB), new Point2D(toeEndXB, toeEndYB)));
				curves.Add(new Arc(Plane.XY, new Point2D(toeCenterXB, toeCenterYB), new Point2D(toeEndXB, toeEndYB), new Point2D(rightB, toeStartYB)));
			}
			// If the state's Kind matches neither branch, no curves were added and the composite
			// is built from an empty list.
			outline = new CompositeCurve(curves);
			regions = new RegionCollection(operatorKind, new Region[] { new Region(outline, Plane.XY) });
			// The single region is returned as the only element of the BodySet array.
			result = new CalcerInterop.BodySet[] { regions };
			return ok;
		}
	}
