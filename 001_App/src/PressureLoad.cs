/*
 * Computes the lateral pressure of a load from soil and geometry inputs and writes a detailed
 * report section for it. The constructor stores the inputs and calls Calculate once. Calculate
 * settles the soil kind, derives a base pressure from that kind and the station length, and adds a
 * surcharge and a lateral term to form Total. It also computes a separate active-pressure value.
 * BuildItems prints these stored results, scaled for display, through the report builder, and
 * equality compares inputs and results field by field.
 */
using Aspose.Words;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using PrilaFens;

internal sealed class PressureLoad : Anchor, IEquatable<PressureLoad> {
  /// <summary>
  /// Inputs, set only by the constructor. Calculate is private and runs only there, so assigning
  /// these fields later does not update the results.
  /// </summary>
  internal double StartStation;
  internal double EndStation;
  internal double Span;
  internal double Depth;
  internal double SlopeAngle;
  internal double ShearStrength;
  internal double LoadFactor;
  /// <summary>
  /// Category is the kind supplied by the caller. Classification is the kind Calculate settles on,
  /// where Clay becomes SoftClay or StiffClay.
  /// </summary>
  internal DirectionInfo Category;
  internal DirectionInfo Classification;
  internal double Elevation;
  internal double Roughness;
  internal double MinimumRate;
  /// <summary>
  /// Results written by Calculate; they stay zero when EndStation lies before StartStation.
  /// </summary>
  internal double Capacity;
  internal double BaseValue;
  internal double Correction;
  internal double Sideways;
  internal double Residual;
  internal double Total;
  internal double Ratio;

  /// <summary>
  /// Copies only the other load's inputs, not its results, and recomputes them. A null other throws
  /// when its fields are read.
  /// </summary>
  public PressureLoad(string name, LoadCaseElement loadCase, double factor, object source, PressureLoad other)
  : this(name, loadCase, factor, source, other.StartStation, other.EndStation, other.Elevation, other.Span, other.Depth, other.SlopeAngle, other.ShearStrength, other.LoadFactor, other.Category, other.Roughness, other.MinimumRate) { }

  public PressureLoad(string name, LoadCaseElement loadCase, double factor, object source, double startStation, double endStation, double elevation, double span, double depth, double slopeAngle, double shearStrength, double loadFactor, DirectionInfo category, double roughness, double minimumRate)
  : base(name, loadCase, factor, source) {
    StartStation = startStation;
    EndStation = endStation;
    Span = span;
    Depth = depth;
    SlopeAngle = slopeAngle;
    ShearStrength = shearStrength;
    LoadFactor = loadFactor;
    Category = category;
    Elevation = elevation;
    Roughness = roughness;
    MinimumRate = minimumRate;
    Calculate();
  }

  private void Calculate() {
    double length, pressure, wallAngle;

    double angle = SlopeAngle * Math.PI / 180d;
    double halfAngle = angle / 2d;

    pressure = 0d;
    double surcharge = 0d;
    double lateral = 0d;

    // Rounding removes floating-point noise. With EndStation 0.3 and StartStation 0.1 + 0.2, the
    // raw difference is about -5.5e-17; rounded it becomes -0, which does not trigger the
    // negative-length return.
    length = EndStation - StartStation;
    length = Math.Round(length, 6);
    CategoryKind kind;
    kind = Category.Kind;
    // Clay is split by Depth * Span / ShearStrength. With Depth 2, Span 10 and ShearStrength 4 the
    // ratio is 5, which is 4 or more, so the kind becomes SoftClay. A ShearStrength of 0 with a
    // positive product gives infinity, which also selects SoftClay.
    if(kind == CategoryKind.Clay) {
      if(((Depth * Span) / ShearStrength) >= 4) { kind = CategoryKind.SoftClay; }
      else { kind = CategoryKind.StiffClay; }
    }

    // Set before the length check, so a load with negative length still reports its
    // classification.
    Classification = new DirectionInfo(kind);
    // When EndStation lies before StartStation nothing below runs: every other result stays at its
    // default.
    if(length < 0d) { return; }
    Capacity = 0;

    // Any kind other than these three leaves Capacity and the base pressure at 0, apart from the
    // minimum-rate floor below.
    switch(kind) {
      case CategoryKind.Sand:
        // Depth 2, Span 10 and an angle of 30° give tan(30°)² = 1/3, so Capacity = 0.65 * 20 / 3 ≈
        // 4.33.
        Capacity = 0.65 * Depth * Span * Math.Pow(Math.Tan((Math.PI / 4) - angle / 2), 2);
        pressure = Capacity;
        break;

      case CategoryKind.StiffClay:
        Capacity = 0.40 * Depth * Span;
        // Depth 2 and Span 8 give Capacity 6.4, and Span / 4 is 2. A length of 1 gives 6.4 / 2 *
        // (2 - 1) = 3.2, and a length of 7 gives 6.4 / 2 * (8 - 7) = 3.2. Any length from 2 to 6
        // gives the full 6.4.
        if(length < Span / 4) {
          pressure = Capacity / (Span / 4) * ((Span / 4) - length);
        }
        else if(length > 3d * Span / 4) {
          pressure = Capacity / (Span / 4) * ((Span) - length);
        }
        else {
          pressure = Capacity;
        }
        break;

      case CategoryKind.SoftClay:
        // Capacity reduces to Depth * Span - 4 * ShearStrength. Depth 2, Span 10 and ShearStrength
        // 4 give 4, and a length of 1 (below 2.5) gives 4 / 2.5 * 1.5 = 2.4.
        Capacity = Depth * Span * (1 - ((4 * ShearStrength) / (Depth * Span)));
        if(length < Span / 4) {
          pressure = Capacity / (Span / 4) * ((Span / 4) - length);
        }
        else {
          pressure = Capacity;
        }
        break;
    }
    // Floors the pressure at MinimumRate per unit length, so MinimumRate 0.5 and a length of 3
    // give at least 1.5.
    if(pressure < MinimumRate * length) { pressure = MinimumRate * length; }

    // Surcharge applies only when Elevation is above StartStation; Elevation 500 and StartStation
    // 200 give 0.3.
    if(Elevation > StartStation) {
      surcharge = 0.001 * (Elevation - StartStation);
    }

    // With SlopeAngle 30° the ratio is 0.5, so a LoadFactor of 4 gives a lateral term of 2.
    double ratio = 1 - Math.Sin(SlopeAngle * Math.PI / 180);

    lateral = ratio * LoadFactor;
    Ratio = ratio;

    // Wall friction angle in radians; Roughness 0.7 gives atan(0.4) ≈ 0.38, and Roughness 0 gives
    // 0.
    wallAngle = Math.Atan((Roughness * 0.2) / 0.35);

    // Stored as Residual and reported on its own, but it is not added into Total.
    double activePressure = Math.Pow(Math.Cos(angle - wallAngle), 2) / (Math.Cos(wallAngle) * Math.Cos(halfAngle + wallAngle) * Math.Pow(1d + Math.Sqrt((Math.Sin(halfAngle + angle) * Math.Sin(angle - wallAngle)) / Math.Cos(halfAngle + wallAngle)), 2)) * Depth * Span;

    BaseValue = pressure;
    Correction = surcharge;
    Sideways = lateral;
    Residual = activePressure;
    Total = pressure + surcharge + lateral;
  }

  internal override List<ChildItem> BuildItems(ReportBuilder builder, BuildContext context, bool newLine, Scope2 scope) {
    // Summary scope uses the base output; every other scope writes the detailed section straight
    // into the builder.
    if(scope == Scope2.Summary) { return base.BuildItems(builder, context, newLine, scope); }

    // Four bold, right-aligned copies of the context; the colours set below tell them apart.
    BuildContext valueStyle = context.CloneWith(context.GetFontSize(), true, ParagraphAlignment.Right);
    BuildContext labelStyle = context.CloneWith(context.GetFontSize(), true, ParagraphAlignment.Right);
    BuildContext highlightStyle = context.CloneWith(context.GetFontSize(), true, ParagraphAlignment.Right);
    BuildContext formulaStyle = context.CloneWith(context.GetFontSize(), true, ParagraphAlignment.Right);

    highlightStyle.SetColor(Color.Red);
    labelStyle.SetColor(Color.Blue);
    formulaStyle.SetColor(Color.Green);

    builder.AddText("STACK LOAD - INCREASING OR DECREASING LOAD", formulaStyle, newLine, false, 0);
    string classification = Classification.ToString();
    string imageName = String.Empty;

    // The pictured load shape follows the kind that Calculate settled on, not the Category
    // supplied by the caller.
    switch(Classification.Kind) {
      case CategoryKind.Sand:
        imageName = "TRIANGULAR";
        break;
      case CategoryKind.StiffClay:
        imageName = "UNIFORM";
        break;
      case CategoryKind.SoftClay:
        imageName = "TRAPEZOIDAL";
        break;
    }

    Bitmap typeImage = DocumentHelpers.LoadEmbeddedBitmap(imageName);

    builder.AddText(StringDecoder.GetString(994832502), formulaStyle, false, false, 0);
    builder.AddImage(typeImage, 70d, ParagraphAlignment.Left, true, false, Aspose.Words.Drawing.WrapType.Square);

    builder.AddBlock(new CompositeDocumentStep(true, new Block2[]{
        new ParagraphElement("LOAD TYPE:", labelStyle, false, true, 0),
        new ParagraphElement(classification, valueStyle, true, true, 0)
    }));

    // Span is shown divided by 100 and rounded to two decimals, so a Span of 250 prints as 2.5 m.
    builder.AddBlock(new CompositeDocumentStep(true, new Block2[]{
        new ParagraphElement("Load width:", labelStyle, false, true, 0),
        new HeadingBlock(new CompositeBlock(new NamedObject[] {
                        new CompositeFormula("QLW", StringDecoder.GetString(994828982), String.Empty),
                        new TextLabel("="),
                        new LengthLabel(Math.Round(Span / 100d, 2)),
                        new TextLabel("m")
                    }), formulaStyle, true, false)
    }));

    builder.AddBlock(new CompositeDocumentStep(true, new Block2[]{
        new ParagraphElement("Angle:", labelStyle, false, true, 0),
        new HeadingBlock(new CompositeBlock(new NamedObject[] {
                        new SymbolLabel(SymbolKind.Phi),
                        new TextLabel("="),
                        new LengthLabel(SlopeAngle),
                        new SymbolLabel(SymbolKind.Degree)
                    }), formulaStyle, true, false)
    }));

    // Stored values are multiplied by 10000 for display and rounded to four decimals, so a value
    // of 0.0012 prints as 12 T/m².
    builder.AddBlock(new CompositeDocumentStep(true, new Block2[]{
        new ParagraphElement("Applied load:", labelStyle, false, true, 0),
        new HeadingBlock(new CompositeBlock(new NamedObject[] {
                        new CompositeFormula("V₂", StringDecoder.GetString(994834722), String.Empty),
                        new TextLabel("="),
                        new LengthLabel(Math.Round(ShearStrength * 10000d, 4)),
                        new ConnectionCodeParser("T/m²")
                    }), formulaStyle, true, false)
    }));

    builder.AddBlock(new CompositeDocumentStep(true, new Block2[]{
        new ParagraphElement("Load location:", highlightStyle, false, true, 0),
        new HeadingBlock(new CompositeBlock(new NamedObject[] {
                        new CompositeFormula(StringDecoder.GetString(994834397), StringDecoder.GetString(994834819), String.Empty),
                        new TextLabel("="),
                        new LengthLabel(Math.Round(Capacity * 10000d, 4)),
                        new ConnectionCodeParser("T/m²")
                    }), formulaStyle, true, false)
    }));

    builder.AddText(StringDecoder.GetString(994832502), highlightStyle, true, false, 0);

    builder.AddBlock(new CompositeDocumentStep(true, new Block2[]{
        new ParagraphElement("Linear load:", labelStyle, false, true, 0),
        new HeadingBlock(new CompositeBlock(new NamedObject[] {
                        new CompositeFormula(StringDecoder.GetString(994834397), StringDecoder.GetString(994834549), String.Empty),
                        new TextLabel("="),
                        new LengthLabel(Math.Round(MinimumRate * Span * 10000d, 4)),
                        new ConnectionCodeParser("T/m²")
                    }), formulaStyle, true, false)
    }));

    builder.AddText(String.Empty, highlightStyle, true, false, 0);

    builder.AddBlock(new CompositeDocumentStep(true, new Block2[]{
        new ParagraphElement(StringDecoder.GetString(994834447), highlightStyle, false, true, 0),
        new HeadingBlock(new CompositeBlock(new NamedObject[] {
                        new CompositeFormula(StringDecoder.GetString(994834397), StringDecoder.GetString(994834626), String.Empty),
                        new TextLabel("="),
                        new LengthLabel(Math.Round(Correction * 10000d, 4)),
                        new ConnectionCodeParser("T/m²")
                    }), formulaStyle, true, false)
    }));

    builder.AddText(String.Empty, highlightStyle, true, false, 0);

    // Shown only when the lateral term is positive; a LoadFactor of 0 or a SlopeAngle of 90° hides
    // this block.
    if(Sideways > 0) {
      builder.AddBlock(new CompositeDocumentStep(true, new Block2[]{
        new ParagraphElement("Combined load:", labelStyle, false, true, 0),
        new HeadingBlock(new CompositeBlock(new NamedObject[] {
                        new CompositeFormula("V₂", StringDecoder.GetString(994828982), String.Empty),
                        new TextLabel(StringDecoder.GetString(994834579)),
                        new TaggedText(StringDecoder.GetString(994834599)),
                        new CompositeNode(new NamedObject[] { new SymbolLabel(SymbolKind.Phi) }),
                        new TextLabel("="),
                        new LengthLabel(Math.Round(Ratio, 2))
                    }), formulaStyle, true, false)
      }));
    }

    builder.AddBlock(new CompositeDocumentStep(true, new Block2[]{
        new ParagraphElement("Planar load:", highlightStyle, false, true, 0),
        new HeadingBlock(new CompositeBlock(new NamedObject[] {
                        new CompositeFormula(StringDecoder.GetString(994834397), StringDecoder.GetString(994835318), String.Empty),
                        new TextLabel("="),
                        new LengthLabel(Math.Round(Sideways * 10000d, 4)),
                        new ConnectionCodeParser("T/m²")
                    }), formulaStyle, true, false)
    }));

    builder.AddText(String.Empty, labelStyle, true, false, 0);
    builder.AddText(String.Empty, labelStyle, true, false, 0);

    builder.AddText(String.Empty, formulaStyle, true, false, 0);
    builder.AddText(StringDecoder.GetString(994832502), formulaStyle, false, false, 0);

    Bitmap loadsImage = DocumentHelpers.LoadEmbeddedBitmap("A-16");
    builder.AddText(StringDecoder.GetString(994832502), formulaStyle, false, false, 0);
    builder.AddImage(loadsImage, 150d, ParagraphAlignment.Left, true, false, Aspose.Words.Drawing.WrapType.Square);

    builder.AddText(String.Empty, labelStyle, true, false, 0);
    builder.AddText("STACK COORDINATE", labelStyle, true, false, 0);

    builder.AddText(StringDecoder.GetString(994832502), highlightStyle, false, false, 0);

    Bitmap coordinateImage = DocumentHelpers.LoadEmbeddedBitmap("A-41");
    builder.AddText(StringDecoder.GetString(994832502), highlightStyle, false, false, 0);
    builder.AddImage(coordinateImage, 70d, ParagraphAlignment.Left, true, false, Aspose.Words.Drawing.WrapType.Inline);

    builder.AddText(String.Empty, labelStyle, true, false, 0);

    builder.AddText(StringDecoder.GetString(994832502), highlightStyle, false, false, 0);

    Bitmap diagramImage = DocumentHelpers.LoadEmbeddedBitmap("A-13");
    builder.AddText(StringDecoder.GetString(994832502), highlightStyle, false, false, 0);
    builder.AddImage(diagramImage, 200d, ParagraphAlignment.Left, true, false, Aspose.Words.Drawing.WrapType.Inline);

    builder.AddText(StringDecoder.GetString(994832502), highlightStyle, true, false, 0);
    builder.AddBlock(new CompositeDocumentStep(true, new Block2[]{
        new ParagraphElement("Planar applied load:", highlightStyle, false, true, 0),
        new HeadingBlock(new CompositeBlock(new NamedObject[] {
                        new CompositeFormula(StringDecoder.GetString(994834397), "idl", String.Empty),
                        new TextLabel("="),
                        new LengthLabel(Math.Round(Residual * 10000d, 4)),
                        new ConnectionCodeParser("T/m²")
                    }), formulaStyle, true, false)
    }));

    // All output has already gone into the builder, so no child items are returned.
    return new List<ChildItem>() { };
  }

  public override bool Equals(object other) {
    return Equals(other as PressureLoad);
  }

  /// <summary>
  /// Compares the inputs and the computed results, but not StartStation, EndStation,
  /// Classification, Capacity, Ratio or any base Anchor state. Two loads on different stations with
  /// identical results compare equal.
  /// </summary>
  public bool Equals(PressureLoad other) {
    return other != null && Span == other.Span && Depth == other.Depth && SlopeAngle == other.SlopeAngle && ShearStrength == other.ShearStrength && LoadFactor == other.LoadFactor && EqualityComparer<DirectionInfo>.Default.Equals(Category, other.Category) && Elevation == other.Elevation && Roughness == other.Roughness && MinimumRate == other.MinimumRate && BaseValue == other.BaseValue && Correction == other.Correction && Sideways == other.Sideways && Residual == other.Residual && Total == other.Total;
  }

  /// <summary>
  /// Mixes exactly the fields that Equals compares, so loads that compare equal also hash equally.
  /// </summary>
  public override int GetHashCode() {
    int num = -1575625660 + Span.GetHashCode();
    num = num * -1521134295 + Depth.GetHashCode();
    num = num * -1521134295 + SlopeAngle.GetHashCode();
    num = num * -1521134295 + ShearStrength.GetHashCode();
    num = num * -1521134295 + LoadFactor.GetHashCode();
    num = num * -1521134295 + EqualityComparer<DirectionInfo>.Default.GetHashCode(Category);
    num = num * -1521134295 + Elevation.GetHashCode();
    num = num * -1521134295 + Roughness.GetHashCode();
    num = num * -1521134295 + MinimumRate.GetHashCode();
    num = num * -1521134295 + BaseValue.GetHashCode();
    num = num * -1521134295 + Correction.GetHashCode();
    num = num * -1521134295 + Sideways.GetHashCode();
    num = num * -1521134295 + Residual.GetHashCode();
    num = num * -1521134295 + Total.GetHashCode();
    return num;
  }
}
