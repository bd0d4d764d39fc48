/*
 * Builds a text report of the building's drawing data and returns it as a TextSectionParser. It
 * writes, in order: a header, a sources list, hatch and leg hatches from a freshly built region
 * model, block entities placed on each story, the text styles and layers those block entities use,
 * annotation geometry for the first story, one pass per elevation level for plan content, and
 * finally rebar items. Each section is a ScriptSection created against the report. Each record is
 * an ElementGroup created against a section, and each property is a ReportLine created against a
 * group. None of these objects is kept in a local, so passing the parent to the constructor is
 * what places them in the report. The textStyles and layers dictionaries are only filled while
 * block entities are written, so that block pass must run before the style and layer sections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Line = devDept.Eyeshot.Entities.Line;
using Region = devDept.Eyeshot.Entities.Region;
using RegionGroup = System.Collections.Generic.KeyValuePair<double, System.Collections.Generic.List<devDept.Eyeshot.Entities.Region>>;

namespace PrilaFens
{
	public partial class WinMain : Fluent.RibbonWindow, System.Windows.Markup.IComponentConnector
	{
		/// <summary>
		/// Assembles the whole report in one pass. It reads the window's building, MBuilding and
		/// format-version members and the shared DelegateCache predicates. Sections appear in the
		/// report in the order they are created below. The method returns the report and has no
		/// other output.
		/// </summary>
		private TextSectionParser BuildDrawing()
		{
			// Supplies the Text01…Text14 values that are written as layer values in ReportLines
			// and assigned as LayerName on generated entities. One instance is shared by every
			// section, so all of them use the same names.
			StringTable labels = new StringTable();
			// The region model is built from the building's selected entry. Build must run before
			// the hatch and leg queries below, because both read GetAllItemsWithChildren from this
			// model.
			RegionBuilder2 model = new RegionBuilder2(building, building.GetSelectedEntry(), true, new BuildOptions());
			model.Build(true, true, false, null, null, true, true, false, false);
			// The single object every ScriptSection is attached to, and the method's return value.
			TextSectionParser report = new TextSectionParser();

			// The third ScriptSection argument is 0 here and for most sections. Only the text
			// style and layer sections further down pass 2.
			ElementGroup header = new ElementGroup(new ScriptSection(StringDecoder.GetString(994801653), report, 0), Array.Empty<ReportLine>());
			// A ReportLine takes a key string, the group it belongs to, and an object array of
			// values. The array length differs by key, from one value here to many coordinates for
			// point lists later.
			new ReportLine(StringDecoder.GetString(994801543), header, new object[]
			{
				StringDecoder.GetString(994801556)
			});
			// The format version is written as three separate values taken from the window's
			// major, minor and patch members, not as one joined string.
			new ReportLine(StringDecoder.GetString(994801574), header, new object[]
			{
				this.FormatVersionMajor,
				this.FormatVersionMinor,
				this.FormatVersionPatch
			});
			new ReportLine(StringDecoder.GetString(994801231), header, new object[]
			{
				3
			});

			ElementGroup sources = new ElementGroup(new ScriptSection(StringDecoder.GetString(994811516), report, 0), Array.Empty<ReportLine>());
			// One line holding three string values, all in a single sources record.
			new ReportLine(StringDecoder.GetString(994811405), sources, new object[]
			{
				StringDecoder.GetString(994801241),
				StringDecoder.GetString(994826335),
				StringDecoder.GetString(994833601)
			});

			// Every symmetric, non-solid hatch of the model whose owner has ordinal 0 gets four
			// groups in this section. The order is properties, edge segments, hatch points, then
			// corner segments.
			ScriptSection hatchSection = new ScriptSection(StringDecoder.GetString(994801235), report, 0);
			// The predicate returns true only for a RegionHatch on the ordinal-0 owner that is
			// symmetric and not solid. Anything else, including other StructuralMember types,
			// returns false, so the Cast that follows cannot meet a non-hatch. ToArray fixes the
			// set before the loop.
			RegionHatch[] hatches = model.GetAllItemsWithChildren().Where((StructuralMember b) =>
			{
				if (b.GetOwnerModel().GetOrdinal() == 0)
				{
					RegionHatch candidate = b as RegionHatch;
					if (candidate != null && candidate.IsSymmetric)
					{
						return !candidate.IsSolid;
					}
				}
				return false;
			}).Cast<RegionHatch>().ToArray();
			foreach (RegionHatch hatch in hatches)
			{
				ElementGroup hatchProps = new ElementGroup(hatchSection, Array.Empty<ReportLine>());
				// Each hatch property group starts with the mode name, then labels.Text08 as the
				// layer value.
				new ReportLine(StringDecoder.GetString(994801269), hatchProps, new object[] { hatch.Mode.GetName() });
				new ReportLine(StringDecoder.GetString(994811095), hatchProps, new object[] { labels.Text08 });
				// The centre is rounded to one decimal place. For example, (12.346, 7.04) is
				// written as 12.3 and 7.0. The other numeric properties of the group are written
				// unrounded.
				new ReportLine(StringDecoder.GetString(994801166), hatchProps, new object[]
				{
					Math.Round(hatch.Center.X, 1),
					Math.Round(hatch.Center.Y, 1)
				});
				new ReportLine(StringDecoder.GetString(994811276), hatchProps, new object[] { hatch.Angle });
				new ReportLine(StringDecoder.GetString(994801154), hatchProps, new object[] { hatch.SpacingY });
				new ReportLine(StringDecoder.GetString(994801168), hatchProps, new object[] { hatch.Diameter });
				new ReportLine(StringDecoder.GetString(994801211), hatchProps, new object[] { hatch.Clearance });
				new ReportLine(StringDecoder.GetString(994801347), hatchProps, new object[] { hatch.Columns });
				new ReportLine(StringDecoder.GetString(994801388), hatchProps, new object[] { hatch.Rows });
				new ReportLine(StringDecoder.GetString(994801401), hatchProps, new object[] { hatch.CellWidth });
				new ReportLine(StringDecoder.GetString(994801284), hatchProps, new object[] { hatch.CellHeight });
				new ReportLine(StringDecoder.GetString(994801299), hatchProps, new object[] { hatch.Offset });

				// Edge segments are written as a count line followed by one indexed line per
				// segment. A reader therefore knows how many indexed keys follow.
				ElementGroup edgeProps = new ElementGroup(hatchSection, Array.Empty<ReportLine>());
				// Count<Segment2D>() enumerates EdgeSegments once here, and the foreach below
				// enumerates it again.
				new ReportLine(StringDecoder.GetString(994801312), edgeProps, new object[] { hatch.EdgeSegments.Count<Segment2D>() });
				// Indices start at 1 and are appended to the base key. Three edges give the key
				// suffixes 1, 2 and 3.
				int edgeIndex = 1;
				foreach (Segment2D segment in hatch.EdgeSegments)
				{
					// Each edge line carries four values in the order P0.X, P0.Y, P1.X, P1.Y, each
					// rounded to one decimal.
					new ReportLine(StringDecoder.GetString(994801335) + edgeIndex.ToString(), edgeProps, new object[]
					{
						Math.Round(segment.P0.X, 1),
						Math.Round(segment.P0.Y, 1),
						Math.Round(segment.P1.X, 1),
						Math.Round(segment.P1.Y, 1)
					});
					edgeIndex++;
				}

				ElementGroup pointProps = new ElementGroup(hatchSection, Array.Empty<ReportLine>());
				// Hatch points follow the same count-then-indexed layout. Only X and Y are
				// written; Z is dropped.
				new ReportLine(StringDecoder.GetString(994801994), pointProps, new object[] { hatch.HatchPoints.Count<Point3D>() });
				int pointIndex = 1;
				foreach (Point3D point in hatch.HatchPoints)
				{
					new ReportLine(StringDecoder.GetString(994802008) + pointIndex.ToString(), pointProps, new object[]
					{
						Math.Round(point.X, 1),
						Math.Round(point.Y, 1)
					});
					pointIndex++;
				}

				ElementGroup cornerProps = new ElementGroup(hatchSection, Array.Empty<ReportLine>());
				// Corner segments use the same four-value layout as edges but their own count and
				// index keys. The index restarts at 1 for each hatch.
				new ReportLine(StringDecoder.GetString(994802030), cornerProps, new object[] { hatch.CornerSegments.Count<Segment2D>() });
				int cornerIndex = 1;
				foreach (Segment2D segment in hatch.CornerSegments)
				{
					new ReportLine(StringDecoder.GetString(994802019) + cornerIndex.ToString(), cornerProps, new object[]
					{
						Math.Round(segment.P0.X, 1),
						Math.Round(segment.P0.Y, 1),
						Math.Round(segment.P1.X, 1),
						Math.Round(segment.P1.Y, 1)
					});
					cornerIndex++;
				}
			}

			// Leg hatches get their own section. Each leg gets a property group and a point group,
			// with no edge or corner groups.
			ScriptSection legSection = new ScriptSection(StringDecoder.GetString(994802036), report, 0);
			// Cast throws if the IsLegHatch predicate lets through anything that is not a
			// RegionHatch. The predicate's result is therefore relied on to yield only hatches.
			RegionHatch[] legs = model.GetAllItemsWithChildren().Where(new Func<StructuralMember, bool>(DelegateCache.Instance.IsLegHatch)).Cast<RegionHatch>().ToArray();
			foreach (RegionHatch leg in legs)
			{
				ElementGroup legProps = new ElementGroup(legSection, Array.Empty<ReportLine>());
				// Legs write fewer fields than hatches: no Diameter, Rows or CellHeight. The
				// centre comes before the layer value, and Clearance uses a different key than the
				// hatch section uses.
				new ReportLine(StringDecoder.GetString(994801269), legProps, new object[] { leg.Mode.GetName() });
				new ReportLine(StringDecoder.GetString(994801166), legProps, new object[]
				{
					Math.Round(leg.Center.X, 1),
					Math.Round(leg.Center.Y, 1)
				});
				new ReportLine(StringDecoder.GetString(994811095), legProps, new object[] { labels.Text08 });
				new ReportLine(StringDecoder.GetString(994811276), legProps, new object[] { leg.Angle });
				new ReportLine(StringDecoder.GetString(994801154), legProps, new object[] { leg.SpacingY });
				new ReportLine(StringDecoder.GetString(994801927), legProps, new object[] { leg.Clearance });
				new ReportLine(StringDecoder.GetString(994801347), legProps, new object[] { leg.Columns });
				new ReportLine(StringDecoder.GetString(994801401), legProps, new object[] { leg.CellWidth });
				new ReportLine(StringDecoder.GetString(994801299), legProps, new object[] { leg.Offset });

				ElementGroup legPointProps = new ElementGroup(legSection, Array.Empty<ReportLine>());
				// Leg points use the same count and index keys as hatch points, rounded to one
				// decimal, X and Y only.
				new ReportLine(StringDecoder.GetString(994801994), legPointProps, new object[] { leg.HatchPoints.Count<Point3D>() });
				int legPointIndex = 1;
				foreach (Point3D point in leg.HatchPoints)
				{
					new ReportLine(StringDecoder.GetString(994802008) + legPointIndex.ToString(), legPointProps, new object[]
					{
						Math.Round(point.X, 1),
						Math.Round(point.Y, 1)
					});
					legPointIndex++;
				}
			}

			// Both dictionaries are keyed by name and filled by indexer assignment. A style or
			// layer seen on several entities is therefore written once, and a later object with
			// the same name replaces the earlier one.
			Dictionary<string, TextStyle> textStyles = new Dictionary<string, TextStyle>();
			Dictionary<string, Layer> layers = new Dictionary<string, Layer>();
			ScriptSection blockSection = new ScriptSection(StringDecoder.GetString(994810937), report, 0);
			// Each story is processed independently. A block appears under every story whose
			// IsOnStory predicate accepts it.
			FrameAnalysis[] stories = MBuilding.GetItems().ToArray();
			foreach (FrameAnalysis story in stories)
			{
				// storyFilter carries the owner window and the current story, so that its instance
				// methods can serve as the Where and Select delegates below.
				BuildingItemFilter storyFilter = new BuildingItemFilter();
				storyFilter.Owner = this;
				storyFilter.Story = story;
				// FinalSteps is narrowed to the story and mapped to (double, BlockSource) pairs.
				// These are grouped on the double key and sorted by the group key, so groups come
				// out in ascending key order. ToArray before GroupBy materialises the pairs once.
				IGrouping<double, (double, BlockSource)>[] blockGroups = building.FinalSteps
					.Where(new Func<BlockSource, bool>(storyFilter.IsOnStory))
					.Select(new Func<BlockSource, (double, BlockSource)>(storyFilter.ToElevationPair))
					.ToArray()
					.GroupBy(new Func<(double, BlockSource), double>(DelegateCache.Instance.GetPairElevation))
					.OrderBy(new Func<IGrouping<double, (double, BlockSource)>, double>(DelegateCache.Instance.GetGroupElevation))
					.ToArray();
				foreach (IGrouping<double, (double, BlockSource)> blockGroup in blockGroups)
				{
					// Each group begins with a header record: the story label, the story ordinal,
					// and the group's double key. The block entities of every pair in the group
					// follow it.
					ElementGroup blockProps = new ElementGroup(blockSection, Array.Empty<ReportLine>());
					new ReportLine(StringDecoder.GetString(994801518), blockProps, new object[] { storyFilter.Story.GetSpecLabel() });
					new ReportLine(StringDecoder.GetString(994801939), blockProps, new object[] { storyFilter.Story.GetOrdinal() });
					new ReportLine(StringDecoder.GetString(994811079), blockProps, new object[] { blockGroup.Key });
					foreach ((double, BlockSource) pair in blockGroup)
					{
						BlockSource block = pair.Item2;
						// The block's X and Y offsets act as a base point. Their negation is the
						// pivot for scaling and rotation, and they are added back in the
						// translation.
						double baseX = block.GetValue(BlockSource.XOffset);
						double baseY = block.GetValue(BlockSource.YOffset);
						double insertX = block.Element.GetX();
						double insertY = block.Element.GetY();
						// The cached description value is multiplied by π/180 to turn degrees into
						// radians; for example, 90 becomes about 1.5708. The value is resolved
						// through the first story's ResolveCached, not through the story of this
						// loop.
						double rotation = 0.017453292519943295 * MBuilding.GetItems().First().ResolveCached(block.Element, new CalcerKey[]
						{
							ColumnDrawingBase.DescriptionDescriptor
						});
						// One scale factor is used for both X and Y, and Z keeps a factor of 1.
						double scale = block.GetValue(BlockSource.ScaleFactor);
						bool useColor = block.GetValue(BlockSource.ShowBorder);
						(bool, byte, byte, byte, byte)? colorValue = block.GetValue(CalcerKeys2.ColorValue);

						// With matrix products, translation * rotate * scaling applies the scaling
						// first, then the rotation, then the translation. The pivot (-baseX,
						// -baseY) lands on the insertion point. For example, with base (10, 0),
						// insert (100, 50), scale 2 and no rotation, the point (0, 0) scales about
						// (-10, 0) to (10, 0) and then moves to (120, 50).
						Scaling scaling = new Scaling(new Point3D(-baseX, -baseY, 0.0), scale, scale, 1.0);
						Translation translation = new Translation(baseX + insertX, baseY + insertY, 0.0);
						Rotation rotate = new Rotation(rotation, Vector3D.AxisZ, new Point3D(-baseX, -baseY, 0.0));
						Transformation transform = translation * rotate * scaling;

						System.Drawing.Color? overrideColor;
						// A colour value counts only when it is present and its flag is true. Its
						// four bytes then become alpha, red, green and blue in that order.
						if (colorValue.HasValue && colorValue.Value.Item1)
						{
							overrideColor = System.Drawing.Color.FromArgb(colorValue.Value.Item2, colorValue.Value.Item3, colorValue.Value.Item4, colorValue.Value.Item5);
						}
						else
						{
							// Without an active colour value, the block's HighlightColor is used.
							// This override is applied only when ShowBorder is true.
							overrideColor = BlockSource.HighlightColor;
						}

						List<Entity> blockEntities = new List<Entity>();
						// Only block entities whose EntityData is a LineStyle2 are taken. Each is
						// cloned, and the transform is applied to the clone rather than to the
						// block's own entity.
						foreach (Entity source in block.GetBlock().Entities.Where((Entity b) => b.EntityData is LineStyle2))
						{
							Entity copy = (Entity)source.Clone();
							copy.TransformBy(transform);
							// With ShowBorder on, the copy is switched to byEntity colour so that
							// the override colour is the one in effect.
							if (useColor)
							{
								copy.ColorMethod = colorMethodType.byEntity;
								copy.Color = overrideColor.Value;
							}
							// A composite curve is not reported whole. Each member curve that
							// passes IsDrawableCurve is cloned into its own entity and given the
							// copy's layer, line type, line weight and line-type scale.
							CompositeCurve composite = copy as CompositeCurve;
							if (composite != null)
							{
								foreach (ICurve curve in composite.CurveList.Where(new Func<ICurve, bool>(DelegateCache.Instance.IsDrawableCurve)))
								{
									Entity part = (Entity)((Entity)curve).Clone();
									part.LayerName = copy.LayerName;
									part.LineTypeName = copy.LineTypeName;
									part.LineTypeMethod = copy.LineTypeMethod;
									part.LineWeight = copy.LineWeight;
									part.LineWeightMethod = copy.LineWeightMethod;
									part.LineTypeScale = copy.LineTypeScale;
									blockEntities.Add(part);
								}
								// continue skips the LinearPath and plain-entity handling, so the
								// composite itself is never added.
								continue;
							}
							LinearPath path = copy as LinearPath;
							if (path != null)
							{
								// A path with n vertices becomes n-1 lines joining consecutive
								// vertices; four vertices give three lines, and a single vertex
								// gives none. The Line constructor takes only X and Y, so Z is
								// dropped.
								for (int v = 0; v < path.Vertices.Length - 1; v++)
								{
									Line segmentLine = new Line(path.Vertices[v].X, path.Vertices[v].Y, path.Vertices[v + 1].X, path.Vertices[v + 1].Y);
									segmentLine.LayerName = copy.LayerName;
									segmentLine.LineTypeName = copy.LineTypeName;
									segmentLine.LineTypeScale = copy.LineTypeScale;
									segmentLine.LineWeight = copy.LineWeight;
									segmentLine.Color = copy.Color;
									segmentLine.ColorMethod = copy.ColorMethod;
									segmentLine.LineTypeMethod = copy.LineTypeMethod;
									segmentLine.LineWeightMethod = copy.LineWeightMethod;
									blockEntities.Add(segmentLine);
								}
							}
							else
							{
								// Any other entity type is added as the transformed copy itself.
								blockEntities.Add(copy);
							}
						}

						// Each entity is matched in the order Line, Arc, Circle, EllipticalArc,
						// MultilineText, Text. Every branch before the last ends in continue, so
						// an entity is reported only by the first test it passes. Entities of
						// other types produce no record.
						foreach (Entity entity in blockEntities)
						{
							// The filter object holds the line, so its MatchesLayer method can
							// search the block's layers against that line.
							LineFilter lineFilter = new LineFilter();
							lineFilter.Line = entity as Line;
							if (lineFilter.Line != null)
							{
								// A layer is looked up only when the entity names one. A name with
								// no match in the block is skipped, and the entity is still
								// reported.
								if (lineFilter.Line.LayerName != null)
								{
									Layer layer = block.GetLayers().Where(new Func<Layer, bool>(lineFilter.MatchesLayer)).FirstOrDefault();
									if (layer != null)
									{
										// This fills the dictionary that the layer section writes
										// after all stories are done.
										layers[layer.Name] = layer;
									}
								}
								// A line record holds the type line, then whatever GetProps adds
								// for the entity, then the start and end X and Y. Coordinates here
								// are unrounded, unlike the one-decimal hatch values and the
								// four-decimal level values.
								ElementGroup lineProps = new ElementGroup(blockSection, Array.Empty<ReportLine>());
								new ReportLine(StringDecoder.GetString(994810521), lineProps, new object[] { StringDecoder.GetString(994800927) });
								this.GetProps(lineProps, entity, true);
								new ReportLine(StringDecoder.GetString(994810514), lineProps, new object[] { lineFilter.Line.StartPoint.X });
								new ReportLine(StringDecoder.GetString(994810533), lineProps, new object[] { lineFilter.Line.StartPoint.Y });
								new ReportLine(StringDecoder.GetString(994810556), lineProps, new object[] { lineFilter.Line.EndPoint.X });
								new ReportLine(StringDecoder.GetString(994810551), lineProps, new object[] { lineFilter.Line.EndPoint.Y });
								continue;
							}

							ArcFilter arcFilter = new ArcFilter();
							arcFilter.TargetArc = entity as Arc;
							if (arcFilter.TargetArc != null)
							{
								Arc arc = arcFilter.TargetArc;
								if (arc.LayerName != null)
								{
									Layer layer = block.GetLayers().Where(new Func<Layer, bool>(arcFilter.MatchesArcLayer)).FirstOrDefault();
									if (layer != null)
									{
										layers[layer.Name] = layer;
									}
								}
								ElementGroup arcProps = new ElementGroup(blockSection, Array.Empty<ReportLine>());
								// The type value depends on IsCircle, so a full-circle Arc is
								// labelled with the same value as a Circle. A full-circle Arc also
								// skips the angle and endpoint lines below.
								new ReportLine(StringDecoder.GetString(994810521), arcProps, new object[]
								{
									arc.IsCircle ? StringDecoder.GetString(994800912) : StringDecoder.GetString(994800935)
								});
								this.GetProps(arcProps, entity, true);
								new ReportLine(StringDecoder.GetString(994811214), arcProps, new object[] { arc.Radius });
								new ReportLine(StringDecoder.GetString(994811229), arcProps, new object[] { arc.Center.X });
								new ReportLine(StringDecoder.GetString(994811220), arcProps, new object[] { arc.Center.Y });
								if (!arc.IsCircle)
								{
									// Start and end angles are measured from the centre with Atan2
									// and converted to degrees in the range −180 to 180. For
									// example, centre (0, 0) with start point (0, 5) gives 90, and
									// end point (−5, 0) gives 180.
									double startAngle = Math.Atan2(arc.StartPoint.Y - arc.Center.Y, arc.StartPoint.X - arc.Center.X) * 180.0 / Math.PI;
									double endAngle = Math.Atan2(arc.EndPoint.Y - arc.Center.Y, arc.EndPoint.X - arc.Center.X) * 180.0 / Math.PI;
									new ReportLine(StringDecoder.GetString(994811190), arcProps, new object[] { arc.AngleInDegrees });
									new ReportLine(StringDecoder.GetString(994810514), arcProps, new object[] { arc.StartPoint.X });
									new ReportLine(StringDecoder.GetString(994810533), arcProps, new object[] { arc.StartPoint.Y });
									new ReportLine(StringDecoder.GetString(994801954), arcProps, new object[] { arc.MidPoint.X });
									new ReportLine(StringDecoder.GetString(994801975), arcProps, new object[] { arc.MidPoint.Y });
									new ReportLine(StringDecoder.GetString(994810556), arcProps, new object[] { arc.EndPoint.X });
									new ReportLine(StringDecoder.GetString(994810551), arcProps, new object[] { arc.EndPoint.Y });
									new ReportLine(StringDecoder.GetString(994811232), arcProps, new object[] { startAngle });
									new ReportLine(StringDecoder.GetString(994811146), arcProps, new object[] { endAngle });
								}
								continue;
							}

							Circle circle = entity as Circle;
							if (circle != null)
							{
								if (circle.LayerName != null)
								{
									// Circles match layers by exact name equality in an inline
									// lambda instead of a filter object.
									Layer layer = block.GetLayers().Where((Layer b) => b.Name == circle.LayerName).FirstOrDefault();
									if (layer != null)
									{
										layers[layer.Name] = layer;
									}
								}
								ElementGroup circleProps = new ElementGroup(blockSection, Array.Empty<ReportLine>());
								new ReportLine(StringDecoder.GetString(994810521), circleProps, new object[] { StringDecoder.GetString(994800912) });
								this.GetProps(circleProps, entity, true);
								new ReportLine(StringDecoder.GetString(994811214), circleProps, new object[] { circle.Radius });
								new ReportLine(StringDecoder.GetString(994811229), circleProps, new object[] { circle.Center.X });
								new ReportLine(StringDecoder.GetString(994811220), circleProps, new object[] { circle.Center.Y });
								continue;
							}

							// Elliptical arcs write both radii, the angle, the tangent directions,
							// the centre and the endpoints.
							ArcLayerFilter ellipseFilter = new ArcLayerFilter();
							ellipseFilter.Arc = entity as EllipticalArc;
							if (ellipseFilter.Arc != null)
							{
								EllipticalArc ellipticalArc = ellipseFilter.Arc;
								if (ellipticalArc.LayerName != null)
								{
									Layer layer = block.GetLayers().Where(new Func<Layer, bool>(ellipseFilter.MatchesLayerName)).FirstOrDefault();
									if (layer != null)
									{
										layers[layer.Name] = layer;
									}
								}
								ElementGroup ellipseProps = new ElementGroup(blockSection, Array.Empty<ReportLine>());
								new ReportLine(StringDecoder.GetString(994810521), ellipseProps, new object[] { StringDecoder.GetString(994800953) });
								this.GetProps(ellipseProps, entity, true);
								new ReportLine(StringDecoder.GetString(994811154), ellipseProps, new object[] { ellipticalArc.RadiusX });
								new ReportLine(StringDecoder.GetString(994811168), ellipseProps, new object[] { ellipticalArc.RadiusY });
								new ReportLine(StringDecoder.GetString(994811190), ellipseProps, new object[] { ellipticalArc.AngleInDegrees });
								// AngleInXY is written as returned, without the degree conversion
								// the text branches apply to their rotation.
								new ReportLine(StringDecoder.GetString(994811357), ellipseProps, new object[] { ellipticalArc.StartTangent.AngleInXY });
								new ReportLine(StringDecoder.GetString(994811372), ellipseProps, new object[] { ellipticalArc.EndTangent.AngleInXY });
								new ReportLine(StringDecoder.GetString(994811229), ellipseProps, new object[] { ellipticalArc.Center.X });
								new ReportLine(StringDecoder.GetString(994811220), ellipseProps, new object[] { ellipticalArc.Center.Y });
								new ReportLine(StringDecoder.GetString(994810514), ellipseProps, new object[] { ellipticalArc.StartPoint.X });
								new ReportLine(StringDecoder.GetString(994810533), ellipseProps, new object[] { ellipticalArc.StartPoint.Y });
								new ReportLine(StringDecoder.GetString(994810556), ellipseProps, new object[] { ellipticalArc.EndPoint.X });
								new ReportLine(StringDecoder.GetString(994810551), ellipseProps, new object[] { ellipticalArc.EndPoint.Y });
								continue;
							}

							MultilineTextFilter multilineFilter = new MultilineTextFilter();
							multilineFilter.Text = entity as MultilineText;
							if (multilineFilter.Text != null)
							{
								MultilineText multilineText = multilineFilter.Text;
								if (multilineText.LayerName != null)
								{
									Layer layer = block.GetLayers().Where(new Func<Layer, bool>(multilineFilter.IsSameLayerAsText)).FirstOrDefault();
									if (layer != null)
									{
										layers[layer.Name] = layer;
									}
								}
								// Text styles are gathered like layers, only when a style name is
								// set and found among the block's text styles. They feed the style
								// section written after the block pass.
								if (multilineText.StyleName != null)
								{
									TextStyle style = block.GetTextStyles().Where(new Func<TextStyle, bool>(multilineFilter.IsSameStyleAsText)).FirstOrDefault();
									if (style != null)
									{
										textStyles[style.Name] = style;
									}
								}
								// Rotation is the angle of the text plane's X axis in the XY
								// plane, turned into degrees. An axis along +Y gives π/2, written
								// as 90.
								double textRotation = multilineText.Plane.AxisX.AngleInXY * 180.0 / Math.PI;
								ElementGroup multilineProps = new ElementGroup(blockSection, Array.Empty<ReportLine>());
								new ReportLine(StringDecoder.GetString(994810521), multilineProps, new object[] { StringDecoder.GetString(994801093) });
								this.GetProps(multilineProps, entity, true);
								new ReportLine(StringDecoder.GetString(994811389), multilineProps, new object[] { multilineText.TextString });
								new ReportLine(StringDecoder.GetString(994810514), multilineProps, new object[] { multilineText.InsertionPoint.X });
								new ReportLine(StringDecoder.GetString(994810533), multilineProps, new object[] { multilineText.InsertionPoint.Y });
								new ReportLine(StringDecoder.GetString(994811276), multilineProps, new object[] { textRotation });
								new ReportLine(StringDecoder.GetString(994811264), multilineProps, new object[] { multilineText.Alignment.ToString() });
								new ReportLine(StringDecoder.GetString(994811280), multilineProps, new object[] { multilineText.Height });
								new ReportLine(StringDecoder.GetString(994807373), multilineProps, new object[] { multilineText.Width });
								// Simplify, UpsideDown and Wrap are each written as one of two
								// fixed strings, picked by the flag.
								new ReportLine(StringDecoder.GetString(994810959), multilineProps, new object[]
								{
									multilineText.Simplify ? StringDecoder.GetString(994799370) : StringDecoder.GetString(994802120)
								});
								new ReportLine(StringDecoder.GetString(994810972), multilineProps, new object[]
								{
									multilineText.UpsideDown ? StringDecoder.GetString(994799370) : StringDecoder.GetString(994802120)
								});
								new ReportLine(StringDecoder.GetString(994810976), multilineProps, new object[] { multilineText.StyleName });
								new ReportLine(StringDecoder.GetString(994811303), multilineProps, new object[] { multilineText.LineSpaceDistance });
								new ReportLine(StringDecoder.GetString(994810991), multilineProps, new object[]
								{
									multilineText.Wrap ? StringDecoder.GetString(994799370) : StringDecoder.GetString(994802120)
								});
								continue;
							}

							// Plain text is the last test, so it needs no continue. It writes the
							// multiline fields except width, line spacing and wrap.
							TextFilter textFilter = new TextFilter();
							textFilter.TargetText = entity as Text;
							if (textFilter.TargetText != null)
							{
								Text text = textFilter.TargetText;
								if (text.LayerName != null)
								{
									Layer layer = block.GetLayers().Where(new Func<Layer, bool>(textFilter.MatchesTextLayer)).FirstOrDefault();
									if (layer != null)
									{
										layers[layer.Name] = layer;
									}
								}
								if (text.StyleName != null)
								{
									TextStyle style = block.GetTextStyles().Where(new Func<TextStyle, bool>(textFilter.MatchesTextStyle)).FirstOrDefault();
									if (style != null)
									{
										textStyles[style.Name] = style;
									}
								}
								double textRotation = text.Plane.AxisX.AngleInXY * 180.0 / Math.PI;
								ElementGroup textProps = new ElementGroup(blockSection, Array.Empty<ReportLine>());
								new ReportLine(StringDecoder.GetString(994810521), textProps, new object[] { StringDecoder.GetString(994807991) });
								this.GetProps(textProps, entity, true);
								new ReportLine(StringDecoder.GetString(994811389), textProps, new object[] { text.TextString });
								new ReportLine(StringDecoder.GetString(994810514), textProps, new object[] { text.InsertionPoint.X });
								new ReportLine(StringDecoder.GetString(994810533), textProps, new object[] { text.InsertionPoint.Y });
								new ReportLine(StringDecoder.GetString(994811276), textProps, new object[] { textRotation });
								new ReportLine(StringDecoder.GetString(994811264), textProps, new object[] { text.Alignment.ToString() });
								new ReportLine(StringDecoder.GetString(994811280), textProps, new object[] { text.Height });
								new ReportLine(StringDecoder.GetString(994810959), textProps, new object[]
								{
									text.Simplify ? StringDecoder.GetString(994799370) : StringDecoder.GetString(994802120)
								});
								new ReportLine(StringDecoder.GetString(994810972), textProps, new object[]
								{
									text.UpsideDown ? StringDecoder.GetString(994799370) : StringDecoder.GetString(994802120)
								});
								new ReportLine(StringDecoder.GetString(994810976), textProps, new object[] { text.StyleName });
							}
						}
					}
				}
			}

			// Written after the block pass because textStyles is filled only there. Styles come
			// out in the dictionary's enumeration order.
			ScriptSection styleSection = new ScriptSection(StringDecoder.GetString(994810433), report, 2);
			foreach (TextStyle textStyle in textStyles.Values)
			{
				ElementGroup styleProps = new ElementGroup(styleSection, Array.Empty<ReportLine>());
				// A null name, file name or font family is replaced by the same fixed fallback
				// string, so every record has three string values.
				new ReportLine(StringDecoder.GetString(994820160), styleProps, new object[]
				{
					(textStyle.Name != null) ? textStyle.Name : StringDecoder.GetString(994823885)
				});
				new ReportLine(StringDecoder.GetString(994802115), styleProps, new object[]
				{
					(textStyle.FileName != null) ? textStyle.FileName : StringDecoder.GetString(994823885)
				});
				new ReportLine(StringDecoder.GetString(994802128), styleProps, new object[]
				{
					(textStyle.FontFamilyName != null) ? textStyle.FontFamilyName : StringDecoder.GetString(994823885)
				});
				new ReportLine(StringDecoder.GetString(994802175), styleProps, new object[] { textStyle.WidthFactor });
				new ReportLine(StringDecoder.GetString(994802057), styleProps, new object[] { textStyle.Style.ToString() });
			}

			// Layers get the same treatment. Their name fallback is shared with styles, but a null
			// line type name gets a different fallback string.
			ScriptSection layerSection = new ScriptSection(StringDecoder.GetString(994810391), report, 2);
			foreach (Layer layer in layers.Values)
			{
				ElementGroup layerProps = new ElementGroup(layerSection, Array.Empty<ReportLine>());
				new ReportLine(StringDecoder.GetString(994820160), layerProps, new object[]
				{
					(layer.Name != null) ? layer.Name : StringDecoder.GetString(994823885)
				});
				new ReportLine(StringDecoder.GetString(994811126), layerProps, new object[]
				{
					(layer.LineTypeName != null) ? layer.LineTypeName : StringDecoder.GetString(994802077)
				});
				new ReportLine(StringDecoder.GetString(994811060), layerProps, new object[] { layer.LineWeight });
				// The layer colour is split into four lines (A, R, G, B), each holding a byte.
				new ReportLine(StringDecoder.GetString(994811729), layerProps, new object[] { layer.Color.A });
				new ReportLine(StringDecoder.GetString(994811748), layerProps, new object[] { layer.Color.R });
				new ReportLine(StringDecoder.GetString(994811771), layerProps, new object[] { layer.Color.G });
				new ReportLine(StringDecoder.GetString(994811662), layerProps, new object[] { layer.Color.B });
			}

			// Annotation geometry for the first story is reported here, drawn through an
			// off-screen view context.
			ScriptSection modelSection = new ScriptSection(StringDecoder.GetString(994810510), report, 0);
			// The context is configured before any graphic uses it. Viewports[0] is indexed only
			// after InitializeViewports, and the grid is added, created with the control, then
			// hidden. The context is later handed to PathLabelGraphic and DimensionOperation.
			App.Views.AnalysisContext context = new App.Views.AnalysisContext();
			AnalysisDrawing.EnsureStandardSymbols(context);
			context.InitializeViewports();
			context.Viewports[0].Grids.Add(new Grid());
			// The control gets a fixed 2000 by 2000 size before CreateControl, with a perspective
			// camera and a zoom fit applied afterwards.
			context.Size = new System.Drawing.Size(2000, 2000);
			context.CreateControl();
			context.GetGrid().Visible = false;
			context.SetView((viewType)4);
			context.Camera.ProjectionMode = devDept.Graphics.projectionType.Perspective;
			context.AdjustNearAndFarPlanes();
			context.ZoomFit();
			context.PrepareView();
			context.Invalidate();
			context.Entities.UpdateBoundingBox();

			// Collects every entity produced for the story's contours and openings. They are all
			// written in one pass after this loop.
			List<Entity> annotationEntities = new List<Entity>();
			// Uses only the first story, so MBuilding must have at least one story; First throws
			// on an empty sequence.
			FrameAnalysis firstStory = MBuilding.GetItems().First();
			foreach (ColumnDrawingBase step in firstStory.Model.GetSource().OrderedSteps)
			{
				IEnumerable<ContourPath> contours;
				IEnumerable<Segment2D> openings;
				// GetSegments fills both collections through out parameters. Contours are then
				// enumerated directly, and openings are checked for null before use.
				step.GetSegments(firstStory, out contours, out openings);
				// Open contours are skipped, and only closed ones get a path label graphic.
				foreach (ContourPath contour in contours.Where((ContourPath b) => b.IsClosed()))
				{
					Point3D[] points = contour.GetOffsetPoints(firstStory.Spec, 0.0);
					points = points.Select(new Func<Point3D, Point3D>(DelegateCache.Instance.ScalePoint)).ToArray();
					// Boundary segments are scaled by 0.01 on both ends here. For example, (250,
					// 400)–(300, 400) becomes (2.5, 4.0)–(3.0, 4.0). Points and inner segments are
					// mapped through the cached ScalePoint and ScaleSegment delegates instead.
					Segment2D[] boundary = contour.GetBoundarySegments(firstStory.Spec).Select((Segment2D b) => new Segment2D(0.01 * b.P0.X, 0.01 * b.P0.Y, 0.01 * b.P1.X, 0.01 * b.P1.Y)).ToArray();
					Segment2D[] inner = contour.GetSegmentLists()[firstStory.Spec].Select(new Func<Segment2D, Segment2D>(DelegateCache.Instance.ScaleSegment)).ToArray();
					// Item2 of ClassifyItems holds the entities that are styled and collected
					// here.
					foreach (Entity entity in new PathLabelGraphic(null, context, points, boundary, inner, 0.0, contour.GetKey(), System.Drawing.Color.Black, false, true, 0.0, contour).ClassifyItems(new ViewDisplayState(), MBuilding).Item2)
					{
						// A fixed ARGB colour is stored, but colour and line weight are set to
						// byLayer, with the weight stored as 0.2.
						entity.Color = System.Drawing.Color.FromArgb(255, 16, 85, 136);
						entity.ColorMethod = colorMethodType.byLayer;
						entity.LineWeightMethod = colorMethodType.byLayer;
						entity.LineWeight = 0.2f;
						// The comparison is case-insensitive through ToLower. A line type other
						// than the fixed name moves the entity to Text11, a missing line type
						// moves it to Text10, and a matching line type keeps its current layer.
						if (entity.LineTypeName != null && entity.LineTypeName.ToLower() != StringDecoder.GetString(994802092))
						{
							entity.LayerName = labels.Text11;
						}
						else if (entity.LineTypeName == null)
						{
							entity.LayerName = labels.Text10;
						}
						Text text = entity as Text;
						if (text != null)
						{
							text.StyleName = AnalysisDrawing.TextStyleName;
						}
						// A LinearPath is replaced by its lines. Each line keeps the path's
						// line-type scale and the layer chosen above, and the path itself is not
						// added.
						LinearPath linearPath = entity as LinearPath;
						if (linearPath != null)
						{
							foreach (Line line in linearPath.ConvertToLines())
							{
								line.LineTypeScale = linearPath.LineTypeScale;
								line.LayerName = entity.LayerName;
								annotationEntities.Add(line);
							}
						}
						else
						{
							annotationEntities.Add(entity);
						}
					}
				}
				if (openings != null)
				{
					foreach (Segment2D opening in openings)
					{
						// Opening endpoints get the same 0.01 scaling, with Z set to 0, before a
						// dimension graphic is built between them.
						Point3D start = new Point3D(0.01 * opening.P0.X, 0.01 * opening.P0.Y, 0.0);
						Point3D end = new Point3D(0.01 * opening.P1.X, 0.01 * opening.P1.Y, 0.0);
						foreach (Entity entity in new DimensionOperation(null, context, start, end, context, 0.0, true, 0.0).ClassifyItems(new ViewDisplayState(), MBuilding).Item2)
						{
							entity.Color = System.Drawing.Color.FromArgb(255, 16, 85, 136);
							entity.ColorMethod = colorMethodType.byLayer;
							entity.LineWeightMethod = colorMethodType.byLayer;
							entity.LineWeight = 0.2f;
							// Every dimension entity goes on Text10, whatever its line type.
							entity.LayerName = labels.Text10;
							Text text = entity as Text;
							if (text != null)
							{
								text.StyleName = AnalysisDrawing.TextStyleName;
							}
							annotationEntities.Add(entity);
						}
					}
				}
			}

			// The colour, weight and text style are applied again to every collected entity. Lines
			// split from LinearPaths got only scale and layer above, so they pick up these values
			// here.
			foreach (Entity entity in annotationEntities)
			{
				entity.Color = System.Drawing.Color.FromArgb(255, 16, 85, 136);
				entity.ColorMethod = colorMethodType.byLayer;
				entity.LineWeightMethod = colorMethodType.byLayer;
				entity.LineWeight = 0.2f;
				Text styledText = entity as Text;
				if (styledText != null)
				{
					styledText.StyleName = AnalysisDrawing.TextStyleName;
				}

				// This dispatch mirrors the block pass but adds a HatchRegion case. It records no
				// layers or styles, so these entities add nothing to the style or layer sections.
				Line line = entity as Line;
				if (line != null)
				{
					ElementGroup lineProps = new ElementGroup(modelSection, Array.Empty<ReportLine>());
					new ReportLine(StringDecoder.GetString(994810521), lineProps, new object[] { StringDecoder.GetString(994800927) });
					this.GetProps(lineProps, entity, true);
					new ReportLine(StringDecoder.GetString(994810514), lineProps, new object[] { line.StartPoint.X });
					new ReportLine(StringDecoder.GetString(994810533), lineProps, new object[] { line.StartPoint.Y });
					new ReportLine(StringDecoder.GetString(994810556), lineProps, new object[] { line.EndPoint.X });
					new ReportLine(StringDecoder.GetString(994810551), lineProps, new object[] { line.EndPoint.Y });
					continue;
				}

				Arc arc = entity as Arc;
				if (arc != null)
				{
					ElementGroup arcProps = new ElementGroup(modelSection, Array.Empty<ReportLine>());
					new ReportLine(StringDecoder.GetString(994810521), arcProps, new object[]
					{
						arc.IsCircle ? StringDecoder.GetString(994800912) : StringDecoder.GetString(994800935)
					});
					this.GetProps(arcProps, entity, true);
					new ReportLine(StringDecoder.GetString(994811214), arcProps, new object[] { arc.Radius });
					new ReportLine(StringDecoder.GetString(994811229), arcProps, new object[] { arc.Center.X });
					new ReportLine(StringDecoder.GetString(994811220), arcProps, new object[] { arc.Center.Y });
					if (!arc.IsCircle)
					{
						double startAngle = Math.Atan2(arc.StartPoint.Y - arc.Center.Y, arc.StartPoint.X - arc.Center.X) * 180.0 / Math.PI;
						double endAngle = Math.Atan2(arc.EndPoint.Y - arc.Center.Y, arc.EndPoint.X - arc.Center.X) * 180.0 / Math.PI;
						new ReportLine(StringDecoder.GetString(994811190), arcProps, new object[] { arc.AngleInDegrees });
						new ReportLine(StringDecoder.GetString(994810514), arcProps, new object[] { arc.StartPoint.X });
						new ReportLine(StringDecoder.GetString(994810533), arcProps, new object[] { arc.StartPoint.Y });
						new ReportLine(StringDecoder.GetString(994801954), arcProps, new object[] { arc.MidPoint.X });
						new ReportLine(StringDecoder.GetString(994801975), arcProps, new object[] { arc.MidPoint.Y });
						new ReportLine(StringDecoder.GetString(994810556), arcProps, new object[] { arc.EndPoint.X });
						new ReportLine(StringDecoder.GetString(994810551), arcProps, new object[] { arc.EndPoint.Y });
						new ReportLine(StringDecoder.GetString(994811232), arcProps, new object[] { startAngle });
						new ReportLine(StringDecoder.GetString(994811146), arcProps, new object[] { endAngle });
					}
					continue;
				}

				Circle circle = entity as Circle;
				if (circle != null)
				{
					ElementGroup circleProps = new ElementGroup(modelSection, Array.Empty<ReportLine>());
					new ReportLine(StringDecoder.GetString(994810521), circleProps, new object[] { StringDecoder.GetString(994800912) });
					this.GetProps(circleProps, entity, true);
					new ReportLine(StringDecoder.GetString(994811214), circleProps, new object[] { circle.Radius });
					new ReportLine(StringDecoder.GetString(994811229), circleProps, new object[] { circle.Center.X });
					new ReportLine(StringDecoder.GetString(994811220), circleProps, new object[] { circle.Center.Y });
					// Circles here get one extra line with a fixed value. A filled circle below
					// writes the same key with a different value, which tells the two apart.
					new ReportLine(StringDecoder.GetString(994811247), circleProps, new object[] { StringDecoder.GetString(994828774) });
					continue;
				}

				// A hatch region is reported only when its first contour is a Circle, as a circle
				// record with the filled marker. Otherwise it falls through the remaining tests
				// and writes nothing. ContourList.First throws if the region has no contours.
				devDept.Eyeshot.Translators.HatchRegion hatchRegion = entity as devDept.Eyeshot.Translators.HatchRegion;
				if (hatchRegion != null)
				{
					Circle filledCircle = hatchRegion.ContourList.First() as Circle;
					if (filledCircle != null)
					{
						ElementGroup filledProps = new ElementGroup(modelSection, Array.Empty<ReportLine>());
						new ReportLine(StringDecoder.GetString(994810521), filledProps, new object[] { StringDecoder.GetString(994800912) });
						this.GetProps(filledProps, entity, true);
						new ReportLine(StringDecoder.GetString(994811214), filledProps, new object[] { filledCircle.Radius });
						new ReportLine(StringDecoder.GetString(994811229), filledProps, new object[] { filledCircle.Center.X });
						new ReportLine(StringDecoder.GetString(994811220), filledProps, new object[] { filledCircle.Center.Y });
						new ReportLine(StringDecoder.GetString(994811247), filledProps, new object[] { StringDecoder.GetString(994828780) });
						continue;
					}
				}

				EllipticalArc ellipticalArc = entity as EllipticalArc;
				if (ellipticalArc != null)
				{
					ElementGroup ellipseProps = new ElementGroup(modelSection, Array.Empty<ReportLine>());
					new ReportLine(StringDecoder.GetString(994810521), ellipseProps, new object[] { StringDecoder.GetString(994800953) });
					this.GetProps(ellipseProps, entity, true);
					new ReportLine(StringDecoder.GetString(994811154), ellipseProps, new object[] { ellipticalArc.RadiusX });
					new ReportLine(StringDecoder.GetString(994811168), ellipseProps, new object[] { ellipticalArc.RadiusY });
					new ReportLine(StringDecoder.GetString(994811190), ellipseProps, new object[] { ellipticalArc.AngleInDegrees });
					new ReportLine(StringDecoder.GetString(994811357), ellipseProps, new object[] { ellipticalArc.StartTangent.AngleInXY });
					new ReportLine(StringDecoder.GetString(994811372), ellipseProps, new object[] { ellipticalArc.EndTangent.AngleInXY });
					new ReportLine(StringDecoder.GetString(994811229), ellipseProps, new object[] { ellipticalArc.Center.X });
					new ReportLine(StringDecoder.GetString(994811220), ellipseProps, new object[] { ellipticalArc.Center.Y });
					new ReportLine(StringDecoder.GetString(994810514), ellipseProps, new object[] { ellipticalArc.StartPoint.X });
					new ReportLine(StringDecoder.GetString(994810533), ellipseProps, new object[] { ellipticalArc.StartPoint.Y });
					new ReportLine(StringDecoder.GetString(994810556), ellipseProps, new object[] { ellipticalArc.EndPoint.X });
					new ReportLine(StringDecoder.GetString(994810551), ellipseProps, new object[] { ellipticalArc.EndPoint.Y });
					continue;
				}

				MultilineText multilineText = entity as MultilineText;
				if (multilineText != null)
				{
					double textRotation = multilineText.Plane.AxisX.AngleInXY * 180.0 / Math.PI;
					ElementGroup multilineProps = new ElementGroup(modelSection, Array.Empty<ReportLine>());
					new ReportLine(StringDecoder.GetString(994810521), multilineProps, new object[] { StringDecoder.GetString(994801093) });
					this.GetProps(multilineProps, entity, true);
					new ReportLine(StringDecoder.GetString(994811389), multilineProps, new object[] { multilineText.TextString });
					new ReportLine(StringDecoder.GetString(994810514), multilineProps, new object[] { multilineText.InsertionPoint.X });
					new ReportLine(StringDecoder.GetString(994810533), multilineProps, new object[] { multilineText.InsertionPoint.Y });
					new ReportLine(StringDecoder.GetString(994811276), multilineProps, new object[] { textRotation });
					new ReportLine(StringDecoder.GetString(994811264), multilineProps, new object[] { multilineText.Alignment.ToString() });
					new ReportLine(StringDecoder.GetString(994811280), multilineProps, new object[] { multilineText.Height });
					new ReportLine(StringDecoder.GetString(994807373), multilineProps, new object[] { multilineText.Width });
					new ReportLine(StringDecoder.GetString(994810959), multilineProps, new object[]
					{
						multilineText.Simplify ? StringDecoder.GetString(994799370) : StringDecoder.GetString(994802120)
					});
					new ReportLine(StringDecoder.GetString(994810972), multilineProps, new object[]
					{
						multilineText.UpsideDown ? StringDecoder.GetString(994799370) : StringDecoder.GetString(994802120)
					});
					new ReportLine(StringDecoder.GetString(994810976), multilineProps, new object[] { multilineText.StyleName });
					new ReportLine(StringDecoder.GetString(994811303), multilineProps, new object[] { multilineText.LineSpaceDistance });
					new ReportLine(StringDecoder.GetString(994810991), multilineProps, new object[]
					{
						multilineText.Wrap ? StringDecoder.GetString(994799370) : StringDecoder.GetString(994802120)
					});
					continue;
				}

				Text plainText = entity as Text;
				if (plainText != null)
				{
					double textRotation = plainText.Plane.AxisX.AngleInXY * 180.0 / Math.PI;
					ElementGroup textProps = new ElementGroup(modelSection, Array.Empty<ReportLine>());
					new ReportLine(StringDecoder.GetString(994810521), textProps, new object[] { StringDecoder.GetString(994807991) });
					this.GetProps(textProps, entity, true);
					new ReportLine(StringDecoder.GetString(994811389), textProps, new object[] { plainText.TextString });
					new ReportLine(StringDecoder.GetString(994810514), textProps, new object[] { plainText.InsertionPoint.X });
					new ReportLine(StringDecoder.GetString(994810533), textProps, new object[] { plainText.InsertionPoint.Y });
					new ReportLine(StringDecoder.GetString(994811276), textProps, new object[] { textRotation });
					new ReportLine(StringDecoder.GetString(994811264), textProps, new object[] { plainText.Alignment.ToString() });
					new ReportLine(StringDecoder.GetString(994811280), textProps, new object[] { plainText.Height });
					new ReportLine(StringDecoder.GetString(994810959), textProps, new object[]
					{
						plainText.Simplify ? StringDecoder.GetString(994799370) : StringDecoder.GetString(994802120)
					});
					new ReportLine(StringDecoder.GetString(994810972), textProps, new object[]
					{
						plainText.UpsideDown ? StringDecoder.GetString(994799370) : StringDecoder.GetString(994802120)
					});
					new ReportLine(StringDecoder.GetString(994810976), textProps, new object[] { plainText.StyleName });
				}
			}

			// Plan content is written level by level. Each level is one elevation drawn from the
			// item groups and the story elevations.
			ScriptSection framesSection = new ScriptSection(StringDecoder.GetString(994810992), report, 0);
			// Columns are the FramePlanItems whose IsColumn is true. Distinct keeps each item once
			// even if GetAllItemsWithChildren yields it more than once.
			FramePlanItem[] primaryItems = MBuilding.GetAllItemsWithChildren().Where((StructuralMember b) =>
			{
				FramePlanItem item = b as FramePlanItem;
				return item != null && item.IsColumn();
			}).Cast<FramePlanItem>().Distinct().ToArray();
			// Frames set aside (validation flag set) are left out, as the storey's own lists leave them out (!GetValidationFlag()).
			FramePlanItem[] secondaryItems = MBuilding.GetAllItemsWithChildren().Where((StructuralMember b) =>
			{
				// Non-column frames, read through the same cast-and-test pattern as columns.
				FramePlanItem item = b as FramePlanItem;
				return item != null && !item.GetValidationFlag() && !item.IsColumn();
			}).Cast<FramePlanItem>().Distinct().ToArray();
			DynamicValue[] reportedValues = MBuilding.GetAllItemsWithChildren().Where(new Func<StructuralMember, bool>(DelegateCache.Instance.IsReportedDynamicValue)).Cast<DynamicValue>().Distinct().ToArray();
			// A value counts as capped only when IsCapped is true and it has an active finish.
			// GetFinish is called twice, once for the null test and once for IsActive.
			DynamicValue[] cappedValues = MBuilding.GetAllItemsWithChildren().Where((StructuralMember b) =>
			{
				DynamicValue value = b as DynamicValue;
				return value != null && value.IsCapped() && value.GetFinish() != null && value.GetFinish().IsActive();
			}).Cast<DynamicValue>().Distinct().ToArray();
			RegionProfile[] profiles = MBuilding.GetAllItemsWithChildren().Where((StructuralMember b) => b is RegionProfile).Cast<RegionProfile>().Distinct().ToArray();
			HatchFill[] fills = MBuilding.GetAllItemsWithChildren().Where((StructuralMember b) => b is HatchFill).Cast<HatchFill>().Distinct().ToArray();
			BoundedGeometryItem[] boundedItems = MBuilding.GetAllItemsWithChildren().Where(new Func<StructuralMember, bool>(DelegateCache.Instance.IsBoundedGeometryItem)).Cast<BoundedGeometryItem>().Distinct().ToArray();

			// Story elevations are sorted ascending. The MinZ and TopZ lookups below take the last
			// and first matches from this order.
			double[] storyElevations = MBuilding.GetItems().Select(new Func<FrameAnalysis, double>(DelegateCache.Instance.GetStoryElevation)).OrderBy(new Func<double, double>(DelegateCache.Instance.SortValue)).ToArray();
			IGrouping<double, FramePlanItem>[] primaryGroups = primaryItems.GroupBy(new Func<FramePlanItem, double>(DelegateCache.Instance.GetPrimaryElevation)).ToArray();
			// Grouping keys round Z up to the next tenth. For example, 3.01 gives Ceiling(30.1)/10
			// = 3.1, while 3.0 stays 3.0. Each element needs a start point or at least one point
			// for this.
			IGrouping<double, FramePlanItem>[] secondaryGroups = secondaryItems.GroupBy((FramePlanItem b) => Math.Ceiling(b.GetStartPoint().Z * 10.0) / 10.0).ToArray();
			IGrouping<double, DynamicValue>[] valueGroups = reportedValues.GroupBy(new Func<DynamicValue, double>(DelegateCache.Instance.GetDynamicValueElevation)).ToArray();
			IGrouping<double, DynamicValue>[] cappedGroups = cappedValues.GroupBy((DynamicValue b) => Math.Ceiling(b.GetPointList()[0].Z * 10.0) / 10.0).ToArray();
			IGrouping<double, RegionProfile>[] profileGroups = profiles.GroupBy((RegionProfile b) => Math.Ceiling(b.GetPointList()[0].Z * 10.0) / 10.0).ToArray();
			IGrouping<double, HatchFill>[] fillGroups = fills.GroupBy(new Func<HatchFill, double>(DelegateCache.Instance.GetHatchFillElevation)).ToArray();
			IGrouping<double, BoundedGeometryItem>[] boundedGroups = boundedItems.GroupBy(new Func<BoundedGeometryItem, double>(DelegateCache.Instance.GetBoundedItemElevation)).ToArray();

			// The set of levels is every group key from every item kind plus every story
			// elevation, with duplicates removed, in ascending order. An elevation carrying any
			// item or any story gets a pass.
			double[] elevations = primaryGroups.Select(new Func<IGrouping<double, FramePlanItem>, double>(DelegateCache.Instance.GetPrimaryGroupKey))
				.Concat(boundedGroups.Select((IGrouping<double, BoundedGeometryItem> b) => b.Key))
				.Concat(secondaryGroups.Select(new Func<IGrouping<double, FramePlanItem>, double>(DelegateCache.Instance.GetSecondaryGroupKey)))
				.Concat(valueGroups.Select((IGrouping<double, DynamicValue> b) => b.Key))
				.Concat(profileGroups.Select((IGrouping<double, RegionProfile> b) => b.Key))
				.Concat(fillGroups.Select(new Func<IGrouping<double, HatchFill>, double>(DelegateCache.Instance.GetHatchGroupKey)))
				.Concat(storyElevations)
				.Distinct()
				.OrderBy((double b) => b)
				.ToArray();

			// Since story elevations are included and a story was required earlier, elevations has
			// at least one entry.
			double lowestElevation = elevations.First();
			foreach (double elevation in elevations)
			{
				// ElevationLevel holds the threshold, and its predicates pick the matching group
				// of each kind for this level.
				ElevationLevel level = new ElevationLevel();
				level.Threshold = elevation;
				ElevationFilter filter = new ElevationFilter();
				filter.Settings = level;
				// Only the lowest level gets a MaxZ of threshold + 2.0; every other level uses the
				// threshold itself.
				filter.MaxZ = (filter.Settings.Threshold == lowestElevation) ? (filter.Settings.Threshold + 2.0) : filter.Settings.Threshold;
				// MinZ and TopZ come from the sorted story elevations through the level's
				// predicates. When nothing matches, LastOrDefault and FirstOrDefault give 0.0.
				filter.MinZ = storyElevations.Where(new Func<double, bool>(filter.Settings.IsBelowThreshold)).LastOrDefault();
				filter.TopZ = storyElevations.Where(new Func<double, bool>(filter.Settings.IsAtOrAboveThreshold)).FirstOrDefault();
				// MinZ is capped at TopZ. For example, if no story passes the upper predicate,
				// TopZ is 0.0 and any positive MinZ is reset to 0.0.
				if (filter.MinZ >= filter.TopZ)
				{
					filter.MinZ = filter.TopZ;
				}
				// If no story passes the predicate, the last story is used, so the label line
				// below always has a story.
				FrameAnalysis levelStory = MBuilding.GetItems().Where(new Func<FrameAnalysis, bool>(filter.Settings.IsMeasureAtOrAboveThreshold)).FirstOrDefault();
				if (levelStory == null)
				{
					levelStory = MBuilding.GetItems().Last();
				}
				ElementGroup levelProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
				new ReportLine(StringDecoder.GetString(994811079), levelProps, new object[] { filter.Settings.Threshold });
				new ReportLine(StringDecoder.GetString(994818957), levelProps, new object[] { levelStory.GetSpecLabel() });

				// Three maps keyed by the profile step depth or fill density. Key 5.0 is seeded in
				// all three, so offsets[5.0] and merged[5.0] reads below never miss even when no
				// profile uses that depth.
				Dictionary<double, List<Region>> regions = new Dictionary<double, List<Region>>();
				Dictionary<double, List<Region>> outlines = new Dictionary<double, List<Region>>();
				Dictionary<double, List<(Region, double)>> offsets = new Dictionary<double, List<(Region, double)>>();
				regions[5.0] = new List<Region>();
				outlines[5.0] = new List<Region>();
				offsets[5.0] = new List<(Region, double)>();

				IGrouping<double, RegionProfile> profileGroup = profileGroups.Where(new Func<IGrouping<double, RegionProfile>, bool>(filter.Settings.KeyMatchesKy)).FirstOrDefault();
				if (profileGroup != null)
				{
					foreach (RegionProfile profile in profileGroup)
					{
						// Profiles at depth 5.0 with offset tooling go to offsets as (outer
						// region, lead-in). Outline patterns at any other depth go to outlines
						// with all their source regions. Every remaining profile, including an
						// outline pattern at 5.0, adds its outer region to regions.
						if (profile.stepDepth == 5.0 && profile.tooling.Kind == ArgKind.Offset)
						{
							List<(Region, double)> offsetList;
							// Each branch uses TryGetValue and either appends to the existing list
							// or creates and stores a new one, so several profiles at one depth
							// share a list.
							if (offsets.TryGetValue(profile.stepDepth, out offsetList))
							{
								offsetList.Add((profile.outerRegion, profile.leadIn));
							}
							else
							{
								offsetList = new List<(Region, double)>();
								offsetList.Add((profile.outerRegion, profile.leadIn));
								offsets[profile.stepDepth] = offsetList;
							}
						}
						else if (profile.pattern.Kind == PatternKind.Outline && profile.stepDepth != 5.0)
						{
							List<Region> outlineList;
							if (outlines.TryGetValue(profile.stepDepth, out outlineList))
							{
								foreach (Region source in profile.sourceRegions)
								{
									outlineList.Add(source);
								}
							}
							else
							{
								outlineList = new List<Region>();
								foreach (Region source in profile.sourceRegions)
								{
									outlineList.Add(source);
								}
								outlines[profile.stepDepth] = outlineList;
							}
						}
						else
						{
							List<Region> regionList;
							if (regions.TryGetValue(profile.stepDepth, out regionList))
							{
								regionList.Add(profile.outerRegion);
							}
							else
							{
								regionList = new List<Region>();
								regionList.Add(profile.outerRegion);
								regions[profile.stepDepth] = regionList;
							}
						}
					}
				}

				IGrouping<double, HatchFill> fillGroup = fillGroups.Where(new Func<IGrouping<double, HatchFill>, bool>(filter.Settings.KeyMatchesSo)).FirstOrDefault();
				if (fillGroup != null)
				{
					foreach (HatchFill fill in fillGroup)
					{
						List<Region> regionList;
						// Fills add every region of each of their entries under the fill's
						// Density. A fill whose density equals a profile depth joins that depth's
						// list.
						if (regions.TryGetValue(fill.Density, out regionList))
						{
							foreach (RegionEntry entry in fill.Regions)
							{
								regionList.Add(entry.GetRegion());
							}
						}
						else
						{
							regionList = new List<Region>();
							foreach (RegionEntry entry in fill.Regions)
							{
								regionList.Add(entry.GetRegion());
							}
							regions[fill.Density] = regionList;
						}
					}
				}

				// offsetDistance is the shrink and grow amount used below. filter.Threshold is set
				// before any of the filter's Key… and Value… predicates are called. Keys 3.0, 6.0
				// and 7.0 name derived region sets that the edge-style choice later tests for.
				double offsetDistance = 10.0;
				filter.Threshold = 5.0;
				double edgeKey = 3.0;
				double innerKey = 6.0;
				double offsetKey = 7.0;
				// The merge below runs only when some region key passes KeyAbove. Otherwise the
				// raw regions and outlines are written unchanged.
				if (regions.Any(new Func<RegionGroup, bool>(filter.KeyAbove)))
				{
					List<LinearPath> holes = new List<LinearPath>();
					Dictionary<double, List<Region>> merged = new Dictionary<double, List<Region>>();
					merged[filter.Threshold] = new List<Region>();
					Dictionary<double, List<Region>> mergedOutlines = new Dictionary<double, List<Region>>();
					// Min throws if no key passes ValueAbove. Its result picks the list that
					// receives the union of all qualifying regions and outlines.
					double minKey = regions.Select((RegionGroup b) => b.Key).Where(new Func<double, bool>(filter.ValueAbove)).Min();
					// ToArray materialises the query over regions before UnionRegions is called
					// and the result is stored back into the same dictionary.
					regions[minKey] = AnnotationToolCommand.UnionRegions(regions.Where(new Func<RegionGroup, bool>(filter.KeyAboveB))
						.Concat(outlines.Where(new Func<RegionGroup, bool>(filter.KeyAboveC)))
						.Where(new Func<RegionGroup, bool>(filter.KeyAboveD))
						.SelectMany((RegionGroup b) => b.Value)
						.ToArray(), 1.0, true).ToList();
					// Every region list and outline list is unioned per key into the new maps.
					// Because regions holds key 5.0, merged[5.0] is filled here too.
					foreach (RegionGroup entry in regions)
					{
						merged[entry.Key] = AnnotationToolCommand.UnionRegions(entry.Value, 1.0, false).ToList();
					}
					foreach (RegionGroup entry in outlines)
					{
						mergedOutlines[entry.Key] = AnnotationToolCommand.UnionRegions(entry.Value, 1.0, false).ToList();
					}
					Region[] upperRegions = regions.Where(new Func<RegionGroup, bool>(filter.KeyAboveE)).SelectMany(new Func<RegionGroup, IEnumerable<Region>>(DelegateCache.Instance.SelectRegions))
						.Concat(outlines.Where(new Func<RegionGroup, bool>(filter.KeyAboveF)).SelectMany(new Func<RegionGroup, IEnumerable<Region>>(DelegateCache.Instance.SelectOutlineRegions)))
						.ToArray();
					Region[] thresholdRegions = regions.Where(new Func<RegionGroup, bool>(filter.KeyAtThreshold)).SelectMany(new Func<RegionGroup, IEnumerable<Region>>(DelegateCache.Instance.SelectThresholdRegions)).ToArray();
					// Upper regions are unioned and the threshold regions subtracted. In each
					// resulting region, contour 0 is skipped, and contours 1 onward that are
					// LinearPaths are kept as holes.
					foreach (Region region in AnnotationToolCommand.SubtractRegions(AnnotationToolCommand.UnionRegions(upperRegions, 1.0, false).ToArray(), thresholdRegions, 1.0, true))
					{
						for (int c = 1; c < region.ContourList.Count; c++)
						{
							LinearPath hole = region.ContourList[c] as LinearPath;
							if (hole != null)
							{
								holes.Add(hole);
							}
						}
					}
					// merged[5.0] is subtracted from the qualifying region and outline sets. This
					// has to run before the next statement clears merged[5.0].
					foreach (RegionGroup entry in regions.Where(new Func<RegionGroup, bool>(filter.KeyAboveG)))
					{
						merged[entry.Key] = AnnotationToolCommand.SubtractRegions(merged[entry.Key], merged[filter.Threshold], 1.0, true).ToList();
					}
					foreach (RegionGroup entry in outlines.Where(new Func<RegionGroup, bool>(filter.KeyAboveH)))
					{
						mergedOutlines[entry.Key] = AnnotationToolCommand.SubtractRegions(mergedOutlines[entry.Key], merged[filter.Threshold], 1.0, true).ToList();
					}
					// merged[5.0] is emptied so that it can be rebuilt from the holes alone.
					merged[filter.Threshold] = new List<Region>();

					List<Region> offsetRegions = new List<Region>();
					// Each offset region is offset by its own lead-in. Only LinearPath results
					// become regions, so other curve kinds from QuickOffset are dropped.
					foreach ((Region, double) offset in offsets[filter.Threshold])
					{
						foreach (ICurve curve in offset.Item1.QuickOffset(offset.Item2, 1.0))
						{
							LinearPath offsetPath = curve as LinearPath;
							if (offsetPath != null)
							{
								offsetRegions.Add(AnnotationToolCommand.CreateRegion(offsetPath.GetPointsForBb(), 1.0, false, false, false));
							}
						}
					}
					// Because merged[5.0] is empty at this point, this union is the union of the
					// hole regions.
					merged[filter.Threshold] = AnnotationToolCommand.UnionRegions(merged[filter.Threshold].Concat(holes.Select(new Func<LinearPath, Region>(DelegateCache.Instance.ToRegion))), 1.0, false).ToList();
					// The original offset regions and their lead-in offsets are then cut out of
					// that union.
					merged[filter.Threshold] = AnnotationToolCommand.SubtractRegions(merged[filter.Threshold], offsets[filter.Threshold].Select(((Region, double) b) => b.Item1).Concat(offsetRegions), 1.0, true);

					List<Region> shrunk = new List<Region>();
					foreach (Region region in merged[filter.Threshold])
					{
						// The threshold regions are offset by −offsetDistance; the grow step below
						// uses +offsetDistance. In both, only LinearPath results are kept.
						foreach (ICurve curve in region.QuickOffset(-offsetDistance, 1.0))
						{
							LinearPath shrunkPath = curve as LinearPath;
							if (shrunkPath != null)
							{
								shrunk.Add(AnnotationToolCommand.CreateRegion(shrunkPath.GetPointsForBb(), 1.0, false, false, false));
							}
						}
					}
					List<Region> grown = new List<Region>();
					// The regions offset by +offsetDistance are the union of the qualifying merged
					// sets, all merged outlines and the lead-in offset regions.
					foreach (Region region in AnnotationToolCommand.UnionRegions(merged.Where(new Func<RegionGroup, bool>(filter.KeyAboveI)).SelectMany(new Func<RegionGroup, IEnumerable<Region>>(DelegateCache.Instance.SelectMergedRegions))
						.Concat(mergedOutlines.SelectMany(new Func<RegionGroup, IEnumerable<Region>>(DelegateCache.Instance.SelectMergedOutlineRegions)))
						.Concat(offsetRegions), 1.0, false))
					{
						foreach (ICurve curve in region.QuickOffset(offsetDistance, 1.0))
						{
							LinearPath grownPath = curve as LinearPath;
							if (grownPath != null)
							{
								grown.Add(AnnotationToolCommand.CreateRegion(grownPath.GetPointsForBb(), 1.0, false, false, false));
							}
						}
					}
					// Key 3.0 holds the shrunk and grown results, key 6.0 the lead-in offsets, and
					// key 7.0 the original offset regions. All three are then drawn with the
					// styles chosen by key below.
					merged[edgeKey] = shrunk.Concat(grown).ToList();
					merged[innerKey] = offsetRegions.ToList();
					merged[offsetKey] = offsets[filter.Threshold].Select(new Func<(Region, double), Region>(DelegateCache.Instance.GetOffsetRegion)).ToList();
					// From here on, regions and outlines refer to the merged maps, which still
					// include merged[5.0].
					regions = merged;
					outlines = mergedOutlines;
				}

				// Four style template lines differ in layer, line type, scale, weight and colour.
				// They are only passed to GetProps, and the coordinates written after them come
				// from region corners, not from these lines.
				Line solidLine = new Line(0.0, 0.0, 100.0, 0.0);
				solidLine.LayerName = labels.Text07;
				solidLine.LineTypeMethod = colorMethodType.byLayer;
				solidLine.LineTypeName = null;
				solidLine.LineTypeScale = 0.1f;
				solidLine.LineWeightMethod = colorMethodType.byLayer;
				solidLine.LineWeight = 0.4f;
				solidLine.ColorMethod = colorMethodType.byLayer;
				solidLine.Color = System.Drawing.Color.Black;
				Line dashedLine = new Line(0.0, 0.0, 100.0, 0.0);
				dashedLine.LayerName = labels.Text08;
				dashedLine.LineTypeMethod = colorMethodType.byLayer;
				dashedLine.LineTypeName = AnalysisDrawing.DottedLineType;
				dashedLine.LineTypeScale = 0.01f;
				dashedLine.LineWeightMethod = colorMethodType.byLayer;
				dashedLine.LineWeight = 0.2f;
				dashedLine.ColorMethod = colorMethodType.byLayer;
				dashedLine.Color = System.Drawing.Color.Black;
				Line thinLine = new Line(0.0, 0.0, 100.0, 0.0);
				thinLine.LayerName = labels.Text09;
				thinLine.LineTypeMethod = colorMethodType.byLayer;
				thinLine.LineTypeName = null;
				thinLine.LineTypeScale = 0.1f;
				thinLine.LineWeightMethod = colorMethodType.byLayer;
				thinLine.LineWeight = 0.1f;
				thinLine.ColorMethod = colorMethodType.byLayer;
				thinLine.Color = System.Drawing.Color.Gray;
				Line thinDashedLine = new Line(0.0, 0.0, 100.0, 0.0);
				thinDashedLine.LayerName = labels.Text08;
				thinDashedLine.LineTypeMethod = colorMethodType.byLayer;
				thinDashedLine.LineTypeName = AnalysisDrawing.DottedLineType;
				thinDashedLine.LineTypeScale = 0.01f;
				thinDashedLine.LineWeightMethod = colorMethodType.byLayer;
				thinDashedLine.LineWeight = 0.1f;
				thinDashedLine.ColorMethod = colorMethodType.byLayer;
				thinDashedLine.Color = System.Drawing.Color.Black;

				// A flat array of every outline region, used by Contains below to decide whether a
				// region came from outlines.
				Region[] outlineRegions = outlines.SelectMany(new Func<RegionGroup, IEnumerable<Region>>(DelegateCache.Instance.SelectOutlines)).ToArray();
				// Regions and outlines are walked together in ascending key order. A key present
				// in both maps is visited once for each.
				foreach (RegionGroup entry in regions.Concat(outlines).OrderBy((RegionGroup b) => b.Key))
				{
					foreach (Region region in entry.Value)
					{
						ElementGroup regionProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
						new ReportLine(StringDecoder.GetString(994801081), regionProps, new object[] { StringDecoder.GetString(994800855) });
						// Each region record lists all its points as values, flattened through
						// ToCoordinates into one object array.
						new ReportLine(StringDecoder.GetString(994802111), regionProps, region.GetPointsForBb().SelectMany(new Func<Point3D, IEnumerable<object>>(DelegateCache.Instance.ToCoordinates)).ToArray());
						Point3D[] corners = region.GetPointsForBb();
						ElementGroup outlineProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
						new ReportLine(StringDecoder.GetString(994800732), outlineProps, new object[] { StringDecoder.GetString(994800661) });
						// Regions under key 7.0 with exactly five points get one extra line. With
						// the edge loop below, five points give four edges.
						if (entry.Key == offsetKey && corners.Length == 5)
						{
							new ReportLine(StringDecoder.GetString(994810926), outlineProps, new object[] { StringDecoder.GetString(994828780) });
						}
						// Each pair of consecutive points becomes an edge record.
						for (int k = 0; k < corners.Length - 1; k++)
						{
							ElementGroup edgeLineProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
							new ReportLine(StringDecoder.GetString(994800767), edgeLineProps, new object[] { StringDecoder.GetString(994800927) });
							// Style choice follows this precedence: key 6.0 uses the thin dashed
							// line, keys up to 3.0 the thin line, outline regions the dashed line,
							// and everything else the solid line. An outline at key 2.0 is
							// therefore drawn thin, not dashed.
							if (entry.Key == innerKey)
							{
								this.GetProps(edgeLineProps, thinDashedLine, true);
							}
							else if (entry.Key <= edgeKey)
							{
								this.GetProps(edgeLineProps, thinLine, true);
							}
							else if (outlineRegions.Contains(region))
							{
								this.GetProps(edgeLineProps, dashedLine, true);
							}
							else
							{
								this.GetProps(edgeLineProps, solidLine, true);
							}
							// Level coordinates are rounded to four decimals; for example,
							// 12.345678 becomes 12.3457.
							new ReportLine(StringDecoder.GetString(994810514), edgeLineProps, new object[] { Math.Round(corners[k].X, 4) });
							new ReportLine(StringDecoder.GetString(994810533), edgeLineProps, new object[] { Math.Round(corners[k].Y, 4) });
							new ReportLine(StringDecoder.GetString(994810556), edgeLineProps, new object[] { Math.Round(corners[k + 1].X, 4) });
							new ReportLine(StringDecoder.GetString(994810551), edgeLineProps, new object[] { Math.Round(corners[k + 1].Y, 4) });
						}
					}
				}

				// Bounded items of the matching group are written as a point record on Text01,
				// with the first point and the elevation rounded to four decimals.
				IGrouping<double, BoundedGeometryItem> boundedGroup = boundedGroups.Where(new Func<IGrouping<double, BoundedGeometryItem>, bool>(filter.Settings.KeyMatchesRr)).FirstOrDefault();
				if (boundedGroup != null)
				{
					foreach (BoundedGeometryItem item in boundedGroup)
					{
						ElementGroup itemProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
						new ReportLine(StringDecoder.GetString(994801081), itemProps, new object[] { StringDecoder.GetString(994800652) });
						new ReportLine(StringDecoder.GetString(994811095), itemProps, new object[] { labels.Text01 });
						new ReportLine(StringDecoder.GetString(994826535), itemProps, new object[] { Math.Round(item.GetFirstPoint().X, 4) });
						new ReportLine(StringDecoder.GetString(994826559), itemProps, new object[] { Math.Round(item.GetFirstPoint().Y, 4) });
						new ReportLine(StringDecoder.GetString(994810905), itemProps, new object[] { Math.Round(item.Elevation, 4) });
					}
				}

				IGrouping<double, DynamicValue> valueGroup = valueGroups.Where(new Func<IGrouping<double, DynamicValue>, bool>(filter.Settings.KeyMatchesQu)).FirstOrDefault();
				if (valueGroup != null)
				{
					foreach (DynamicValue value in valueGroup)
					{
						ElementGroup valueProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
						new ReportLine(StringDecoder.GetString(994801081), valueProps, new object[] { StringDecoder.GetString(994800641) });
						// Every point of the value is written as an X,Y pair, unrounded, flattened
						// into one array.
						new ReportLine(StringDecoder.GetString(994802111), valueProps, value.GetPointList().SelectMany<Point3D, object>((Point3D b) => new object[]
						{
							b.X,
							b.Y
						}).ToArray());
						// A value can add up to three edge lists: its regions on Text05, and its
						// boundary and outline segments on Text06. Each list is preceded by its
						// own header record.
						if (value.Regions2 != null && CollectionHelpers.HasElements<Region>(value.Regions2))
						{
							ElementGroup regionHeader = new ElementGroup(framesSection, Array.Empty<ReportLine>());
							new ReportLine(StringDecoder.GetString(994800732), regionHeader, new object[] { StringDecoder.GetString(994800661) });
							foreach (Region region in value.Regions2)
							{
								Point3D[] regionPoints = region.GetPointsForBb();
								for (int k = 0; k < regionPoints.Length - 1; k++)
								{
									ElementGroup edgeProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
									new ReportLine(StringDecoder.GetString(994800767), edgeProps, new object[] { StringDecoder.GetString(994800927) });
									new ReportLine(StringDecoder.GetString(994811095), edgeProps, new object[] { labels.Text05 });
									new ReportLine(StringDecoder.GetString(994810514), edgeProps, new object[] { Math.Round(regionPoints[k].X, 4) });
									new ReportLine(StringDecoder.GetString(994810533), edgeProps, new object[] { Math.Round(regionPoints[k].Y, 4) });
									new ReportLine(StringDecoder.GetString(994810556), edgeProps, new object[] { Math.Round(regionPoints[k + 1].X, 4) });
									new ReportLine(StringDecoder.GetString(994810551), edgeProps, new object[] { Math.Round(regionPoints[k + 1].Y, 4) });
								}
							}
						}
						if (value.BoundarySegments != null && CollectionHelpers.IsNotEmpty<Segment3D>(value.BoundarySegments))
						{
							ElementGroup boundaryHeader = new ElementGroup(framesSection, Array.Empty<ReportLine>());
							new ReportLine(StringDecoder.GetString(994800732), boundaryHeader, new object[] { StringDecoder.GetString(994800680) });
							foreach (Segment3D segment in value.BoundarySegments)
							{
								ElementGroup segmentProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
								new ReportLine(StringDecoder.GetString(994800767), segmentProps, new object[] { StringDecoder.GetString(994800927) });
								new ReportLine(StringDecoder.GetString(994811095), segmentProps, new object[] { labels.Text06 });
								new ReportLine(StringDecoder.GetString(994810514), segmentProps, new object[] { Math.Round(segment.P0.X, 4) });
								new ReportLine(StringDecoder.GetString(994810533), segmentProps, new object[] { Math.Round(segment.P0.Y, 4) });
								new ReportLine(StringDecoder.GetString(994810556), segmentProps, new object[] { Math.Round(segment.P1.X, 4) });
								new ReportLine(StringDecoder.GetString(994810551), segmentProps, new object[] { Math.Round(segment.P1.Y, 4) });
							}
						}
						if (value.OutlineSegments != null && CollectionHelpers.IsNotEmpty<Segment3D>(value.OutlineSegments))
						{
							ElementGroup outlineHeader = new ElementGroup(framesSection, Array.Empty<ReportLine>());
							new ReportLine(StringDecoder.GetString(994800732), outlineHeader, new object[] { StringDecoder.GetString(994800692) });
							foreach (Segment3D segment in value.OutlineSegments)
							{
								ElementGroup segmentProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
								new ReportLine(StringDecoder.GetString(994800767), segmentProps, new object[] { StringDecoder.GetString(994800927) });
								new ReportLine(StringDecoder.GetString(994811095), segmentProps, new object[] { labels.Text06 });
								new ReportLine(StringDecoder.GetString(994810514), segmentProps, new object[] { Math.Round(segment.P0.X, 4) });
								new ReportLine(StringDecoder.GetString(994810533), segmentProps, new object[] { Math.Round(segment.P0.Y, 4) });
								new ReportLine(StringDecoder.GetString(994810556), segmentProps, new object[] { Math.Round(segment.P1.X, 4) });
								new ReportLine(StringDecoder.GetString(994810551), segmentProps, new object[] { Math.Round(segment.P1.Y, 4) });
							}
						}
						// Values that are enabled and have an anchor get a direction arrow at the
						// anchor. continue then skips the cross drawn for selected values, so a
						// value never gets both.
						if (value.IsEnabled3 && value.Anchor != null)
						{
							// The extent comes from Regions2 if set, else the outer region, else
							// the value's own points.
							List<Point3D> extentPoints = new List<Point3D>();
							if (value.Regions2 != null)
							{
								extentPoints.AddRange(value.Regions2.SelectMany(new Func<Region, IEnumerable<Point3D>>(DelegateCache.Instance.ExpandRegionPoints)));
							}
							else if (value.OuterRegion != null)
							{
								extentPoints.AddRange(value.OuterRegion.GetPointsForBb());
							}
							else
							{
								extentPoints.AddRange(value.GetPointList().ToArray());
							}
							(double, double, double, double) bounds = AnnotationToolCommand.GetBoundingBox(extentPoints.ToArray());
							// The bounds tuple is used as X range (Items 1 and 2) and Y range
							// (Items 3 and 4). The arrow size is the smaller span, floored at 100.
							// For example, 300 by 80 gives 100, and 500 by 400 gives 400.
							double arrowSize = Math.Min(bounds.Item2 - bounds.Item1, bounds.Item4 - bounds.Item3);
							if (arrowSize < 100.0)
							{
								arrowSize = 100.0;
							}
							List<Line> arrowLines = new List<Line>();
							// The template is a shaft from x = −40 to 40 plus two V strokes, one
							// below the left half and one above the right half. When flipped, that
							// pattern is drawn twice, at y = +4 and y = −4, giving ten lines
							// instead of five.
							if (value.IsFlipped)
							{
								double y = 4.0;
								double head = 8.0;
								arrowLines.Add(new Line(Plane.XY, -40.0, y, 40.0, y));
								arrowLines.Add(new Line(Plane.XY, -40.0, y, -20.0, -head + y));
								arrowLines.Add(new Line(Plane.XY, -10.0, y, -20.0, -head + y));
								arrowLines.Add(new Line(Plane.XY, 40.0, y, 20.0, head + y));
								arrowLines.Add(new Line(Plane.XY, 10.0, y, 20.0, head + y));
								y = -y;
								arrowLines.Add(new Line(Plane.XY, -40.0, y, 40.0, y));
								arrowLines.Add(new Line(Plane.XY, -40.0, y, -20.0, -head + y));
								arrowLines.Add(new Line(Plane.XY, -10.0, y, -20.0, -head + y));
								arrowLines.Add(new Line(Plane.XY, 40.0, y, 20.0, head + y));
								arrowLines.Add(new Line(Plane.XY, 10.0, y, 20.0, head + y));
							}
							else
							{
								arrowLines.Add(new Line(Plane.XY, -40.0, 0.0, 40.0, 0.0));
								arrowLines.Add(new Line(Plane.XY, -40.0, 0.0, -20.0, -8.0));
								arrowLines.Add(new Line(Plane.XY, -10.0, 0.0, -20.0, -8.0));
								arrowLines.Add(new Line(Plane.XY, 40.0, 0.0, 20.0, 8.0));
								arrowLines.Add(new Line(Plane.XY, 10.0, 0.0, 20.0, 8.0));
							}
							foreach (Line arrowLine in arrowLines)
							{
								// Each line is rotated by GetOffset degrees, scaled by
								// arrowSize/400, then moved to the anchor. At the floor size of
								// 100 the 80-unit shaft becomes 20 units long.
								arrowLine.Rotate(value.GetOffset() * Math.PI / 180.0, Vector3D.AxisZ);
								arrowLine.Scale(arrowSize / 400.0);
								arrowLine.Translate(value.Anchor.X, value.Anchor.Y, 0.0);
							}
							ElementGroup arrowHeader = new ElementGroup(framesSection, Array.Empty<ReportLine>());
							new ReportLine(StringDecoder.GetString(994800732), arrowHeader, new object[] { StringDecoder.GetString(994800836) });
							foreach (Line arrowLine in arrowLines)
							{
								ElementGroup arrowProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
								new ReportLine(StringDecoder.GetString(994800767), arrowProps, new object[] { StringDecoder.GetString(994800927) });
								new ReportLine(StringDecoder.GetString(994811095), arrowProps, new object[] { labels.Text06 });
								new ReportLine(StringDecoder.GetString(994810514), arrowProps, new object[] { Math.Round(arrowLine.StartPoint.X, 4) });
								new ReportLine(StringDecoder.GetString(994810533), arrowProps, new object[] { Math.Round(arrowLine.StartPoint.Y, 4) });
								new ReportLine(StringDecoder.GetString(994810556), arrowProps, new object[] { Math.Round(arrowLine.EndPoint.X, 4) });
								new ReportLine(StringDecoder.GetString(994810551), arrowProps, new object[] { Math.Round(arrowLine.EndPoint.Y, 4) });
							}
							continue;
						}
						// Selected values without an arrow get a cross centred on their extent.
						// The five-line template is drawn once at the offset angle and once at 90
						// degrees more.
						if (value.IsSelected)
						{
							List<Point3D> extentPoints = new List<Point3D>();
							if (value.Regions2 != null)
							{
								extentPoints.AddRange(value.Regions2.SelectMany(new Func<Region, IEnumerable<Point3D>>(DelegateCache.Instance.ExpandRegionPointsAlt)));
							}
							else if (value.OuterRegion != null)
							{
								extentPoints.AddRange(value.OuterRegion.GetPointsForBb());
							}
							else
							{
								extentPoints.AddRange(value.GetPointList().ToArray());
							}
							(double, double, double, double) bounds = AnnotationToolCommand.GetBoundingBox(extentPoints.ToArray());
							double arrowSize = Math.Min(bounds.Item2 - bounds.Item1, bounds.Item4 - bounds.Item3);
							if (arrowSize < 100.0)
							{
								arrowSize = 100.0;
							}
							Point3D center = new Point3D((bounds.Item1 + bounds.Item2) / 2.0, (bounds.Item3 + bounds.Item4) / 2.0, 0.0);
							List<Line> arrowTemplate = new List<Line>();
							arrowTemplate.Add(new Line(Plane.XY, -40.0, 0.0, 40.0, 0.0));
							arrowTemplate.Add(new Line(Plane.XY, -40.0, 0.0, -20.0, -8.0));
							arrowTemplate.Add(new Line(Plane.XY, -10.0, 0.0, -20.0, -8.0));
							arrowTemplate.Add(new Line(Plane.XY, 40.0, 0.0, 20.0, 8.0));
							arrowTemplate.Add(new Line(Plane.XY, 10.0, 0.0, 20.0, 8.0));
							List<Line> crossLines = new List<Line>();
							double angle = value.GetOffset();
							foreach (Line templateLine in arrowTemplate)
							{
								// Clones keep the template unchanged, so the second loop starts
								// from the same unrotated lines.
								Line copy = (Line)templateLine.Clone();
								copy.Rotate(angle * Math.PI / 180.0, Vector3D.AxisZ);
								copy.Scale(arrowSize / 400.0);
								copy.Translate(center.X, center.Y, 0.0);
								crossLines.Add(copy);
							}
							angle += 90.0;
							foreach (Line templateLine in arrowTemplate)
							{
								Line copy = (Line)templateLine.Clone();
								copy.Rotate(angle * Math.PI / 180.0, Vector3D.AxisZ);
								copy.Scale(arrowSize / 400.0);
								copy.Translate(center.X, center.Y, 0.0);
								crossLines.Add(copy);
							}
							ElementGroup crossHeader = new ElementGroup(framesSection, Array.Empty<ReportLine>());
							new ReportLine(StringDecoder.GetString(994800732), crossHeader, new object[] { StringDecoder.GetString(994800836) });
							foreach (Line crossLine in crossLines)
							{
								ElementGroup crossProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
								new ReportLine(StringDecoder.GetString(994800767), crossProps, new object[] { StringDecoder.GetString(994800927) });
								new ReportLine(StringDecoder.GetString(994811095), crossProps, new object[] { labels.Text06 });
								new ReportLine(StringDecoder.GetString(994810514), crossProps, new object[] { Math.Round(crossLine.StartPoint.X, 4) });
								new ReportLine(StringDecoder.GetString(994810533), crossProps, new object[] { Math.Round(crossLine.StartPoint.Y, 4) });
								new ReportLine(StringDecoder.GetString(994810556), crossProps, new object[] { Math.Round(crossLine.EndPoint.X, 4) });
								new ReportLine(StringDecoder.GetString(994810551), crossProps, new object[] { Math.Round(crossLine.EndPoint.Y, 4) });
							}
						}
					}
				}

				// Caps for the level are the matching capped group plus every capped value in the
				// lower band. Distinct drops values found by both.
				List<DynamicValue> caps = new List<DynamicValue>();
				IGrouping<double, DynamicValue> capGroup = cappedGroups.Where(new Func<IGrouping<double, DynamicValue>, bool>(filter.Settings.KeyMatchesQuAlt)).FirstOrDefault();
				if (capGroup != null)
				{
					caps.AddRange(capGroup);
				}
				DynamicValue[] lowerCaps = cappedValues.Where(new Func<DynamicValue, bool>(filter.IsInLowerBand)).ToArray();
				caps.AddRange(lowerCaps);
				caps = caps.Distinct().ToList();
				// Each cap is keyed by the X and Y of its first two points, and grouped through
				// GetSegmentKey. Only the first value of each group becomes a SegmentSet2, using
				// its width and MaxBound.
				RegionBuilder4 capBuilder = new RegionBuilder4(caps
					.Select((DynamicValue b) => (b, (b.GetPointList()[0].X, b.GetPointList()[0].Y, b.GetPointList()[1].X, b.GetPointList()[1].Y)))
					.GroupBy(new Func<(DynamicValue, (double, double, double, double)), (double, double, double, double)>(DelegateCache.Instance.GetSegmentKey))
					.Select((IGrouping<(double, double, double, double), (DynamicValue, (double, double, double, double))> b) =>
					{
						(DynamicValue, (double, double, double, double)) first = b.First();
						return new SegmentSet2(first.Item2.Item1, first.Item2.Item2, first.Item2.Item3, first.Item2.Item4, first.Item1.GetWidth(), first.Item1.MaxBound);
					}));
				// If BuildLoops throws, the builder's regions are replaced with an empty list. The
				// segment sets below are still written, but no cap region records are.
				capBuilder.BuildRegions();
				try
				{
					capBuilder.BuildLoops();
				}
				catch
				{
					capBuilder.SetRegions(new List<Region>());
				}
				// Each set writes its base segment, spacing and offset, then its long segments as
				// line records on Text14.
				foreach (SegmentSet2 set in capBuilder.GetEntities())
				{
					ElementGroup setProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
					new ReportLine(StringDecoder.GetString(994801081), setProps, new object[] { StringDecoder.GetString(994810012) });
					new ReportLine(StringDecoder.GetString(994810514), setProps, new object[] { Math.Round(set.BaseSegment.P0.X, 4) });
					new ReportLine(StringDecoder.GetString(994810533), setProps, new object[] { Math.Round(set.BaseSegment.P0.Y, 4) });
					new ReportLine(StringDecoder.GetString(994810556), setProps, new object[] { Math.Round(set.BaseSegment.P1.X, 4) });
					new ReportLine(StringDecoder.GetString(994810551), setProps, new object[] { Math.Round(set.BaseSegment.P1.Y, 4) });
					new ReportLine(StringDecoder.GetString(994802098), setProps, new object[] { set.Spacing });
					new ReportLine(StringDecoder.GetString(994810866), setProps, new object[] { set.Offset });
					ElementGroup setHeader = new ElementGroup(framesSection, Array.Empty<ReportLine>());
					new ReportLine(StringDecoder.GetString(994800732), setHeader, new object[] { StringDecoder.GetString(994800825) });
					foreach (Segment2D segment in set.GetLongSegments())
					{
						ElementGroup segmentProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
						new ReportLine(StringDecoder.GetString(994800767), segmentProps, new object[] { StringDecoder.GetString(994800927) });
						new ReportLine(StringDecoder.GetString(994811095), segmentProps, new object[] { labels.Text14 });
						new ReportLine(StringDecoder.GetString(994810514), segmentProps, new object[] { Math.Round(segment.P0.X, 4) });
						new ReportLine(StringDecoder.GetString(994810533), segmentProps, new object[] { Math.Round(segment.P0.Y, 4) });
						new ReportLine(StringDecoder.GetString(994810556), segmentProps, new object[] { Math.Round(segment.P1.X, 4) });
						new ReportLine(StringDecoder.GetString(994810551), segmentProps, new object[] { Math.Round(segment.P1.Y, 4) });
					}
				}
				foreach (Region capRegion in capBuilder.GetRegions())
				{
					// Within a region, the first LinearPath contour is written as the outer loop
					// and every later one as an inner loop. Non-path contours are skipped without
					// affecting that order.
					bool isOuter = true;
					foreach (LinearPath loop in capRegion.ContourList.Where((ICurve b) => b is LinearPath))
					{
						if (isOuter)
						{
							ElementGroup outerProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
							new ReportLine(StringDecoder.GetString(994801081), outerProps, new object[] { StringDecoder.GetString(994800870) });
							new ReportLine(StringDecoder.GetString(994811095), outerProps, new object[] { labels.Text14 });
						}
						else
						{
							ElementGroup innerProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
							new ReportLine(StringDecoder.GetString(994801081), innerProps, new object[] { StringDecoder.GetString(994800798) });
							new ReportLine(StringDecoder.GetString(994811095), innerProps, new object[] { labels.Text14 });
						}
						isOuter = false;
						foreach (Point3D point in loop.GetPointsForBb())
						{
							ElementGroup pointProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
							new ReportLine(StringDecoder.GetString(994800732), pointProps, new object[] { StringDecoder.GetString(994800780) });
							new ReportLine(StringDecoder.GetString(994826535), pointProps, new object[] { Math.Round(point.X, 4) });
							new ReportLine(StringDecoder.GetString(994826559), pointProps, new object[] { Math.Round(point.Y, 4) });
						}
					}
				}

				// Non-column frames at this level are written with their start and end points.
				// When they have edges, each edge follows on Text03.
				IGrouping<double, FramePlanItem> wallGroup = secondaryGroups.Where(new Func<IGrouping<double, FramePlanItem>, bool>(filter.Settings.KeyMatchesElement)).FirstOrDefault();
				if (wallGroup != null)
				{
					foreach (FramePlanItem wall in wallGroup)
					{
						ElementGroup wallProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
						new ReportLine(StringDecoder.GetString(994801081), wallProps, new object[] { StringDecoder.GetString(994800715) });
						new ReportLine(StringDecoder.GetString(994810514), wallProps, new object[] { Math.Round(wall.GetStartPoint().X, 4) });
						new ReportLine(StringDecoder.GetString(994810533), wallProps, new object[] { Math.Round(wall.GetStartPoint().Y, 4) });
						new ReportLine(StringDecoder.GetString(994810556), wallProps, new object[] { Math.Round(wall.GetEndPoint().X, 4) });
						new ReportLine(StringDecoder.GetString(994810551), wallProps, new object[] { Math.Round(wall.GetEndPoint().Y, 4) });
						List<Segment2D> wallSegments = wall.GetAllEdges();
						if (CollectionHelpers.IsNotEmpty<Segment2D>(wallSegments))
						{
							ElementGroup wallHeader = new ElementGroup(framesSection, Array.Empty<ReportLine>());
							new ReportLine(StringDecoder.GetString(994800732), wallHeader, new object[] { StringDecoder.GetString(994800751) });
							foreach (Segment2D segment in wallSegments)
							{
								ElementGroup segmentProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
								new ReportLine(StringDecoder.GetString(994800767), segmentProps, new object[] { StringDecoder.GetString(994800927) });
								new ReportLine(StringDecoder.GetString(994811095), segmentProps, new object[] { labels.Text03 });
								new ReportLine(StringDecoder.GetString(994810514), segmentProps, new object[] { Math.Round(segment.P0.X, 4) });
								new ReportLine(StringDecoder.GetString(994810533), segmentProps, new object[] { Math.Round(segment.P0.Y, 4) });
								new ReportLine(StringDecoder.GetString(994810556), segmentProps, new object[] { Math.Round(segment.P1.X, 4) });
								new ReportLine(StringDecoder.GetString(994810551), segmentProps, new object[] { Math.Round(segment.P1.Y, 4) });
							}
						}
					}
				}

				// Columns are the matching column group plus every column in the upper band, with
				// duplicates removed.
				List<FramePlanItem> columns = new List<FramePlanItem>();
				IGrouping<double, FramePlanItem> columnGroup = primaryGroups.Where(new Func<IGrouping<double, FramePlanItem>, bool>(filter.Settings.KeyMatchesElementAlt)).FirstOrDefault();
				if (columnGroup != null)
				{
					columns.AddRange(columnGroup);
				}
				FramePlanItem[] upperColumns = primaryItems.Where(new Func<FramePlanItem, bool>(filter.IsInUpperBand)).ToArray();
				columns.AddRange(upperColumns);
				columns = columns.Distinct().ToList();
				foreach (FramePlanItem column in columns)
				{
					ElementGroup columnProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
					new ReportLine(StringDecoder.GetString(994801081), columnProps, new object[] { StringDecoder.GetString(994801481) });
					// A column's position is written from its end point, followed by the section
					// size, the centre offsets and the rotation in degrees.
					new ReportLine(StringDecoder.GetString(994826535), columnProps, new object[] { column.GetEndPoint().X });
					new ReportLine(StringDecoder.GetString(994826559), columnProps, new object[] { column.GetEndPoint().Y });
					new ReportLine(StringDecoder.GetString(994832893), columnProps, new object[] { column.SectionHeight });
					new ReportLine(StringDecoder.GetString(994831115), columnProps, new object[] { column.SectionWidth });
					new ReportLine(StringDecoder.GetString(994801729), columnProps, new object[] { column.CenterX });
					new ReportLine(StringDecoder.GetString(994801751), columnProps, new object[] { column.CenterY });
					new ReportLine(StringDecoder.GetString(994801765), columnProps, new object[] { column.GetRotationDegrees() });
					if (column.RegionArray != null && column.RegionArray.Any())
					{
						ElementGroup sectionHeader = new ElementGroup(framesSection, Array.Empty<ReportLine>());
						new ReportLine(StringDecoder.GetString(994800732), sectionHeader, new object[] { StringDecoder.GetString(994801500) });
						// The first section region is cloned, so the column keeps its own region.
						// The clone is turned −90 degrees, shifted by the centre offsets (Z 200),
						// rotated by the column angle in radians and moved to the start point, in
						// that order.
						Region section = (Region)column.RegionArray.First().Clone();
						section.Rotate(-Math.PI / 2.0, Vector3D.AxisZ);
						section.Translate(column.CenterX, column.CenterY, 200.0);
						section.Rotate(column.GetRotationDegrees() * Math.PI / 180.0, Vector3D.AxisZ);
						section.Translate(column.GetStartPoint().X, column.GetStartPoint().Y, 0.0);
						Point3D[] sectionPoints = section.GetPointsForBb();
						for (int k = 0; k < sectionPoints.Length - 1; k++)
						{
							// Consecutive points that coincide in X and Y are skipped, so
							// zero-length edges produce no record.
							if (sectionPoints[k].X != sectionPoints[k + 1].X || sectionPoints[k].Y != sectionPoints[k + 1].Y)
							{
								ElementGroup sectionProps = new ElementGroup(framesSection, Array.Empty<ReportLine>());
								new ReportLine(StringDecoder.GetString(994800767), sectionProps, new object[] { StringDecoder.GetString(994800927) });
								new ReportLine(StringDecoder.GetString(994811095), sectionProps, new object[] { labels.Text12 });
								new ReportLine(StringDecoder.GetString(994810514), sectionProps, new object[] { Math.Round(sectionPoints[k].X, 4) });
								new ReportLine(StringDecoder.GetString(994810533), sectionProps, new object[] { Math.Round(sectionPoints[k].Y, 4) });
								new ReportLine(StringDecoder.GetString(994810556), sectionProps, new object[] { Math.Round(sectionPoints[k + 1].X, 4) });
								new ReportLine(StringDecoder.GetString(994810551), sectionProps, new object[] { Math.Round(sectionPoints[k + 1].Y, 4) });
							}
						}
					}
				}
			}

			// Rebar items are taken from the whole building without Distinct, unlike the level
			// queries.
			DynamicValue[] rebarItems = MBuilding.GetAllItemsWithChildren().Where(new Func<StructuralMember, bool>(DelegateCache.Instance.IsRebarItem)).Cast<DynamicValue>().ToArray();
			ScriptSection rebarSection = new ScriptSection(StringDecoder.GetString(994801776), report, 0);
			foreach (DynamicValue item in rebarItems)
			{
				// Each item's primary key is read as an ArcEntity for the material and spacing.
				Rebar rebar = (item.GetPrimaryKey() as ArcEntity).GetValue(ArcEntity.MaterialKey);
				double spacing = (item.GetPrimaryKey() as ArcEntity).GetValue(ArcEntity.SpacingKey);
				ElementGroup rebarProps = new ElementGroup(rebarSection, Array.Empty<ReportLine>());
				// A rebar record holds the owner's label, the initial state text, both endpoints
				// with Z, the rebar name and the spacing, all unrounded.
				new ReportLine(StringDecoder.GetString(994801680), rebarProps, new object[] { item.GetOwnerModel().GetSpecLabel() });
				new ReportLine(StringDecoder.GetString(994801700), rebarProps, new object[] { item.InitialState.ToText() });
				new ReportLine(StringDecoder.GetString(994810514), rebarProps, new object[] { item.GetPointList()[0].X });
				new ReportLine(StringDecoder.GetString(994810533), rebarProps, new object[] { item.GetPointList()[0].Y });
				new ReportLine(StringDecoder.GetString(994801721), rebarProps, new object[] { item.GetPointList()[0].Z });
				new ReportLine(StringDecoder.GetString(994810556), rebarProps, new object[] { item.GetPointList()[1].X });
				new ReportLine(StringDecoder.GetString(994810551), rebarProps, new object[] { item.GetPointList()[1].Y });
				new ReportLine(StringDecoder.GetString(994801712), rebarProps, new object[] { item.GetPointList()[1].Z });
				new ReportLine(StringDecoder.GetString(994801867), rebarProps, new object[] { rebar.GetName() });
				new ReportLine(StringDecoder.GetString(994801880), rebarProps, new object[] { spacing });
			}
			// The report holds every section created above, in creation order.
			return report;
		}
	}
}
