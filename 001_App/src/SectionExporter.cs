/*
 * Gathers a fixed series of values from the host and turns them into two rows of captioned cells:
 * one describing the section and one holding its forces and deformations. Each value is looked up
 * in turn, and the first missing one ends the evaluation. Most missing values yield an empty row
 * list that still counts as success. Only a missing item count gives failure with a null result. A
 * private helper evaluates a small polynomial in three doubles.
 */
using System;
using System.Collections.Generic;
using global::BuildingDB.DB;
using Dialogs;

[Serializable]
internal sealed class SectionExporter : ExporterBase
{
	/// <summary>
	/// The context and key go straight to the base constructor, together with a false flag and a
	/// decoded string. The constructor adds no state of its own.
	/// </summary>
	internal SectionExporter
	(
		CalcerContext b,
		CalcerKey e
	)
	: base (b, e, false, StringDecoder.GetString(994725065))
	{
	}

	/// <summary>
	/// The output e is a list of rows, where each row is a sequence of (caption, values) pairs. On
	/// success, the list holds two rows built from host values.
	/// </summary>
	internal override bool TryEvaluate(
		ICalcerHost b,
		out object e
	)
	{
		string typ, nr;
		List<IEnumerable<(string, object[])>> rows;
		string label;
		double bcw;
		bool result =
			true;
		OperatorKind shape;
		double momentX,
			momentY,
			shearX,
			shearY,
			axial,
			torque,
			displacement,
			rotation,
			drift,
			curvature;
		ShellKind jy;
		// If the version is absent, the method returns an empty list and true, so the caller gets
		// no rows but no failure either.
		if (
			!b.TryGetValue2(
				CalcerBase.Version2,
				out dynamic version
			)
		)
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		// Each dynamic value is converted implicitly to the declared type. If the stored value has
		// no such conversion, the runtime binder throws instead of returning false.
		EtabsVersion etabsVersion = version;
		// The item count is the one lookup whose absence gives false with a null result. A caller
		// can therefore tell "cannot evaluate" apart from "nothing to export".
		if (
			!b.TryGetValue2(
				CalcerKeys2.ItemCountKey,
				out dynamic olu
			)
		)
		{
			e = null;
			return false;
		}
		// This converted value is the label that opens both rows.
		label = olu;
		if (
			!b.TryGetValue2(
				CalcElementBase.Shape,
				out dynamic oma
			)
		)
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		shape = oma;
		if (
			!b.TryGetValue2(
				EntityRecord.Spacing,
				out dynamic poa
			)
		)
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		bcw = poa;
		if (
			!b.TryGetValue2(
				ShapeElement.FinalStiffness,
				out dynamic rm
			)
		)
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		double baseValue = rm;
		if (
			!b.TryGetValue2(
				ShapeElement.LimitValue,
				out dynamic pdd
			)
		)
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		double limitValue = pdd;
		if (
			!b.TryGetValue2(
				ShapeElement.Height,
				out dynamic qaa
			)
		)
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		double height = qaa;
		if (
			!b.TryGetValue2(
				ShapeElement.IsLocked,
				out dynamic qbk
			)
		)
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		bool depth = qbk;
		if (
			!b.TryGetValue2(
				EntityRecord.MomentAxisX,
				out dynamic qfs
			)
		)
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		momentX = qfs;
		if (
			!b.TryGetValue2(
				EntityRecord.MomentAxisY,
				out dynamic qhi
			)
		)
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		momentY = qhi;
		if (
			!b.TryGetValue2(
				EntityRecord.ShearX,
				out dynamic qik
			)
		)
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		shearX = qik;
		if (
			!b.TryGetValue2(
				EntityRecord.ShearY,
				out dynamic qjm
			)
		)
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		shearY = qjm;
		if (
			!b.TryGetValue2(
				EntityRecord.AxialForce,
				out dynamic qkc
			)
		)
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		axial = qkc;
		if (
			!b.TryGetValue2(
				EntityRecord.Torque,
				out dynamic qks
			)
		)
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		torque = qks;
		if (
			!b.TryGetValue2(
				EntityRecord.Displacement,
				out dynamic qlm
			)
		)
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		displacement = qlm;
		if (
			!b.TryGetValue2(
				EntityRecord.Rotation,
				out dynamic qmi
			)
		)
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		rotation = qmi;
		if (
			!b.TryGetValue2(
				EntityRecord.Drift,
				out dynamic qnk
			)
		)
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		drift = qnk;
		if (
			!b.TryGetValue2(
				EntityRecord.Curvature,
				out dynamic qom
			)
		)
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		curvature = qom;
		if (
			!b.TryGetValue2(
				CalcElementBase.LinkedItemsDescriptor,
				out dynamic qpk
			)
		)
		{
			e = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		// The linked-items descriptor must convert to a ConfigRecord. Its Kind picks the text for
		// the type cell.
		ConfigRecord jcg = qpk;
		// A kind that the switch does not list leaves typ empty, so the type cell shows an empty
		// string.
		typ = string.Empty;
		jy = jcg.Kind;
		switch (jy)
		{
			// APTL and aptm both map to the same decoded text.
			case ShellKind.APTL:
				typ = StringDecoder.GetString(994636362);
				break;
			case ShellKind.aptm:
				typ = StringDecoder.GetString(994636362);
				break;
			case ShellKind.atpm:
				typ = StringDecoder.GetString(994660177);
				break;
			case ShellKind.byu:
				typ = StringDecoder.GetString(994659474);
				break;
		}

		// The return value of this lookup is ignored, so a missing note does not stop the export.
		b.TryGetValue2(
			EntityRecord.Note,
			out dynamic bdi
		);
		nr = bdi;
		// A null note becomes empty, so the shape cell shows only the shape's display name with
		// nothing appended.
		if (
			nr == null
		)
		{
			nr = string.Empty;
		}
		rows =
			new List<
				IEnumerable<(string, object[])>
			>();
		// The descriptive row holds the label, two fixed decoded texts, the shape name with the
		// note appended, the type text, and the spacing value under two different captions.
		rows.Add(
			new (string, object[])[]
			{
				(
					StringDecoder.GetString(994659552),
					new object[]
					{
						label,
					}
				),
				(
					StringDecoder.GetString(994659568),
					new object[]
					{
						StringDecoder.GetString(994742265),
					}
				),
				(
					StringDecoder.GetString(994687650),
					new object[]
					{
						shape.GetDisplayName() + nr,
					}
				),
				(
					StringDecoder.GetString(994659457),
					new object[]
					{
						typ,
					}
				),
				(
					StringDecoder.GetString(994685784),
					new object[]
					{
						StringDecoder.GetString(994742265),
					}
				),
				(
					StringDecoder.GetString(994659517),
					new object[]
					{
						bcw,
					}
				),
				(
					StringDecoder.GetString(994660169),
					new object[]
					{
						bcw,
					}
				)
			}
		);
		// The result row starts with the same label cell as the first row. It then lists moment X,
		// shear X, moment Y, shear Y, torque, axial force, displacement, rotation, drift and
		// curvature, in that order.
		rows.Add(
			new (string, object[])[]
			{
				(
					StringDecoder.GetString(994659552),
					new object[]
					{
						label,
					}
				),
				(
					StringDecoder.GetString(994637052),
					new object[]
					{
						momentX,
					}
				),
				(
					StringDecoder.GetString(994637043),
					new object[]
					{
						shearX,
					}
				),
				(
					StringDecoder.GetString(994636934),
					new object[]
					{
						momentY,
					}
				),
				(
					StringDecoder.GetString(994636949),
					new object[]
					{
						shearY,
					}
				),
				(
					StringDecoder.GetString(994636968),
					new object[]
					{
						torque,
					}
				),
				(
					StringDecoder.GetString(994636991),
					new object[]
					{
						axial,
					}
				),
				(
					StringDecoder.GetString(994636978),
					new object[]
					{
						displacement,
					}
				),
				(
					StringDecoder.GetString(994637633),
					new object[]
					{
						rotation,
					}
				),
				(
					StringDecoder.GetString(994637652),
					new object[]
					{
						drift,
					}
				),
				(
					StringDecoder.GetString(994637673),
					new object[]
					{
						curvature,
					}
				)
			}
		);
		e = rows;
		return result;
	}

	/// <summary>
	/// The result is start²·y/3 + (end − start)·start·y/2. For example, with start = 2, end = 5 and
	/// y = 3: 4·3/3 = 4, plus 3·(2·3/2) = 9, which gives 13.
	/// </summary>
	private double ComputeMoment
	(
		double start,
		double end,
		double y
	)
	{
		return start * start * y / 3d +
			(end - start) * (start * y / 2d);
	}
}
