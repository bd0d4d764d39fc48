/*
 * Reads a profile sketch from its source object: six query results, the world position of each
 * child point, and an (x, y) sample for each span. Each point is also added to WeightedPoints
 * together with its node. Problems raise the IsValidated flag and record one diagnostic message,
 * both in the error list and against the source item. GetLabel later turns the query results and
 * samples into a single display string.
 */
using System;
using System.Linq;

using System.Collections.Generic;

internal sealed class ProfileSketch : StructuralMember
{
	private List<devDept.Geometry.Point3D> points;

	internal List<(double, double)> Samples;

	internal ProfileKind Kind;

	internal double Extent;

	internal double Thickness;

	internal BoundaryOwner Origin;

	internal SketchOrientation Orientation;

	internal Dimension Constraint;

	internal ProfileSketch(AnnotationToolCommand command, CalcerInterop.ICalcerHost host, SketchSource source, SketchSource secondarySource, FrameAnalysis analysis)
		: base(command, host, analysis, source, secondarySource, StringDecoder.GetString(994668258), null)
	{
		// If reading throws an exception, the sketch is flagged and logged, and the exception does
		// not escape the constructor.
		try
		{
			Kind = EvaluateQuery(source, new QueryKey[1] { IKindedElement.ZeroLiteral });
			Extent = EvaluateQuery(source, new QueryKey[1] { IKindedElement.RatioLiteral });
			Thickness = EvaluateQuery(source, new QueryKey[1] { IKindedElement.ScaleLiteral });
			Origin = EvaluateQuery(source, new QueryKey[1] { IKindedElement.LabelLiteral });
			Orientation = EvaluateQuery(source, new QueryKey[1] { IKindedElement.TitleLiteral });
			Constraint = EvaluateQuery(source, new QueryKey[1] { IKindedElement.IndexLiteral });
			if (source != null)
			{
				SketchSource sketchSource = source;
				points = new List<devDept.Geometry.Point3D>();
				foreach (SketchPoint node in sketchSource.GetChildObjects())
				{
					points.Add(analysis.GetNodePosition(node, GetOwnerModel().Model.UseAltAxis, 0, null));
					WeightedPoints.Add((points.Last(), node));
				}
				int count = points.Count();
				// The flag is raised when any position came back null or fewer than two points
				// were found.
				IsValidated = points.Where((devDept.Geometry.Point3D point) => point == null).Any() || count < 2;
				Samples = new List<(double, double)>();
				foreach (SketchSegment segment in sketchSource.GetSpans())
				{
					List<(double, double)> list = Samples;
					double sampleX = segment.GetValue(SketchSegment.SampleXKey);
					list.Add((sampleX, segment.GetValue(SketchSegment.SampleYKey)));
				}
			}
		}
		catch
		{
			IsValidated = true;
			GetOwnerModel().Model.Diagnostics.GetErrors().Add(StringDecoder.GetString(995004788));
			GetOwnerModel().Model.Diagnostics.AddItemMessage(source, StringDecoder.GetString(995004788));
		}
		// Runs after the try block as well, so a sketch that loaded without an exception is still
		// logged when its points are flagged or when HasDuplicatePoints, given 1.0, reports a
		// duplicate.
		if (HasInvalidPoints() || AnnotationToolCommand.HasDuplicatePoints(points, 1.0))
		{
			GetOwnerModel().Model.Diagnostics.GetErrors().Add(StringDecoder.GetString(995004788));
			GetOwnerModel().Model.Diagnostics.AddItemMessage(source, StringDecoder.GetString(995004788));
		}
	}

	internal List<devDept.Geometry.Point3D> GetPoints()
	{
		return points;
	}

	internal string DescribeKind()
	{
		// Category 0 gets one text, and every other category gets the second.
		if (Kind.Category == 0)
		{
			return StringDecoder.GetString(995012513);
		}
		return StringDecoder.GetString(995012531);
	}

	public override string GetLabel()
	{
		// Each part that is present adds a prefix, its value and a closing piece. The sample list
		// is always appended, with null Samples treated as empty, and each coordinate is divided
		// by 100 and rounded to four places, so (1234.5, 50) shows as 12.345 and 0.5.
		string text = string.Empty;
		if (Label != string.Empty)
		{
			text = text + StringDecoder.GetString(995004101) + Label + StringDecoder.GetString(995004124);
		}
		if (Origin != null)
		{
			text = text + StringDecoder.GetString(995004731) + Origin.ToString() + StringDecoder.GetString(994830606);
		}
		if (Kind != null)
		{
			text = text + StringDecoder.GetString(995004873) + Kind.ToString() + StringDecoder.GetString(994830606);
		}
		if (Orientation != null)
		{
			text = text + StringDecoder.GetString(995004890) + Orientation.ToString() + StringDecoder.GetString(994830606);
		}
		if (Constraint != null)
		{
			text = text + StringDecoder.GetString(995004900) + Constraint.ToString() + StringDecoder.GetString(994830606);
		}
		text += StringDecoder.GetString(995004919) + string.Join(StringDecoder.GetString(994829768), from sample in Samples ?? new List<(double, double)>()
			select StringDecoder.GetString(994831786) + Math.Round(sample.Item1 / 100.0, 4) + StringDecoder.GetString(995004797) + Math.Round(sample.Item2 / 100.0, 4) + StringDecoder.GetString(994832696)) + StringDecoder.GetString(994830606);
		if (text != string.Empty)
		{
			// The last two characters of the assembled text are dropped.
			text = text.Remove(text.Length - 2, 2);
		}
		return text;
	}

	/// <summary>
	/// Returns true when the flag is already raised or when there are fewer than two points.
	/// Otherwise it returns true only if some point is null.
	/// </summary>
	internal bool HasInvalidPoints()
	{
		if (!IsValidated && points.Count() >= 2)
		{
			return points.Where((devDept.Geometry.Point3D point) => point == null).Any();
		}
		return true;
	}

	/// <summary>
	/// Returns the same list as GetPoints, so a change made through either one is seen by both.
	/// </summary>
	internal override IEnumerable<devDept.Geometry.Point3D> GetSamplePoints()
	{
		return points;
	}
}
