/*
 * Turns one calculation host's section data into reinforcement export records in two forms at
 * once. TryEvaluate reads its inputs from the host with TryGetValue2 and turns missing required
 * keys into a false result. It then writes a header record, one outline record per sampled contour
 * point, and for each rebar layout the shape, side, corner and tie records. Every record goes both
 * to a flat list of key/value-array rows and, through the NewRow helper, to named tables of string
 * cells. The export type decides which of the two collections is returned. The area numbers, the
 * random ID offset and the tables dictionary are shared state between the loops and NewRow.
 */
using BuildingDB.DB;
using BuildingDB.DB.Sections;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class DefaultScaleState : ScaleStateBase
{
	/// <summary>
	/// Returns true with an empty list when there is nothing to export, false with a null result
	/// when a required key is missing, and true with rows or tables otherwise. The early empty
	/// results are always lists, even when the export type asks for tables.
	/// </summary>
	internal override bool TryEvaluate(ICalcerHost b, out object e)
	{
		// The inner host is only used to build ValuePair lookups for the header column and for
		// rebar section keys. When the input is not a ValuePair, those lookups run against an
		// EmptyDataSource that holds no hosts.
		ICalcerHost host;
		if (b is ValuePair pair)
		{
			host = pair.First();
		}
		else
		{
			host = new EmptyDataSource(Array.Empty<ICalcerHost>());
		}
		// A missing version counts as success with no output rather than as a failure. The version
		// value is read but not used again in this method.
		if (!b.TryGetValue2(CalcerBase.Version2, out object versionValue))
		{
			e = new List<IEnumerable<(string Key, object[] Values)>>();
			return true;
		}
		EtabsVersion version = (dynamic)versionValue;
		SDExportType exportType = SDExportType.E2K;
		// The export type is optional and defaults to E2K, which makes the flat row list the
		// result.
		if (b.TryGetValue2(NamedItem3.ExportType, out object exportTypeValue))
		{
			exportType = (dynamic)exportTypeValue;
		}
		// A catalog with unit factors and no lookup data is used when the key is absent or holds
		// null.
		SizeCatalog catalog = new SizeCatalog(1.0, 1.0, null, null);
		if (b.TryGetValue2(NamedItem3.SizeCatalogKey, out object catalogValue))
		{
			if ((dynamic)catalogValue != null)
			{
				catalog = (dynamic)catalogValue;
			}
		}
		// This is set on the instance before any ToScaledValue or RoundScaled call below, so it
		// persists after this call returns.
		scaleFactor = catalog.GetMinSize();
		// From here on each required key fails the whole evaluation with a null result. The
		// exception is the operator test, which returns an empty list instead.
		if (!b.TryGetValue2(CalcerKeys2.ItemCountKey, out object nameValue))
		{
			e = null;
			return false;
		}
		string s = (dynamic)nameValue;
		if (!b.TryGetValue2(NamedItem3.OperatorKey, out object operatorValue))
		{
			e = null;
			return false;
		}
		OperatorKind kind = (dynamic)operatorValue;
		// Operators that are not a ConvertedValue produce no records but still count as a
		// successful evaluation.
		if (!(kind is ConvertedValue))
		{
			e = new List<IEnumerable<(string Key, object[] Values)>>();
			return true;
		}
		if (!b.TryGetValue2(NamedItem3.TypeNameKey, out object typeNameValue))
		{
			e = null;
			return false;
		}
		string typeName = (dynamic)typeNameValue;
		// The section type code comes from a ValuePair of the inner host and the operator, not
		// from the outer host.
		if (!new ValuePair(host, kind).TryGetValue(ConvertedValue.HeaderColumn, out object typeCodeValue))
		{
			e = null;
			return false;
		}
		CalcerTypeCode typeCode = (dynamic)typeCodeValue;
		if (!b.TryGetValue2(NamedItem3.RegionList, out object bodiesValue))
		{
			e = null;
			return false;
		}
		IEnumerable<BodySet> bodies = (dynamic)bodiesValue;
		if (!b.TryGetValue2(NamedItem3.LayoutsKey, out object layoutsValue))
		{
			e = null;
			return false;
		}
		// A layouts value that cannot be converted is rethrown as a plain Exception whose message
		// includes the name s. The original exception is not kept.
		IEnumerable<RebarLayout> layouts = null;
		try
		{
			layouts = (dynamic)layoutsValue;
		}
		catch
		{
			throw new Exception(StringDecoder.GetString(995073453) + s + StringDecoder.GetString(994823963));
		}
		// An explicit angle key wins. Without it, only the one type name compared below derives an
		// angle from three named items. Every other type keeps 90.
		double angle = 90.0;
		if (b.TryGetValue2(NamedItem3.AngleKey, out object angleValue))
		{
			angle = (dynamic)angleValue;
		}
		else if (typeName == StringDecoder.GetString(994801700))
		{
			if (!b.TryGetValue2(NamedItem3.NamedItemsKey, out object namedValue))
			{
				e = null;
				return false;
			}
			// Each of the three items is the first one carrying its code. If any of them is
			// missing, the Atan2 step is skipped but the shift and wrap below still run.
			IEnumerable<NamedItem2> namedItems = (dynamic)namedValue;
			NamedItem2 first = namedItems.Where((NamedItem2 item) => item.GetCode() == DBRS.rec_sp2).FirstOrDefault();
			NamedItem2 second = namedItems.Where((NamedItem2 item) => item.GetCode() == DBRS.vrec_tp1).FirstOrDefault();
			NamedItem2 third = namedItems.Where((NamedItem2 item) => item.GetCode() == DBRS.vrec_c1).FirstOrDefault();
			if (first != null && second != null && third != null)
			{
				// The result is half the Atan2 angle, in degrees. For example, with -2·third = 1
				// and second − first = 1, Atan2 gives 45°, so the angle becomes 22.5.
				angle = Math.Atan2(-2.0 * third.GetValue(), second.GetValue() - first.GetValue()) * 0.5 * 180.0 / Math.PI;
			}
			// Adds a quarter turn and folds the result into (-90, 90]. Continuing the example,
			// 22.5 becomes 112.5 and then −67.5. When the three items are missing, the default 90
			// becomes 180 and then folds to 0.
			angle += 90.0;
			if (angle > 90.0)
			{
				angle -= 180.0;
			}
			else if (angle <= -90.0)
			{
				angle += 180.0;
			}
		}
		// Wall and Pier codes pick their own decoded section type, and every other code falls to
		// the third. Only the Wall case switches the header to its longer form.
		string sectionType = string.Empty;
		bool isWall = false;
		if (typeCode.Value == CalcerTypeCodeValue.Wall)
		{
			sectionType = StringDecoder.GetString(995073108);
			isWall = true;
		}
		else if (typeCode.Value == CalcerTypeCodeValue.Pier)
		{
			sectionType = StringDecoder.GetString(995073125);
		}
		else
		{
			sectionType = StringDecoder.GetString(994824079);
		}
		// Counts one area for each contour of each region, but only in bodies that have an owner.
		int areaCount = 0;
		foreach (BodySet body in bodies.Where((BodySet item) => item.GetOwner() != null))
		{
			foreach (Region region in body.GetRegions())
			{
				areaCount += region.ContourList.Count();
			}
		}
		// Only Wall operators add layout entities to the area count. Other kinds count contours
		// only.
		// The layouts are rebar layouts (their sections' material is the bar steel, a Dimension, as
		// read below); bars lie only in a concrete body, whose operator is a CalculatedColumn (the
		// material WinMain reads the concrete strength from).
		if (kind is CalculatedColumn)
		{
			foreach (RebarLayout layout in layouts)
			{
				EntityKind entityKind = layout.GetSource().Kind;
				if (entityKind == EntityKind.Point || entityKind == EntityKind.Line || entityKind == EntityKind.Rectangle || entityKind == EntityKind.Circle)
				{
					areaCount++;
				}
			}
		}
		// Both collections are filled on every path, whatever the export type. The rows list gets
		// positional records made by Field, while tables is filled only through NewRow.
		List<IEnumerable<(string Key, object[] Values)>> rows = new List<IEnumerable<(string Key, object[] Values)>>();
		Dictionary<string, List<Dictionary<string, string>>> tables = new Dictionary<string, List<Dictionary<string, string>>>();
		// The Wall header differs from the other header only by one extra field with a fixed
		// decoded value, placed before the operator name.
		if (isWall)
		{
			rows.Add(new[]
			{
				Field(995073145, s),
				Field(994801269, typeName),
				Field(994757979, sectionType),
				Field(995073033, StringDecoder.GetString(994687662)),
				Field(995073051, kind.GetName()),
				Field(995073060, areaCount),
				Field(994759588, angle)
			});
		}
		else
		{
			rows.Add(new[]
			{
				Field(995073145, s),
				Field(994801269, typeName),
				Field(994757979, sectionType),
				Field(995073051, kind.GetName()),
				Field(995073060, areaCount),
				Field(994759588, angle)
			});
		}
		// The offset is seeded from the current millisecond, giving a value from 1 to 999. NewRow
		// adds it to the area number to build table row IDs, so IDs differ between runs for the
		// same model.
		int idOffset = new Random(DateTime.Now.Millisecond).Next(1, 1000);
		// Area numbers run across contours first and then layouts, so each layout continues the
		// count after the last outline.
		int areaNumber = 0;
		// Unlike the area count above, only bodies whose owner is a ConvertedValue produce outline
		// records here.
		foreach (BodySet body in bodies)
		{
			if (body.GetOwner() is ConvertedValue && body.GetOwner() != null)
			{
				foreach (Region region in body.GetRegions())
				{
					// Called once per region before its contours are sampled. Its effect is not
					// used directly in this method.
					AnalyzeRectangle(region);
					// Reset for each region, so only the first usable contour of a region carries
					// the owner name in its records.
					bool firstContour = true;
					foreach (ICurve contour in region.ContourList)
					{
						// Each contour is sampled at a 0.01 step, rebuilt as a curve from those
						// points, and then sampled again. A contour whose rebuilt curve is null is
						// skipped without using an area number.
						ICurve curve = AnnotationToolCommand.CreateCurve(GeometryHelper.SampleCurvePoints(contour, 0.01), 0.01, true, false);
						if (curve != null)
						{
							List<Point3D> points = GeometryHelper.SampleCurvePoints(curve, 0.01).ToList();
							// Fewer than three points cannot form an area. Such contours are
							// skipped, and they do not use an area number or clear firstContour.
							if (points.Count >= 3)
							{
								try
								{
									// The append makes the last point match the first, so the
									// tolerance check just below can drop that closing point. Each
									// vertex is then listed once, in order.
									if (points[0].X != points[points.Count - 1].X || points[0].Y != points[points.Count - 1].Y)
									{
										points.Add(points[0]);
									}
								}
								catch
								{
								}
								areaNumber++;
								if (AnnotationToolCommand.AreEqual3D(points[0], points[points.Count - 1], 1E-07))
								{
									points.RemoveAt(points.Count - 1);
								}
								// The first contour's shape record carries the owner name. Later
								// contours of the same region omit that field but otherwise have
								// the same layout, and their point count is read after the closing
								// point is removed.
								if (firstContour)
								{
									rows.Add(new[]
									{
										Field(995073145, s),
										Field(995073512, areaNumber),
										Field(994687650, body.GetOwner().GetName()),
										Field(995073076, StringDecoder.GetString(995073220)),
										Field(995073242, points.Count())
									});
								}
								else
								{
									rows.Add(new[]
									{
										Field(995073145, s),
										Field(995073512, areaNumber),
										Field(995073076, StringDecoder.GetString(995073220)),
										Field(995073242, points.Count())
									});
								}
								// Point numbers restart at 1 for each contour. Each point gets one
								// flat row and one table row.
								int pointNumber = 0;
								bool firstPoint = true;
								foreach (Point3D point in points)
								{
									pointNumber++;
									rows.Add(new[]
									{
										Field(995073145, s),
										Field(995073512, areaNumber),
										Field(995073255, pointNumber),
										Field(994826535, ToScaledValue(point.X)),
										Field(994826559, ToScaledValue(point.Y))
									});
									// Only the first point's table row carries the name, the flags
									// and the area number. Later points leave those cells empty so
									// the row group reads as one shape.
									Dictionary<string, string> row = NewRow(994794936);
									if (firstContour)
									{
										row[StringDecoder.GetString(994796004)] = firstPoint ? body.GetOwner().GetName() : string.Empty;
									}
									else
									{
										row[StringDecoder.GetString(994796004)] = firstPoint ? StringDecoder.GetString(995073168) : string.Empty;
									}
									// Table coordinates pass through RoundScaled and then
									// RoundValue, while the flat rows use ToScaledValue.
									row[StringDecoder.GetString(994826535)] = AnnotationToolCommand.RoundValue(RoundScaled(point.X)).ToString();
									row[StringDecoder.GetString(994826559)] = AnnotationToolCommand.RoundValue(RoundScaled(point.Y)).ToString();
									row[StringDecoder.GetString(995073190)] = firstPoint ? StringDecoder.GetString(994828774) : string.Empty;
									row[StringDecoder.GetString(995073200)] = string.Empty;
									row[StringDecoder.GetString(994820265)] = firstPoint ? StringDecoder.GetString(995073857) : string.Empty;
									row[StringDecoder.GetString(995073877)] = firstPoint ? areaNumber.ToString() : string.Empty;
									firstPoint = false;
								}
								firstContour = false;
							}
						}
					}
				}
			}
		}
		// Four decoded side names, indexed 0 to 3. The side and corner table rows of a rectangle
		// reuse them in that order.
		int[] sideNames = { 994829646, 994832160, 994821719, 994804397 };
		// Each layout takes one area number. Layouts of any other entity kind are ignored here,
		// even though the earlier area count may have included them.
		foreach (RebarLayout layout in layouts)
		{
			EntityKind entityKind = layout.GetSource().Kind;
			if (entityKind == EntityKind.Point)
			{
				areaNumber++;
				// With a rebar present, the section name comes from that bar's section key looked
				// up through the inner host. Without one, it comes from the layout section's
				// material via ResolveSectionName.
				if (layout.GetRebar() != null)
				{
					if (!new ValuePair(host, layout.GetRebar()).TryGetValue(Rebar.SectionKey, out object sectionValue))
					{
						e = null;
						return false;
					}
					OperatorKind section = (dynamic)sectionValue;
					rows.Add(new[]
					{
						Field(995073145, s),
						Field(995073512, areaNumber),
						Field(994687650, catalog.ResolveAltName(section)),
						Field(995073076, StringDecoder.GetString(995073896)),
						Field(994685070, catalog.GetName(layout.GetRebar())),
						Field(994811229, ToScaledValue(((Point2D)layout.Elements[0]).X)),
						Field(994811220, ToScaledValue(((Point2D)layout.Elements[0]).Y))
					});
					Dictionary<string, string> row = NewRow(994795134);
					row[StringDecoder.GetString(994796004)] = catalog.ResolveAltName(section);
					row[StringDecoder.GetString(995073916)] = RoundScaled(((Point2D)layout.Elements[0]).X).ToString();
					row[StringDecoder.GetString(995073906)] = RoundScaled(((Point2D)layout.Elements[0]).Y).ToString();
					row[StringDecoder.GetString(995073792)] = catalog.GetName(layout.GetRebar());
					row[StringDecoder.GetString(994819526)] = catalog.ComputeArea(layout.GetRebar()).ToString();
					row[StringDecoder.GetString(995073877)] = areaNumber.ToString();
				}
				else
				{
					Dimension dimension = layout.GetSection().GetMaterial();
					rows.Add(new[]
					{
						Field(995073145, s),
						Field(995073512, areaNumber),
						Field(994687650, catalog.ResolveSectionName(dimension)),
						Field(995073076, StringDecoder.GetString(995073896)),
						Field(994685070, catalog.GetName(layout.GetSection())),
						Field(994811229, ToScaledValue(((Point2D)layout.Elements[0]).X)),
						Field(994811220, ToScaledValue(((Point2D)layout.Elements[0]).Y))
					});
					Dictionary<string, string> row = NewRow(994795134);
					row[StringDecoder.GetString(994796004)] = catalog.ResolveSectionName(dimension);
					row[StringDecoder.GetString(995073916)] = RoundScaled(((Point2D)layout.Elements[0]).X).ToString();
					row[StringDecoder.GetString(995073906)] = RoundScaled(((Point2D)layout.Elements[0]).Y).ToString();
					row[StringDecoder.GetString(995073792)] = catalog.GetName(layout.GetSection());
					row[StringDecoder.GetString(994819526)] = catalog.ComputeArea(layout.GetSection()).ToString();
					row[StringDecoder.GetString(995073877)] = areaNumber.ToString();
				}
			}
			else if (entityKind == EntityKind.Rectangle)
			{
				areaNumber++;
				// A rectangle layout's Elements hold, by index: origin 0, width point 1, height
				// point 2, spacings 3 and 4, corner bar 5, main bar 6, tie bar 7, cover 8, cover
				// section 9, hook flag 10, and hook values 11 and 12.
				Rebar cornerBar = layout.Elements[5];
				Rebar mainBar = layout.Elements[6];
				Rebar tieBar = layout.Elements[7];
				Point2D origin = layout.Elements[0];
				Point2D widthPoint = layout.Elements[1];
				Point2D heightPoint = layout.Elements[2];
				if (!new ValuePair(host, mainBar).TryGetValue(Rebar.SectionKey, out object mainSectionValue))
				{
					e = null;
					return false;
				}
				OperatorKind mainSection = (dynamic)mainSectionValue;
				// The direction from the origin to the width point is folded into [0, 180). For
				// example, −30° becomes 150°.
				double rotation = Math.Atan2(widthPoint.Y - origin.Y, widthPoint.X - origin.X) * 180.0 / Math.PI;
				while (rotation < 0.0)
				{
					rotation += 180.0;
				}
				while (rotation >= 180.0)
				{
					rotation -= 180.0;
				}
				// The doubled distance is reduced by the tie bar's diameter. For example, a
				// distance of 200 with a tie radius of 5 gives a width of 390.
				double width = 2.0 * origin.DistanceTo(widthPoint) - 2.0 * tieBar.GetRadius();
				double height = 2.0 * origin.DistanceTo(heightPoint) - 2.0 * tieBar.GetRadius();
				double spacingX = layout.Elements[3];
				double spacingY = layout.Elements[4];
				double cover = layout.Elements[8];
				bool hasHooks = layout.Elements[10];
				double hookY = 0.0;
				double hookX = 0.0;
				// Hook values are read only when the flag is set. Otherwise both stay 0.
				if (hasHooks)
				{
					hookY = layout.Elements[11];
					hookX = layout.Elements[12];
				}
				// A negative cover means the layout has no cover section. Its records then
				// describe the bare shape, with the tie bar attached to the shape table row.
				if (cover >= 0.0)
				{
					OperatorKind coverSection = layout.Elements[9];
					// Adding this to the width cancels the tie term, so the outer size is
					// 2·(distance + cover). With a distance of 200 and a cover of 25, the result
					// is 450.
					double coverOffset = 2.0 * (cover + tieBar.GetRadius());
					rows.Add(new[]
					{
						Field(995073145, s),
						Field(995073512, areaNumber),
						Field(994687650, coverSection.GetName()),
						Field(994688440, catalog.ResolveAltName(mainSection)),
						Field(995073076, StringDecoder.GetString(995073808)),
						Field(994804429, ToScaledValue(height + coverOffset)),
						Field(994831812, ToScaledValue(width + coverOffset)),
						Field(994811229, ToScaledValue(((Point2D)layout.Elements[0]).X)),
						Field(994811220, ToScaledValue(((Point2D)layout.Elements[0]).Y)),
						Field(995073845, rotation)
					});
					Dictionary<string, string> row = NewRow(994794603);
					row[StringDecoder.GetString(994796004)] = coverSection.GetName();
					row[StringDecoder.GetString(995073916)] = RoundScaled(((Point2D)layout.Elements[0]).X).ToString();
					row[StringDecoder.GetString(995073906)] = RoundScaled(((Point2D)layout.Elements[0]).Y).ToString();
					row[StringDecoder.GetString(994608077)] = AnnotationToolCommand.RoundValue(rotation).ToString();
					row[StringDecoder.GetString(994811280)] = RoundScaled(height + coverOffset).ToString();
					row[StringDecoder.GetString(994807373)] = RoundScaled(width + coverOffset).ToString();
					row[StringDecoder.GetString(995073190)] = StringDecoder.GetString(994828780);
					row[StringDecoder.GetString(995073200)] = catalog.ResolveAltName(mainSection);
					row[StringDecoder.GetString(994820265)] = StringDecoder.GetString(995073857);
					row[StringDecoder.GetString(995073877)] = areaNumber.ToString();
				}
				else
				{
					rows.Add(new[]
					{
						Field(995073145, s),
						Field(995073512, areaNumber),
						Field(994687650, catalog.ResolveAltName(mainSection)),
						Field(995073076, StringDecoder.GetString(995073749)),
						Field(994804429, ToScaledValue(height)),
						Field(994831812, ToScaledValue(width)),
						Field(994811229, ToScaledValue(((Point2D)layout.Elements[0]).X)),
						Field(994811220, ToScaledValue(((Point2D)layout.Elements[0]).Y)),
						Field(995073845, rotation)
					});
					Dictionary<string, string> row = NewRow(994795264);
					row[StringDecoder.GetString(994796004)] = catalog.ResolveAltName(mainSection);
					row[StringDecoder.GetString(995073916)] = RoundScaled(((Point2D)layout.Elements[0]).X).ToString();
					row[StringDecoder.GetString(995073906)] = RoundScaled(((Point2D)layout.Elements[0]).Y).ToString();
					row[StringDecoder.GetString(994608077)] = AnnotationToolCommand.RoundValue(rotation).ToString();
					row[StringDecoder.GetString(994811280)] = RoundScaled(height).ToString();
					row[StringDecoder.GetString(994807373)] = RoundScaled(width).ToString();
					row[StringDecoder.GetString(995073764)] = catalog.GetName(tieBar);
					row[StringDecoder.GetString(995073783)] = catalog.ComputeArea(tieBar).ToString();
					row[StringDecoder.GetString(995073877)] = areaNumber.ToString();
				}
				// Sides 1 to 4 alternate between X and Y values, in the order X, Y, X, Y. The same
				// index picks a hook value or a length value.
				double[] hookValues = { hookX, hookY, hookX, hookY };
				// Each side length is the per-direction spacing element minus 2. For example, a
				// spacing of 6 gives 4.
				double[] lengthValues = { spacingX - 2.0, spacingY - 2.0, spacingX - 2.0, spacingY - 2.0 };
				// Flat side rows are numbered 1 to 4 and carry a hook value or a length value,
				// never both. The cover field is added only when a cover exists.
				for (int side = 1; side <= 4; side++)
				{
					List<(string Key, object[] Values)> fields = new List<(string Key, object[] Values)>
					{
						Field(995073145, s),
						Field(995073512, areaNumber),
						Field(995073999, side),
						Field(995073984, catalog.GetName(mainBar))
					};
					if (hasHooks)
					{
						fields.Add(Field(995074002, ToScaledValue(hookValues[side - 1])));
					}
					else
					{
						fields.Add(Field(995073637, lengthValues[side - 1]));
					}
					if (cover >= 0.0)
					{
						fields.Add(Field(995074041, ToScaledValue(cover + tieBar.GetRadius())));
					}
					rows.Add(fields.ToArray());
				}
				double coverValue = AnnotationToolCommand.RoundValue(cover + tieBar.GetRadius());
				// The table side rows use indices 0 to 3 with the decoded side names instead of
				// numbers. The hook flag decides which of the two value cells is filled.
				for (int side = 0; side < 4; side++)
				{
					Dictionary<string, string> sideRow = NewRow(994795041);
					sideRow[StringDecoder.GetString(995073930)] = string.Empty;
					sideRow[StringDecoder.GetString(995073946)] = StringDecoder.GetString(sideNames[side]);
					sideRow[StringDecoder.GetString(995073792)] = catalog.GetName(mainBar);
					sideRow[StringDecoder.GetString(994819526)] = catalog.ComputeArea(mainBar).ToString();
					if (hasHooks)
					{
						sideRow[StringDecoder.GetString(995073961)] = StringDecoder.GetString(994801154);
						sideRow[StringDecoder.GetString(995073976)] = RoundScaled(hookValues[side]).ToString();
						sideRow[StringDecoder.GetString(995073611)] = string.Empty;
					}
					else
					{
						sideRow[StringDecoder.GetString(995073961)] = StringDecoder.GetString(995073649);
						sideRow[StringDecoder.GetString(995073976)] = string.Empty;
						sideRow[StringDecoder.GetString(995073611)] = lengthValues[side].ToString();
					}
					// The cover cell is left empty when there is no cover section or the rounded
					// cover plus tie radius is exactly zero.
					sideRow[StringDecoder.GetString(995073626)] = cover >= 0.0 && coverValue != 0.0 ? RoundScaled(coverValue).ToString() : string.Empty;
				}
				// Four corner rows all name the same corner bar, first numbered in the flat rows
				// and then named in the table rows.
				for (int corner = 1; corner <= 4; corner++)
				{
					rows.Add(new[]
					{
						Field(995073145, s),
						Field(995073512, areaNumber),
						Field(995073540, corner),
						Field(995073563, catalog.GetName(cornerBar))
					});
				}
				for (int corner = 0; corner < 4; corner++)
				{
					Dictionary<string, string> cornerRow = NewRow(994795239);
					cornerRow[StringDecoder.GetString(995073930)] = string.Empty;
					cornerRow[StringDecoder.GetString(995073575)] = StringDecoder.GetString(sideNames[corner]);
					cornerRow[StringDecoder.GetString(995073792)] = catalog.GetName(cornerBar);
					cornerRow[StringDecoder.GetString(994819526)] = catalog.ComputeArea(cornerBar).ToString();
				}
				// A single tie record closes the rectangle's records in both collections.
				rows.Add(new[]
				{
					Field(995073145, s),
					Field(995073512, areaNumber),
					Field(995073588, catalog.GetName(tieBar))
				});
				Dictionary<string, string> tieRow = NewRow(994795178);
				tieRow[StringDecoder.GetString(995073930)] = string.Empty;
				tieRow[StringDecoder.GetString(995073735)] = catalog.GetName(tieBar);
				tieRow[StringDecoder.GetString(994819526)] = catalog.ComputeArea(tieBar).ToString();
			}
			else if (entityKind == EntityKind.Circle)
			{
				areaNumber++;
				// A circle layout's Elements hold, by index: center 0, edge point 1, bar count 2,
				// main bar 3, tie bar 4, cover 5, and cover section 6.
				Rebar mainBar = layout.Elements[3];
				Rebar tieBar = layout.Elements[4];
				Point2D center = layout.Elements[0];
				Point2D edge = layout.Elements[1];
				// As with the rectangle, the tie bar's diameter is subtracted from twice the
				// radius. For example, an edge 150 away with a tie radius of 5 gives 290.
				double diameter = 2.0 * center.DistanceTo(edge) - 2.0 * tieBar.GetRadius();
				double barCount = layout.Elements[2];
				if (!new ValuePair(host, mainBar).TryGetValue(Rebar.SectionKey, out object mainSectionValue))
				{
					e = null;
					return false;
				}
				OperatorKind mainSection = (dynamic)mainSectionValue;
				// Unlike the rectangle rotation, this angle is not folded and stays in (−180,
				// 180].
				double rotation = Math.Atan2(edge.Y - center.Y, edge.X - center.X) * 180.0 / Math.PI;
				double cover = layout.Elements[5];
				// With a cover, the shape record uses the cover section's name and the outer
				// diameter, 2·(distance + cover). The table row then stores the unadjusted cover,
				// while the flat ring row stores cover plus the tie radius.
				if (cover >= 0.0)
				{
					OperatorKind coverSection = layout.Elements[6];
					double coverOffset = 2.0 * (cover + tieBar.GetRadius());
					rows.Add(new[]
					{
						Field(995073145, s),
						Field(995073512, areaNumber),
						Field(994687650, coverSection.GetName()),
						Field(994688440, catalog.ResolveAltName(mainSection)),
						Field(995073076, StringDecoder.GetString(995073669)),
						Field(994804429, ToScaledValue(diameter + coverOffset)),
						Field(994811229, ToScaledValue(((Point2D)layout.Elements[0]).X)),
						Field(994811220, ToScaledValue(((Point2D)layout.Elements[0]).Y))
					});
					Dictionary<string, string> row = NewRow(994794041);
					row[StringDecoder.GetString(994796004)] = coverSection.GetName();
					row[StringDecoder.GetString(995073916)] = RoundScaled(((Point2D)layout.Elements[0]).X).ToString();
					row[StringDecoder.GetString(995073906)] = RoundScaled(((Point2D)layout.Elements[0]).Y).ToString();
					row[StringDecoder.GetString(994810905)] = RoundScaled(diameter + coverOffset).ToString();
					row[StringDecoder.GetString(995073190)] = StringDecoder.GetString(994828780);
					row[StringDecoder.GetString(995073200)] = catalog.ResolveAltName(mainSection);
					row[StringDecoder.GetString(995073611)] = barCount.ToString();
					row[StringDecoder.GetString(995073764)] = catalog.GetName(tieBar);
					row[StringDecoder.GetString(995073683)] = catalog.ComputeArea(tieBar).ToString();
					row[StringDecoder.GetString(995073792)] = catalog.GetName(mainBar);
					row[StringDecoder.GetString(995073698)] = catalog.ComputeArea(mainBar).ToString();
					row[StringDecoder.GetString(995073626)] = RoundScaled(cover).ToString();
					row[StringDecoder.GetString(994608077)] = AnnotationToolCommand.RoundValue(rotation).ToString();
					row[StringDecoder.GetString(994820265)] = StringDecoder.GetString(995073857);
					row[StringDecoder.GetString(995073877)] = areaNumber.ToString();
					// A circle has a single ring, recorded as side 1 with the bar count and a zero
					// final field.
					rows.Add(new[]
					{
						Field(995073145, s),
						Field(995073512, areaNumber),
						Field(995073999, 1),
						Field(995073984, catalog.GetName(mainBar)),
						Field(995074041, ToScaledValue(cover + tieBar.GetRadius())),
						Field(995073714, barCount),
						Field(995057990, 0.0)
					});
					rows.Add(new[]
					{
						Field(995073145, s),
						Field(995073512, areaNumber),
						Field(995073588, catalog.GetName(tieBar))
					});
				}
				else
				{
					// Without a cover, the shape, ring and tie rows are written first and the
					// table row last. The ring row has no cover field, and its final field is the
					// integer 0 instead of 0.0.
					rows.Add(new[]
					{
						Field(995073145, s),
						Field(995073512, areaNumber),
						Field(994687650, catalog.ResolveAltName(mainSection)),
						Field(995073076, StringDecoder.GetString(995058001)),
						Field(994804429, ToScaledValue(diameter)),
						Field(994811229, ToScaledValue(((Point2D)layout.Elements[0]).X)),
						Field(994811220, ToScaledValue(((Point2D)layout.Elements[0]).Y))
					});
					rows.Add(new[]
					{
						Field(995073145, s),
						Field(995073512, areaNumber),
						Field(995073999, 1),
						Field(995073984, catalog.GetName(mainBar)),
						Field(995073714, barCount),
						Field(995057990, 0)
					});
					rows.Add(new[]
					{
						Field(995073145, s),
						Field(995073512, areaNumber),
						Field(995073588, catalog.GetName(tieBar))
					});
					Dictionary<string, string> row = NewRow(994795465);
					row[StringDecoder.GetString(994796004)] = catalog.ResolveAltName(mainSection);
					row[StringDecoder.GetString(995073916)] = RoundScaled(((Point2D)layout.Elements[0]).X).ToString();
					row[StringDecoder.GetString(995073906)] = RoundScaled(((Point2D)layout.Elements[0]).Y).ToString();
					row[StringDecoder.GetString(994608077)] = AnnotationToolCommand.RoundValue(rotation).ToString();
					row[StringDecoder.GetString(994810905)] = RoundScaled(diameter).ToString();
					row[StringDecoder.GetString(995073611)] = AnnotationToolCommand.RoundValue(barCount).ToString();
					row[StringDecoder.GetString(995073792)] = catalog.GetName(mainBar);
					row[StringDecoder.GetString(995073698)] = catalog.ComputeArea(mainBar).ToString();
					row[StringDecoder.GetString(995073764)] = catalog.GetName(tieBar);
					row[StringDecoder.GetString(995073783)] = catalog.ComputeArea(tieBar).ToString();
					row[StringDecoder.GetString(995073877)] = areaNumber.ToString();
				}
			}
			else if (entityKind == EntityKind.Line)
			{
				// A line layout's Elements hold, by index: start 0, end 1, bar count 2, stagger
				// flag 3, bar 4, spacing flag 5, and spacing 6.
				areaNumber++;
				Point2D start = layout.Elements[0];
				Point2D end = layout.Elements[1];
				double length = start.DistanceTo(end);
				double count = layout.Elements[2];
				// By default the bars are spread evenly along the line, so 5 bars over a length of
				// 400 give a spacing of 100.
				double spacing = length / (count - 1.0);
				bool isStaggered = layout.Elements[3];
				Rebar bar = layout.Elements[4];
				if (!new ValuePair(host, bar).TryGetValue(Rebar.SectionKey, out object sectionValue))
				{
					e = null;
					return false;
				}
				OperatorKind section = (dynamic)sectionValue;
				// When the flag is set, the stored spacing replaces the derived one in both
				// outputs.
				bool hasSpacing = layout.Elements[5];
				if (hasSpacing)
				{
					spacing = layout.Elements[6];
				}
				rows.Add(new[]
				{
					Field(995073145, s),
					Field(995073512, areaNumber),
					Field(994687650, catalog.ResolveAltName(section)),
					Field(995073076, StringDecoder.GetString(995058044)),
					Field(994685070, catalog.GetName(bar)),
					Field(994801880, ToScaledValue(spacing)),
					Field(995057935, isStaggered ? StringDecoder.GetString(994799370) : StringDecoder.GetString(994802120)),
					Field(994810514, ToScaledValue(start.X)),
					Field(994810533, ToScaledValue(start.Y)),
					Field(994810556, ToScaledValue(end.X)),
					Field(994810551, ToScaledValue(end.Y))
				});
				Dictionary<string, string> row = NewRow(994795441);
				row[StringDecoder.GetString(994796004)] = catalog.ResolveAltName(section);
				row[StringDecoder.GetString(994810514)] = RoundScaled(start.X).ToString();
				row[StringDecoder.GetString(994810533)] = RoundScaled(start.Y).ToString();
				row[StringDecoder.GetString(994810556)] = RoundScaled(end.X).ToString();
				row[StringDecoder.GetString(994810551)] = RoundScaled(end.Y).ToString();
				row[StringDecoder.GetString(995073792)] = catalog.GetName(bar);
				row[StringDecoder.GetString(994819526)] = catalog.ComputeArea(bar).ToString();
				// The table writes the stagger flag with the same two decoded values used
				// elsewhere for the shape flags. The flat row uses a different pair.
				row[StringDecoder.GetString(995057922)] = isStaggered ? StringDecoder.GetString(994828780) : StringDecoder.GetString(994828774);
				row[StringDecoder.GetString(995073961)] = StringDecoder.GetString(994801154);
				row[StringDecoder.GetString(995073976)] = RoundScaled(spacing).ToString();
				row[StringDecoder.GetString(995073611)] = string.Empty;
				row[StringDecoder.GetString(995073877)] = areaNumber.ToString();
			}
		}
		// Only the collection matching the export type is returned, although both were built.
		if (exportType == SDExportType.E2K)
		{
			e = rows;
		}
		else
		{
			e = tables;
		}
		return true;

		(string Key, object[] Values) Field(int id, object value)
		{
			// Decodes the key and wraps the value in a one-element array, the shape every flat row
			// field uses.
			return (StringDecoder.GetString(id), new object[1] { value });
		}

		// Gets or creates the list for the decoded table key, appends a new row, and fills the
		// three cells every table row shares. The row is returned so the caller can add its own
		// cells to it.
		Dictionary<string, string> NewRow(int tableId)
		{
			string tableKey = StringDecoder.GetString(tableId);
			if (!tables.ContainsKey(tableKey))
			{
				tables[tableKey] = new List<Dictionary<string, string>>();
			}
			Dictionary<string, string> newRow = new Dictionary<string, string>();
			tables[tableKey].Add(newRow);
			newRow[StringDecoder.GetString(995073270)] = StringDecoder.GetString(994797601);
			newRow[StringDecoder.GetString(994795855)] = s;
			// The ID reads areaNumber when NewRow is called, not when the area was created. Every
			// row written during one area therefore gets the same prefixed ID, for example area 3
			// with an offset of 412 gives 415.
			newRow[StringDecoder.GetString(995073152)] = StringDecoder.GetString(994797065) + (areaNumber + idOffset).ToString();
			return newRow;
		}
	}
}
