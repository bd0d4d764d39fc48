/*
 * Builds the 2D cross-section of two channel sections with attached plates. TryEvaluate reads the
 * operator, size, gap and mirror flag from the host and looks up the channel dimensions for that
 * size in SteelSectionTables. From these it traces one closed channel outline of lines and fillet
 * arcs, centred on the origin. Two clones of that outline are placed back to back and each is
 * moved half the gap sideways. AddPlates then stacks rectangular plates outward on the top, bottom
 * and both sides, and every region goes into one RegionCollection tagged with the operator kind.
 */
#pragma warning disable CS1591

using System; using System.Collections.Generic; using Dialogs; 
 using wrj = devDept.Eyeshot.Entities; using erj = devDept.Geometry; 

[System.Serializable]
internal sealed class ProfileBuilder:ProfileBuilderBase
	{
	/// <summary>
	/// Key looked up on the host to get the operator kind that tags the final region collection.
	/// </summary>
	protected readonly ParameterKey Context;
	/// <summary>
	/// Supplies the element groups and fixed size arrays that AddPlates turns into plates.
	/// </summary>
	protected readonly ChannelData Data;
	internal ProfileBuilder(ProfileCatalog catalog,ParameterKey key,ParameterKey context,ChannelData data):base(catalog,key,false,StringDecoder.GetString(994725065))
		{
		Context=context;
		Data=data;
		}
	/// <summary>
	/// A failed lookup clears success, but evaluation carries on and the returned flag reports it
	/// alongside the built result.
	/// </summary>
	internal override bool TryEvaluate(ICalcerHost host, out object result)
		{
		var success=true;
		List<wrj.ICurve>curves=new List<wrj.ICurve>();
		ICalcerHost parentHost=null;
		// When the host is a ValuePair, its first member becomes the host that AddPlates pairs
		// with each element; otherwise that host stays null.
		if(host is ValuePair pair)
			{
			parentHost=pair.First();
			pair.Second();
			}
		if(!host.TryGetValue2(Context,out dynamic operatorValue))
			{
			success=false;
			}
		OperatorKind operatorKind=operatorValue;
		LengthUnit unit=0;
		if(host.TryGetValue2(ContextKey.ArcSegmentKey,out dynamic arcValue))
			{
			unit=((ArcSegmentValue)arcValue).Unit;
			}
		// A nonzero unit on the arc segment value short-circuits with an empty body set and a true
		// result.
		if(unit!=0)
			{
			result=new BodySet[]{};
			return true;
			}
		if(!host.TryGetValue2(ChannelData.InputLiteral,out dynamic size))
			{
			success=false;
			}
		double sizeValue=size;
		if(!host.TryGetValue2(ChannelData.TotalLiteral,out dynamic gap))
			{
			success=false;
			}
		double gapValue=gap;
		if(!host.TryGetValue2(ChannelData.BaseLiteral,out dynamic spacing))
			{
			success=false;
			}
		double spacingValue=spacing;
		if(!host.TryGetValue2(ChannelData.EnabledLiteral,out dynamic mirror))
			{
			success=false;
			}
		bool mirrored=mirror;
		double flangeWidth=SteelSectionTables.GetValue(SectionKind.Channel,Axis.FlangeWidth,sizeValue);
		double webThickness=SteelSectionTables.GetValue(SectionKind.Channel,Axis.WebThickness,sizeValue);
		double rootRadius=SteelSectionTables.GetValue(SectionKind.Channel,Axis.RootRadius,sizeValue);
		double toeRadius=SteelSectionTables.GetValue(SectionKind.Channel,Axis.ToeRadius,sizeValue);
		double flangeDepth=SteelSectionTables.GetValue(SectionKind.Channel,Axis.FlangeDepth,sizeValue);
		double webDepth=SteelSectionTables.GetValue(SectionKind.Channel,Axis.WebDepth,sizeValue);
		double leftX=-flangeWidth/2;
		double filletRadius=rootRadius;
		// span and the rise flangeDepth minus rootRadius form a right triangle; its angle and
		// hypotenuse, together with the fillet radius, give flangeAngle, which places the fillet
		// tangent points on the sloped inner flange face.
		double span=flangeWidth/2-webThickness-filletRadius;
		double diagonal=Math.Sqrt(Math.Pow(flangeDepth-rootRadius,2)+Math.Pow(span,2));
		double slopeAngle=Math.Atan((flangeDepth-rootRadius)/span);
		double offsetAngle=Math.Acos(filletRadius/diagonal);
		double flangeAngle=Math.PI-slopeAngle-offsetAngle;
		// Steps back from the root fillet centre by one radius along flangeAngle; with a
		// flangeAngle of π/2, rootEndX equals the centre x and rootEndY is webDepth/2 plus the
		// full radius.
		double rootEndX=leftX+webThickness+filletRadius-filletRadius*Math.Cos(flangeAngle);
		double rootEndY=webDepth/2+filletRadius*Math.Sin(flangeAngle);
		double complementAngle=Math.PI/2-flangeAngle;
		double taperRise=flangeWidth/2*Math.Tan(complementAngle);
		double toeTangent=toeRadius*Math.Tan(flangeAngle/2);
		double toeStartX=leftX+flangeWidth-toeRadius+toeRadius*Math.Cos(flangeAngle);
		double toeStartY=size/2.0-rootRadius+taperRise+toeTangent-toeRadius*Math.Sin(flangeAngle);
		double tipX=leftX+flangeWidth;
		// The tip and the toe fillet centre share one height: half the size, less the root radius,
		// plus the taper rise and the toe tangent length.
		double tipY=size/2.0-rootRadius+taperRise+toeTangent;
		double rootCenterX=leftX+webThickness+filletRadius;
		double rootCenterY=size/2.0-flangeDepth;
		double toeCenterX=leftX+flangeWidth-toeRadius;
		double toeCenterY=size/2.0-rootRadius+taperRise+toeTangent;
		// Twelve curves close one loop from the upper tip, round the outer faces and back of the
		// web, then inward through the lower toe fillet, sloped face, root fillet and inner web
		// face, and back out the upper side; lower points reuse the upper values with y negated.
		curves.Add(new wrj.Line(erj.Plane.XY,new erj.Point2D(tipX,tipY),new erj.Point2D(leftX+flangeWidth,size/2.0)));
		curves.Add(new wrj.Line(erj.Plane.XY,new erj.Point2D(leftX+flangeWidth,size/2.0),new erj.Point2D(leftX,size/2.0)));
		curves.Add(new wrj.Line(erj.Plane.XY,new erj.Point2D(leftX,size/2.0),new erj.Point2D(leftX,-size/2.0)));
		curves.Add(new wrj.Line(erj.Plane.XY,new erj.Point2D(leftX,-size/2.0),new erj.Point2D(leftX+flangeWidth,-size/2.0)));
		curves.Add(new wrj.Line(erj.Plane.XY,new erj.Point2D(leftX+flangeWidth,-size/2.0),new erj.Point2D(tipX,-tipY)));
		// Arcs take the centre first, then the start and end points.
		curves.Add(new wrj.Arc(erj.Plane.XY,new erj.Point2D(toeCenterX,-toeCenterY),new erj.Point2D(tipX,-tipY),new erj.Point2D(toeStartX,-toeStartY)));
		curves.Add(new wrj.Line(erj.Plane.XY,new erj.Point2D(toeStartX,-toeStartY),new erj.Point2D(rootEndX,-rootEndY)));
		curves.Add(new wrj.Arc(erj.Plane.XY,new erj.Point2D(rootCenterX,-rootCenterY),new erj.Point2D(leftX+webThickness,-webDepth/2),new erj.Point2D(rootEndX,-rootEndY)));
		curves.Add(new wrj.Line(erj.Plane.XY,new erj.Point2D(leftX+webThickness,-webDepth/2),new erj.Point2D(leftX+webThickness,webDepth/2)));
		curves.Add(new wrj.Arc(erj.Plane.XY,new erj.Point2D(rootCenterX,rootCenterY),new erj.Point2D(rootEndX,rootEndY),new erj.Point2D(leftX+webThickness,webDepth/2)));
		curves.Add(new wrj.Line(erj.Plane.XY,new erj.Point2D(rootEndX,rootEndY),new erj.Point2D(toeStartX,toeStartY)));
		curves.Add(new wrj.Arc(erj.Plane.XY,new erj.Point2D(toeCenterX,toeCenterY),new erj.Point2D(toeStartX,toeStartY),new erj.Point2D(tipX,tipY)));
		List<wrj.Region>regions=new List<wrj.Region>();
		wrj.CompositeCurve outline=new wrj.CompositeCurve(curves);
		wrj.CompositeCurve first=outline.Clone() as wrj.CompositeCurve;
		// Exactly one copy is turned half a turn about Z, so the flag only chooses which copy
		// faces which way; the copies then sit gap/2 to the right and left.
		if(mirrored)
			{
			first.Rotate(Math.PI,erj.Vector3D.AxisZ);
			}
		first.Translate(gap/2.0,0);
		regions.Add(new wrj.Region(first,erj.Plane.XY));
		wrj.CompositeCurve second=outline.Clone() as wrj.CompositeCurve;
		if(!mirrored)
			{
			second.Rotate(Math.PI,erj.Vector3D.AxisZ);
			}
		second.Translate(-gap/2.0,0);
		regions.Add(new wrj.Region(second,erj.Plane.XY));
		// Side plates start at half the flange width plus half the gap from the centre line.
		double plateOffset=SteelSectionTables.GetValue(SectionKind.Channel,Axis.FlangeWidth,sizeValue)/2+gapValue/2;
		// Top and bottom plates start at half the section size and are turned ±90 degrees; side
		// plates use angles 0 and π.
		AddPlates(parentHost,regions,Data.PrimaryChild,Data.PrimaryRange,size/2.0,Math.PI/2);
		AddPlates(parentHost,regions,Data.PrimaryChild,Data.PrimaryRange,size/2.0,-Math.PI/2);
		AddPlates(parentHost,regions,Data.SecondaryChild,Data.SecondaryRange,plateOffset,0);
		AddPlates(parentHost,regions,Data.SecondaryChild,Data.SecondaryRange,plateOffset,Math.PI);
		RegionCollection collection=new RegionCollection(operatorKind,regions.ToArray());
		result=new BodySet[]{collection};
		return success;
	}
	/// <summary>
	/// Appends one rectangle region per plate size, placing the plates side by side outward from
	/// offset along the direction set by angle.
	/// </summary>
	private void AddPlates(ICalcerHost host,List<wrj.Region>regions,ElementGroup elements,(double Item1,double Item2)[]plates,double offset,double angle)
		{
		double width,height;
		double position=0;
		List<(double,double)>sizes=new List<(double,double)>();
		// Sizes read from element descriptors come first and the fixed tuples follow, so
		// descriptor plates sit nearest the section.
		if(elements!=null)
			{
			foreach(ElementDescriptor element in elements.Elements)
				{
				ValuePair pair=new ValuePair(host,element);
				double depth,thickness;
				pair.TryGetValue(ElementDescriptor.DepthKey,out dynamic depthValue);
				depth=depthValue;
				pair.TryGetValue(ElementDescriptor.Depth,out dynamic thicknessValue);
				thickness=thicknessValue;
				sizes.Add((depth,thickness));
				}
			}
		if(plates!=null)
			{
			foreach((double,double)plate in plates)
				{
				sizes.Add((plate.Item1,plate.Item2));
				}
			}
		foreach((double,double)plateSize in sizes)
			{
			// Item1 is the height across the stack and Item2 the width along it.
			height=plateSize.Item1;
			width=plateSize.Item2;
			wrj.CompositeCurve rectangle=new wrj.CompositeCurve(new List<wrj.ICurve>()
				{
				new wrj.Line(erj.Plane.XY,new erj.Point2D(-(width/2),-(height/2)),new erj.Point2D(width/2,-(height/2))),
				new wrj.Line(erj.Plane.XY,new erj.Point2D(width/2,-(height/2)),new erj.Point2D(width/2,height/2)),
				new wrj.Line(erj.Plane.XY,new erj.Point2D(width/2,height/2),new erj.Point2D(-(width/2),height/2)),
				new wrj.Line(erj.Plane.XY,new erj.Point2D(-(width/2),height/2),new erj.Point2D(-(width/2),-(height/2)))
				});
			// Each rectangle is centred half its width past the running position; with offset 100
			// and widths 10 then 12, the centres land at 105 and 116 before rotation.
			rectangle.Translate(offset+position+width/2,0,0);
			rectangle.Rotate(angle,erj.Vector3D.AxisZ);
			regions.Add(new wrj.Region(rectangle,erj.Plane.XY));
			position+=width;
			}
		}
	}
