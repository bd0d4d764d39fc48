/*
 * Builds a structural member from a SegmentProfile and an ordered point array, and registers
 * derived data in shared model caches. The boolean m chooses whether the profile's start or end
 * mark becomes Attachment; in the m branch it also measures the tilt of the points' plane. Start
 * and end ScaleFactors, and one SegmentSpec per attachment, are reused through p.Model.FactorCache
 * and p.Model.SegmentCache. Later steps add anchors to Links and copy the points. Any exception is
 * logged rather than rethrown. A final duplicate and interior point check then adds an error
 * message to the model log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

internal sealed partial class DynamicValue : StructuralMember
{
	/// <summary>
	/// The base constructor takes its source, fallback and primary key from e, so PrimaryKey is
	/// usable from the first line of the body.
	/// </summary>
	internal DynamicValue(AnnotationToolCommand b, SegmentProfile e, Point3D[] i, bool m, FrameAnalysis p, string r, StructuralMember s = null) : base(e.GetSource(), e.GetFallback(), p, e.GetPrimaryKey(), null, r, s)
	{
		isLocked = true;
		// Links is created before the try block, so it is never null even when an exception stops
		// construction before anchors are added.
		Links = new List<(Anchor, bool)>();

		try
		{
			ProfileSourceType source = EvaluateQuery(PrimaryKey, new[] { ITagged.EntryProperty });
			// isDirty is true only when the entry property's State is ProfileState.Default.
			isDirty = source.State == ProfileState.Default;
			if (!m)
			{
				Steps = 2;
				Attachment = e.StartMark;

				// cachedArea is read from Spacing here but is set again near the end of the block
				// that runs when Attachment is non-null.
				cachedArea = EvaluateQuery(Attachment, new[] { EntityRecord.Spacing });

				if (Texture != null)
				{
					Cost = EvaluateQuery(Texture, new[] { AxisKind3.HeaderDescriptor });
				}
			}
			else
			{
				Steps = 1;
				Attachment = e.EndMark;
				cachedArea = EvaluateQuery(Attachment, new[] { EntityRecord.Spacing });

				if (Texture != null)
				{
					Cost = EvaluateQuery(Texture, new[] { AxisKind3.RowDescriptor });
				}

				// This needs at least two points; with fewer, indexing throws and the catch block
				// handles it.
				Point3D c = i[0];
				Point3D c2 = i[1];
				Vector3D vector = new Vector3D(c, c2);
				vector.Normalize();

				for (int j = 2; j < i.Count(); j++)
				{
					Vector3D vector2 = new Vector3D(c, i[j]);
					vector2.Normalize();

					// Points whose direction from i[0] is nearly parallel to i[0]→i[1] are
					// skipped. |dot| ≥ 0.99999 means an angle under about 0.26°, so a collinear
					// triple would give no plane.
					if (Math.Abs(Vector3D.Dot(vector, vector2)) < 0.99999)
					{
						Plane plane = new Plane(c, c2, i[j]);
						// The normal's angle from the XY plane is converted to degrees, and Offset
						// is its complement. For a horizontal plane the normal is at 90°, so
						// Offset is 0; for a vertical plane it is at 0°, so Offset is 90. If every
						// point is collinear, Offset is left unchanged.
						Offset = Math.Abs(90 - Math.Abs(plane.AxisZ.AngleFromXY * 180 / Math.PI));
						break;
					}
				}
			}

			if (Attachment != null)
			{
				// Both caps start as fresh unit factors, so a cache miss fills a new object rather
				// than one already stored in FactorCache.
				StartCap = ScaleFactors.CreateUnit();
				EndCap = ScaleFactors.CreateUnit();

				DynamicResult24 startSource = EvaluateQuery(PrimaryKey, new[] { EntityRelation.UseRaw });
				// On a cache hit, the object stored for this source is assigned directly, so
				// members with the same source read the same factors.
				if (p.Model.FactorCache.TryGetValue(startSource, out var cachedStart))
				{
					StartCap = cachedStart;
				}
				else
				{
					// On a miss, all ten factors are read from the source and the result is cached
					// under that source for later members.
					StartCap.FactorD = EvaluateQuery(startSource, new[] { DynamicResult24.MassFactor });
					StartCap.FactorF = EvaluateQuery(startSource, new[] { DynamicResult24.StiffnessFactor });
					StartCap.FactorE = EvaluateQuery(startSource, new[] { DynamicResult24.DampingFactor });
					StartCap.FactorA = EvaluateQuery(startSource, new[] { DynamicResult24.HeightFactor });
					StartCap.FactorC = EvaluateQuery(startSource, new[] { DynamicResult24.DepthFactor });
					StartCap.FactorB = EvaluateQuery(startSource, new[] { DynamicResult24.WidthFactor });
					StartCap.FactorG = EvaluateQuery(startSource, new[] { DynamicResult24.StrengthFactor });
					StartCap.FactorH = EvaluateQuery(startSource, new[] { DynamicResult24.DuctilityFactor });
					StartCap.FactorI = EvaluateQuery(startSource, new[] { DynamicResult24.UnitWeightFactor });
					StartCap.FactorJ = EvaluateQuery(startSource, new[] { DynamicResult24.UnitLengthFactor });
					p.Model.FactorCache[startSource] = StartCap;
				}

				DynamicResult24 endSource = EvaluateQuery(PrimaryKey, new[] { EntityRelation.UseRawDesign });
				if (endSource != null)
				{
					if (p.Model.FactorCache.TryGetValue(endSource, out var cachedEnd))
					{
						EndCap = cachedEnd;
					}
					else
					{
						EndCap.FactorD = EvaluateQuery(endSource, new[] { DynamicResult24.MassFactor });
						EndCap.FactorF = EvaluateQuery(endSource, new[] { DynamicResult24.StiffnessFactor });
						EndCap.FactorE = EvaluateQuery(endSource, new[] { DynamicResult24.DampingFactor });
						EndCap.FactorA = EvaluateQuery(endSource, new[] { DynamicResult24.HeightFactor });
						EndCap.FactorC = EvaluateQuery(endSource, new[] { DynamicResult24.DepthFactor });
						EndCap.FactorB = EvaluateQuery(endSource, new[] { DynamicResult24.WidthFactor });
						EndCap.FactorG = EvaluateQuery(endSource, new[] { DynamicResult24.StrengthFactor });
						EndCap.FactorH = EvaluateQuery(endSource, new[] { DynamicResult24.DuctilityFactor });
						EndCap.FactorI = EvaluateQuery(endSource, new[] { DynamicResult24.UnitWeightFactor });
						EndCap.FactorJ = EvaluateQuery(endSource, new[] { DynamicResult24.UnitLengthFactor });
						p.Model.FactorCache[endSource] = EndCap;
					}
				}
				else
				{
					// With no design source, EndCap refers to the same factors as StartCap.
					EndCap = StartCap;
				}

				// A spec is built only when the attachment's name differs from the decoded name
				// and SegmentCache has no entry for it yet. Each attachment is therefore computed
				// once per model, and the first member to see it sets its spec.
				if (Attachment.GetName() != StringDecoder.GetString(994825198)) if (!p.Model.SegmentCache.ContainsKey(Attachment))
				{
					double num = 0.0;

					// num stays 0 unless the member is capped and the attachment is a root item;
					// in that case it carries the attachment's Pressure.
					if (IsCapped() && Attachment.IsRootItem())
					{
						double pressure = EvaluateQuery(Attachment, new[] { EntityRecord.Pressure });
						num += pressure;
					}

					if (Attachment is MarkerPlot)
					{
						ConvertedValue dimensions = EvaluateQuery(Attachment, new[] { MarkerPlot.DimensionsKey });
						ConfigRecord config = EvaluateQuery(Attachment, new[] { MarkerPlot.ConfigKey });
						double width = EvaluateQuery(dimensions, new[] { ConvertedValue.PrimaryProperty });
						double height = EvaluateQuery(dimensions, new[] { ConvertedValue.SecondaryProperty });
						cachedArea = EvaluateQuery(Attachment, new[] { EntityRecord.Spacing });
						// For a MarkerPlot, all three flags are false and the kind comes from its
						// config record.
						SegmentSpec spec = new SegmentSpec(cachedArea, width, height, config.Kind, false, false, false, num);
						p.Model.SegmentCache[Attachment] = spec;
					}
					else
					{
						bool isCONS = false;
						bool isephVisible = false;
						bool istemperVisibility = false;

						if (Attachment is DeckFilledSection)
						{
							isCONS = true;
							isephVisible = true;
							ConvertedValue shape = EvaluateQuery(Attachment, new[] { DeckFilledSection.SelfLiteral });
							double width = EvaluateQuery(shape, new[] { ConvertedValue.PrimaryProperty });
							double height = EvaluateQuery(shape, new[] { ConvertedValue.SecondaryProperty });
							cachedArea = EvaluateQuery(Attachment, new[] { DeckFilledSection.InputALiteral });

							double top = cachedArea;
							double bottom = cachedArea;

							double deckDepth = EvaluateQuery(Attachment, new[] { DeckFilledSection.InputALiteral });
							double topping = EvaluateQuery(Attachment, new[] { DeckFilledSection.InputDLiteral });
							double ribWidth = EvaluateQuery(Attachment, new[] { DeckFilledSection.InputELiteral });
							double pitch = EvaluateQuery(Attachment, new[] { DeckFilledSection.InputCLiteral });
							// The stored depth is deck depth plus topping, for example 50 + 100 =
							// 150, and total is pitch plus rib width.
							cachedArea = deckDepth + topping;
							double total = pitch + ribWidth;

							SectionCalculator2.SectionResult lower = SectionCalculator2.ComputeTrapezoidSection(cachedArea, deckDepth, ribWidth, ribWidth, total);
							// The two sections differ only in the last argument, which is total
							// versus total × 1000. Their radii of gyration become the top and
							// bottom heights.
							SectionCalculator2.SectionResult upper = SectionCalculator2.ComputeTrapezoidSection(cachedArea, deckDepth, ribWidth, ribWidth, total * 1000);

							top = lower.RadiusOfGyration;
							bottom = upper.RadiusOfGyration;

							SegmentSpec spec = new SegmentSpec(cachedArea, width, height, SectionKind.Filled, isCONS, isephVisible, istemperVisibility, num);
							spec.TopHeight = top;
							spec.BottomHeight = bottom;
							p.Model.SegmentCache[Attachment] = spec;
						}
						else if (Attachment is CalcElementBase)
						{
							ConfigRecord config = EvaluateQuery(Attachment, new[] { CalcElementBase.LinkedItemsDescriptor });
							// Composite or Filled kinds set isCONS, and only Filled sets
							// isephVisible. The deck subtypes below force these flags on whatever
							// the config says.
							isCONS = config.Kind == SectionKind.Composite || config.Kind == SectionKind.Filled;
							isephVisible = config.Kind == SectionKind.Filled;
							cachedArea = EvaluateQuery(Attachment, new[] { EntityRecord.Spacing });
							ConvertedValue shape = EvaluateQuery(Attachment, new[] { CalcElementBase.Shape });
							double width = EvaluateQuery(shape, new[] { ConvertedValue.PrimaryProperty });
							double height = EvaluateQuery(shape, new[] { ConvertedValue.SecondaryProperty });

							if (Attachment is DeckUnfilledSection)
							{
								isCONS = true;
								isephVisible = true;
							}
							else if (Attachment is DeckSolidSection)
							{
								isCONS = true;
								isephVisible = true;
								istemperVisibility = true;
							}

							double top = cachedArea;
							double bottom = cachedArea;

							if (Attachment is CurvedEntity)
							{
								double sectionHeight = EvaluateQuery(Attachment, new[] { CurvedEntity.SlabThickness });
								double topWidth = EvaluateQuery(Attachment, new[] { CurvedEntity.StemWidthTop });
								double bottomWidth = EvaluateQuery(Attachment, new[] { CurvedEntity.StemWidthBottom });
								double length = EvaluateQuery(Attachment, new[] { CurvedEntity.RibSpacing1 });
								double altLength = EvaluateQuery(Attachment, new[] { CurvedEntity.RibSpacing2 });
								// The OneWay flag replaces isephVisible here. When it is true, the
								// bottom height becomes the slab thickness instead of the second
								// section's radius.
								isephVisible = EvaluateQuery(Attachment, new[] { CurvedEntity.OneWay });

								SectionCalculator2.SectionResult first = SectionCalculator2.ComputeTrapezoidSection(cachedArea, sectionHeight, topWidth, bottomWidth, length);
								SectionCalculator2.SectionResult second = SectionCalculator2.ComputeTrapezoidSection(cachedArea, sectionHeight, topWidth, bottomWidth, altLength);

								top = first.RadiusOfGyration;
								bottom = second.RadiusOfGyration;

								if (isephVisible)
								{
									bottom = sectionHeight;
								}
							}

							// For non-curved elements, both heights stay equal to the spacing
							// value.
							SegmentSpec spec = new SegmentSpec(cachedArea, width, height, config.Kind, isCONS, isephVisible, istemperVisibility, num);
							spec.TopHeight = top;
							spec.BottomHeight = bottom;
							p.Model.SegmentCache[Attachment] = spec;
						}
					}
				}

				// This resets cachedArea to the spacing for every attachment type, so the deck
				// depth-plus-topping value lives only in the cached spec.
				cachedArea = EvaluateQuery(Attachment, new[] { EntityRecord.Spacing });
			}

			Texture = EvaluateQuery(e.GetPrimaryKey(), new[] { ITagged.RecordProperty });

			if (Texture != null)
			{
				double tol = 0.0;
				Bounds items = EvaluateQuery(Texture, new[] { AxisKind3.BoundsDescriptor });
				bool useDiaphragmDirectionDistance = b.GetLayout().GetValue(ArgumentFlags.OffsetAnchors);

				if (items != null)
				{
					// Null anchors are dropped, and each remaining anchor is turned by
					// WrapWithOffsetFlag into the (Anchor, bool) pairs that Links holds. The call
					// uses tolerance 0, angle 90 and the layout's OffsetAnchors flag.
					Links.AddRange(items.CreateResults(b, tol, false, this, true, 90.0, useDiaphragmDirectionDistance).Where((Anchor anchor) => anchor != null).Select(WrapWithOffsetFlag));
				}
			}

			cachedLength = 0.0;
			hasPendingUpdate = false;
			PlanarPoints = new List<Point3D>(i);
			int pointCount = i.Count();
			// IsValidated is true when any point is null or there are fewer than three points.
			// With two points, for example, it is true.
			IsValidated = i.Where((Point3D point) => point == null).Any() || pointCount < 3;
			// LoadEntities runs last, after the points and flags above are in place.
			LoadEntities();
		}
		catch (Exception ex)
		{
			// Construction still completes after an exception; only IsValidated and a log entry
			// against PrimaryKey record the failure.
			IsValidated = true;
			GetOwnerModel().Model.Log.AddItemMessage(PrimaryKey, ex.Message);
		}

		// With a pending update, only the first two points are checked for duplicates within 1.0.
		// Otherwise the whole array is checked. HasInteriorPoint applies in both cases.
		if ((hasPendingUpdate && (HasInteriorPoint() || AnnotationToolCommand.HasDuplicatePoints(new Point3D[2]
		{
			i[0],
			i[1]
		}, 1.0))) || (!hasPendingUpdate && (HasInteriorPoint() || AnnotationToolCommand.HasDuplicatePoints(i, 1.0))))
		{
			// The same message is added both to the model's error list and as an item message on
			// this member's key.
			GetOwnerModel().Model.Log.GetErrors().Add(StringDecoder.GetString(995005949));
			GetOwnerModel().Model.Log.AddItemMessage(PrimaryKey, StringDecoder.GetString(995005949));
		}
	}
}
