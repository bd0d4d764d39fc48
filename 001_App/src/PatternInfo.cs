/*
 * Holds a display mode and six rounded section properties on top of an Anchor, and writes them
 * into a report. The seven-argument constructor rounds the values it receives. The element-based
 * constructor copies the already-rounded values from an existing instance, so a copy can be bound
 * to a new element and value. BuildItems writes text, an embedded image and labelled value blocks
 * straight into the ReportBuilder in a fixed order, then returns an empty list. Equality and
 * hashing combine the base Anchor state with the stored fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Aspose.Words;
using Aspose.Words.Drawing;

using Color = System.Drawing.Color;
using PrilaFens;

internal sealed class PatternInfo : Anchor, IEquatable<PatternInfo>
{
	private readonly DisplayMode mode;

	/// <summary>
	/// The value constructor stores each of these rounded to six decimals. When copied from a null
	/// source they stay zero, and BuildItems omits the area and inertia blocks when those are at or
	/// below zero.
	/// </summary>
	private readonly double area;
	private readonly double inertia;
	private readonly double shearArea;
	private readonly double eccentricityY;
	private readonly double eccentricityZ;
	private readonly double unitWeight;

	/// <summary>
	/// Passes a fixed key string and null to the base. The property fields keep their default of
	/// zero.
	/// </summary>
	public PatternInfo(LoadCaseElement element, double value) : base("Note_Architecture_Column", element, value, null)
	{
		
	}

	/// <summary>
	/// Chains through the three-argument constructor with a null source, so the base gets a null
	/// element and a zero value before the fields are set. The rounding here fixes the precision
	/// Equals compares; for example, area 0.01234567 is kept as 0.012346.
	/// </summary>
	public PatternInfo(DisplayMode mode, double area, double inertia, double shearArea, double eccentricityY, double eccentricityZ, double unitWeight) : this(null, 0, null)
	{
		this.mode = mode;
		this.area = Math.Round(area, 6);
		this.inertia = Math.Round(inertia, 6);
		this.shearArea = Math.Round(shearArea, 6);
		this.eccentricityY = Math.Round(eccentricityY, 6);
		this.eccentricityZ = Math.Round(eccentricityZ, 6);
		this.unitWeight = Math.Round(unitWeight, 6);
	}

	/// <summary>
	/// A non-null source supplies its fields unchanged, with no second rounding. A null source
	/// leaves every property at zero.
	/// </summary>
	public PatternInfo(LoadCaseElement element, double value, PatternInfo source) : this(element, value)
	{
		if (source != null)
		{
			mode = source.mode;
			area = source.area;
			inertia = source.inertia;
			shearArea = source.shearArea;
			eccentricityY = source.eccentricityY;
			eccentricityZ = source.eccentricityZ;
			unitWeight = source.unitWeight;
		}
	}

	internal override List<ChildItem> BuildItems(ReportBuilder builder, BuildContext context, bool emphasis, Scope2 scope)
	{
		// A Null scope produces only the Anchor's own output, with none of the section properties.
		if (scope == Scope2.Null)
		{
			return base.BuildItems(builder, context, emphasis, scope);
		}

		// Five contexts are cloned with the same settings so that each can take its own colour
		// below without changing the others or the caller's context.
		BuildContext valueStyle = context.CloneWith(context.GetFontSize(), true, ParagraphAlignment.Right);

		BuildContext labelStyle = context.CloneWith(context.GetFontSize(), true, ParagraphAlignment.Right);

		BuildContext eccentricityStyle = context.CloneWith(context.GetFontSize(), true, ParagraphAlignment.Right);

		BuildContext unitStyle = context.CloneWith(context.GetFontSize(), true, ParagraphAlignment.Right);

		BuildContext accentStyle = context.CloneWith(context.GetFontSize(), true, ParagraphAlignment.Right);


		eccentricityStyle.SetColor(Color.Red);

		labelStyle.SetColor(Color.Blue);

		unitStyle.SetColor(Color.Green);

		accentStyle.SetColor(Color.OrangeRed);

		builder.AddText("PT Slab Dimensions:", unitStyle, emphasis, false, 0);

		builder.AddText("Rectangular", unitStyle, false, false, 0);

		DynamicResultC result;

		
		Bitmap picture = DocumentHelpers.LoadEmbeddedBitmap("Rectangular");

		builder.AddText("Rectangular", unitStyle, true, false, 0);

		builder.AddImage(picture, 60, ParagraphAlignment.Left, true, false, WrapType.Square);

		builder.AddText("", valueStyle, true, true, 0);


		 // The modulus line shows the string form of a result built from mode alone.
		 result = new DynamicResultC(mode);
		builder.AddText("Modulus of Elasticity:", labelStyle, false, false, 0);

		builder.AddText(result.ToString(), valueStyle, emphasis, false, 0);
		// Each displayed figure is the stored value times 10000, rounded to a whole number by
		// Math.Round's default round-half-to-even. For example, area 0.012346 gives 123.46, which
		// is shown as 123.
		if (area > 0)
		{
			builder.AddText("", valueStyle, true, true, 0);

			builder.AddBlock(new CompositeDocumentStep(true, new Block2[]
			{
				new ParagraphElement("Area:", labelStyle, false, true, 0), new HeadingBlock(new CompositeBlock(new NamedObject[]
				{
					new LengthLabel(Math.Round(area*10000D, 0)),

					new TextLabel(StringDecoder.GetString2(994832658)), new CompositeFormula(StringDecoder.GetString2(994832168), "", "Length")
				}),
				
				unitStyle, false, false)
			}));
		}
		// A positive inertia gates both inertia blocks and the shear area block, so shearArea is
		// never tested on its own.
		if (inertia > 0)
		{
			builder.AddText("", valueStyle, true, true, 0);

			builder.AddBlock(new CompositeDocumentStep(true, new Block2[]
			{
				new ParagraphElement("Moment of Inertia about axis X:",
				labelStyle, false, true, 0), new HeadingBlock(new CompositeBlock(new NamedObject[]
				{
					new LengthLabel(Math.Round(inertia*10000D, 0)),

					new TextLabel(StringDecoder.GetString2(994835918))
				}),
				unitStyle, false, false)
			}));

			builder.AddText("", valueStyle, true, true, 0);

			builder.AddBlock(new CompositeDocumentStep(true, new Block2[]
			{
				new ParagraphElement("Weak Axis Shear Area:", labelStyle, false, true, 0), new HeadingBlock(new CompositeBlock(new NamedObject[]
				{
					new LengthLabel(Math.Round(shearArea*10000D, 0)),

					new CompositeFormula(StringDecoder.GetString2(994832168), "", "Length")
				}),
				
				unitStyle, false, false)
			}));

			builder.AddText("", valueStyle, true, true, 0);

			builder.AddBlock(new CompositeDocumentStep(true, new Block2[]
			{
				new ParagraphElement("Moment of Inertia about axis X:",
				labelStyle, false, true, 0), new HeadingBlock(new CompositeBlock(new NamedObject[]
				{
					new LengthLabel(Math.Round(inertia*10000D, 0)),

					new TextLabel(StringDecoder.GetString2(994832658)), new CompositeFormula(StringDecoder.GetString2(994832168), "", "Length")
				}),
				unitStyle, false, false)
			}));

			builder.AddText("", valueStyle, true, true, 0);
		}
		// Unit weight and both eccentricities are written whatever their value, including zero.
		builder.AddText("", valueStyle, true, true, 0);

		builder.AddBlock(new CompositeDocumentStep(true, new Block2[]
		{
			new ParagraphElement("Weight per Unit Volumetric Area:",
			labelStyle, false, true, 0), new HeadingBlock(new CompositeBlock(new NamedObject[]
			{
				new LengthLabel(Math.Round(unitWeight*10000D, 0)),
				new TextLabel(StringDecoder.GetString2(994832658)), new CompositeFormula(StringDecoder.GetString2(994832168), "", "Length")
			}),
			unitStyle, false, false)
		}));

		builder.AddText("", valueStyle, true, true, 0);
		builder.AddText("", valueStyle, true, true, 0);
		builder.AddBlock(new CompositeDocumentStep(true, new Block2[]

		{

			new ParagraphElement("Eccentricity about axis:",

			eccentricityStyle, false, true, 0), new HeadingBlock(new CompositeBlock(new NamedObject[]

			{

				new LengthLabel(Math.Round(eccentricityY*10000D, 0)),

				new TextLabel(StringDecoder.GetString2(994832658)), new CompositeFormula(StringDecoder.GetString2(994832168), "", "Length")

			}),

			unitStyle, false, false)

		}));
		builder.AddText("", valueStyle, true, true, 0);

		builder.AddBlock(new CompositeDocumentStep(true, new Block2[]
		{
			new ParagraphElement("Eccentricity about axis Z:", eccentricityStyle, false, true, 0), new HeadingBlock(new CompositeBlock(new NamedObject[]
			{
				new LengthLabel(Math.Round(eccentricityZ*10000D, 0)),
				new TextLabel(StringDecoder.GetString2(994832658)), new CompositeFormula(StringDecoder.GetString2(994832168), "", "Length")
			}),
			
			unitStyle, false, false)
		}));
		// All output has already gone to builder, so no child items are handed back.
		return new List<ChildItem>();
	}

	public override bool Equals(object other)
	{
		// The as cast yields null for any other type, and the typed overload treats null as
		// unequal.
		return Equals(other as PatternInfo);
	}

	public bool Equals(PatternInfo other)
	{
		// Compares the rounded stored values with exact ==, so instances built from inputs that
		// round to the same six decimals are equal.
		return other != null && base.Equals(other) && mode == other.mode && area == other.area && inertia == other.inertia && shearArea == other.shearArea && eccentricityY == other.eccentricityY && eccentricityZ == other.eccentricityZ && unitWeight == other.unitWeight;
	}

	public override int GetHashCode()
	{
		// Mixes only fields that Equals also compares, so equal instances always produce the same
		// hash.
		return ((((((883183876 + base.GetHashCode()) * -1521134295 + mode.GetHashCode()) * -1521134295 + area.GetHashCode()) * -1521134295 + inertia.GetHashCode()) * -1521134295 + eccentricityY.GetHashCode()) * -1521134295 + eccentricityZ.GetHashCode()) * -1521134295 + unitWeight.GetHashCode();
	}
}
