/*
 * Builds a closed rectangular section outline as IBeamSpec segments. TryEvaluate reads a kind, a
 * height, a width and two wall thicknesses from the host, then adds two vertical walls and two
 * horizontal walls along the wall centre lines. It then makes four run-time-bound calls that pass
 * the growing list together with child lists and vertex arrays from the constructor's
 * BeamSpanCommand. aolg, whose parameters match the shape of those calls, lays (depth, length)
 * pieces end to end outward from an offset and rotates them into place. All dynamic conversion and
 * invocation sites are cached in two nested static classes.
 */
using System.Collections.Generic;

using System;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

using devDept.Geometry;
using Dialogs;

/// <summary>
/// The call-site caches are static fields, so they are shared by every instance and are not part of
/// the serialized state.
/// </summary>
[Serializable]
internal sealed class SectionProfileBuilder3 :
    ValueSourceBase
{

/// <summary>
/// Supplies PrimaryChild and FirstVertices to the top and bottom calls, and SecondaryChild and
/// SecondVertices to the right and left calls in TryEvaluate.
/// </summary>
protected readonly BeamSpanCommand dimensions;

/// <summary>
/// The command is stored only for the child lists and vertex arrays used later; the base receives
/// false and a name resolved through StringDecoder.
/// </summary>
internal SectionProfileBuilder3(CalcerNode parent, CalcerKey key,
BeamSpanCommand command) :
base(parent, key, false, StringDecoder.GetString(994725065))
{
dimensions = command;
}

/// <summary>
/// Returns false when any of the five host lookups fails, but result is still set to whatever
/// segments were built, so callers must check the return value before trusting result.
/// </summary>
internal override bool TryEvaluate(ICalcerHost host, out object result)
{
double height, width, webThickness, flangeThickness;
List<IBeamSpec> specs;
// Starts true and is only ever cleared, so one failed lookup makes the whole evaluation report
// failure.
bool success = true;
ICalcerHost source = null;
object kindValue;
OperatorKind kind;
// The cast goes through object so the as-test checks the runtime type; when host is not a
// ValuePair, source stays null and null is what the four appended calls receive.
ValuePair pair = (object)host as ValuePair;
if (pair != null)
{
source = pair.First();
// The second member's return value is discarded; only First feeds the appended segments.
pair.Second();
}
specs = new List<IBeamSpec>();
// A failed lookup only clears success; the conversion on the next line still runs on whatever the
// out value holds.
if (!host.TryGetValue2(NamedItem3.CalcValueKey, out kindValue))
{
success = false;
}
// The converter site is created on first use and then reused by every later evaluation of any
// instance.
kind = (SectionCallSites.SpecConverter ?? (SectionCallSites.SpecConverter = CallSite<Func<CallSite, object, OperatorKind>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(OperatorKind), typeof(SectionProfileBuilder3))))).Target(SectionCallSites.SpecConverter, kindValue);
object heightValue;
// Height is read from YCoordinate, width from XCoordinate, web thickness from PRatio and flange
// thickness from MRatio.
if (!host.TryGetValue2(BeamSpanCommand.YCoordinate, out heightValue))
{
success = false;
}
height = (SectionCallSites.HeightConverter ?? (SectionCallSites.HeightConverter = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(SectionProfileBuilder3))))).Target(SectionCallSites.HeightConverter, heightValue);
object widthValue;
if (!host.TryGetValue2(BeamSpanCommand.XCoordinate, out widthValue))
{
success = false;
}
width = (SectionCallSites.WidthConverter ?? (SectionCallSites.WidthConverter = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(SectionProfileBuilder3))))).Target(SectionCallSites.WidthConverter, widthValue);
object webValue;
if (!host.TryGetValue2(BeamSpanCommand.PRatio, out webValue))
{
success = false;
}
webThickness = (SectionCallSites.WebThicknessConverter ?? (SectionCallSites.WebThicknessConverter = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(SectionProfileBuilder3))))).Target(SectionCallSites.WebThicknessConverter, webValue);
object flangeValue;
if (!host.TryGetValue2(BeamSpanCommand.MRatio, out flangeValue))
{
success = false;
}
flangeThickness = (SectionCallSites.FlangeThicknessConverter ?? (SectionCallSites.FlangeThicknessConverter = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(SectionProfileBuilder3))))).Target(SectionCallSites.FlangeThicknessConverter, flangeValue);
// The web walls sit at x = ±(width/2 − webThickness/2) and run between the flange centre lines.
// For example, width 100, height 200, web 10 and flange 20 give walls at x = ±45 from y = −90 to y
// = 90.
specs.Add((IBeamSpec)new SegmentDimension(
new Point3D(-width / 2d + webThickness / 2d, -height / 2d + flangeThickness / 2d),
new Point3D(-width / 2d + webThickness / 2d, height / 2d - flangeThickness / 2d),
webThickness, kind, null, false));
specs.Add((IBeamSpec)new SegmentDimension(
new Point3D(width / 2d - webThickness / 2d, -height / 2d + flangeThickness / 2d),
new Point3D(width / 2d - webThickness / 2d, height / 2d - flangeThickness / 2d),
webThickness, kind, null, false));
// The flange walls sit at y = ±(height/2 − flangeThickness/2) and span between the web centre
// lines, so all four centre lines meet at the same corners; in the example above they run from x =
// −45 to 45 at y = ±90.
specs.Add((IBeamSpec)new SegmentDimension(
new Point3D(-width / 2d + webThickness / 2d, -height / 2d + flangeThickness / 2d),
new Point3D(width / 2d - webThickness / 2d, -height / 2d + flangeThickness / 2d),
flangeThickness, kind, null, false));
// After this wall come four calls bound at run time to a member named through StringDecoder. Their
// offset and angle pairs are height/2 with π/2, height/2 with −π/2, width/2 with 0, and width/2
// with π. kindValue is passed as object, so its runtime type is used when binding.
specs.Add((IBeamSpec)new SegmentDimension(
new Point3D(-width / 2d + webThickness / 2d, height / 2d - flangeThickness / 2d),
new Point3D(width / 2d - webThickness / 2d, height / 2d - flangeThickness / 2d),
flangeThickness, kind, null, false));
(SectionCallSites.InvokeWebArcTop ?? (SectionCallSites.InvokeWebArcTop = CallSite<Action<CallSite, SectionProfileBuilder3, ICalcerHost, List<IBeamSpec>, ElementListCalcer, ValueTuple<double, double>[], double, double, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.InvokeSimpleName | CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(995055479), null, typeof(SectionProfileBuilder3), new Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo[] {
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
})))).Target(SectionCallSites.InvokeWebArcTop, this, source, specs, dimensions.PrimaryChild, dimensions.FirstVertices, (height / 2d), (Math.PI / 2d), kindValue);
(SectionCallSites.InvokeWebArcBottom ?? (SectionCallSites.InvokeWebArcBottom = CallSite<Action<CallSite, SectionProfileBuilder3, ICalcerHost, List<IBeamSpec>, ElementListCalcer, ValueTuple<double, double>[], double, double, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.InvokeSimpleName | CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(995055368), null, typeof(SectionProfileBuilder3), new Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo[] {
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
})))).Target(SectionCallSites.InvokeWebArcBottom, this, source, specs, dimensions.PrimaryChild, dimensions.FirstVertices, (height / 2d), (-Math.PI / 2d), kindValue);
(SectionCallSites.InvokeFlangeArcRight ?? (SectionCallSites.InvokeFlangeArcRight = CallSite<Action<CallSite, SectionProfileBuilder3, ICalcerHost, List<IBeamSpec>, ElementListCalcer, ValueTuple<double, double>[], double, double, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.InvokeSimpleName | CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(995055389), null, typeof(SectionProfileBuilder3), new Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo[] {
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
})))).Target(SectionCallSites.InvokeFlangeArcRight, this, source, specs, dimensions.SecondaryChild, dimensions.SecondVertices, (width / 2d), 0d, kindValue);
(SectionCallSites.InvokeFlangeArcLeft ?? (SectionCallSites.InvokeFlangeArcLeft = CallSite<Action<CallSite, SectionProfileBuilder3, ICalcerHost, List<IBeamSpec>, ElementListCalcer, ValueTuple<double, double>[], double, double, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.InvokeSimpleName | CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(995055382), null, typeof(SectionProfileBuilder3), new Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo[] {
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
})))).Target(SectionCallSites.InvokeFlangeArcLeft, this, source, specs, dimensions.SecondaryChild, dimensions.SecondVertices, (width / 2d), Math.PI, kindValue);
// The array also holds any segments the four calls appended to specs, after the four walls.
result = specs.ToArray();
return success;
}

/// <summary>
/// Collects (depth, length) pieces, first from descriptors and then from extraPieces. It turns each
/// one into a segment, places it along +x starting at offset, and rotates it by angle about Z. With
/// both inputs null, specs is left unchanged.
/// </summary>
private void aolg(ICalcerHost host, List<IBeamSpec> specs, ElementListCalcer descriptors,
(double, double)[] extraPieces, double offset, double angle, OperatorKind kind)
{
// Running distance from offset to the start of the current piece.
double position = 0.0;
List<(double, double)> pieces = new List<(double, double)>();
double depth, length;
SegmentDimension segment;
if (descriptors != null)
{
foreach (ElementDescriptor descriptor in descriptors.items)
{
// Each descriptor's values are read through a pair with the host, so a value missing from the
// descriptor may be supplied by the host.
ValuePair pair = new ValuePair(host, descriptor);
double descriptorDepth, descriptorLength;
object depthValue;
// The lookup result is ignored; the conversion runs on whatever the out value holds.
pair.TryGetValue2(ElementDescriptor.DepthKey, out depthValue);
descriptorDepth = (PointCallSites.XConverter ?? (PointCallSites.XConverter = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(SectionProfileBuilder3))))).Target(PointCallSites.XConverter, depthValue);
object lengthValue;
pair.TryGetValue2(ElementDescriptor.EndValue, out lengthValue);
descriptorLength = (PointCallSites.LengthConverter ?? (PointCallSites.LengthConverter = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(SectionProfileBuilder3))))).Target(PointCallSites.LengthConverter, lengthValue);
pieces.Add((descriptorDepth, descriptorLength));
}
}
// Extra pieces always follow the descriptor pieces, so they are placed farther from offset.
if (extraPieces != null)
{
foreach ((double, double) extraPiece in extraPieces)
{
pieces.Add((extraPiece.Item1, extraPiece.Item2));
}
}
foreach ((double, double) piece in pieces)
{
depth = piece.Item1;
length = piece.Item2;
// The profile spans the full depth at x = 0 and extends length along x on the lower edge, centred
// on the origin vertically.
segment = new SegmentDimension(new Point3D(0d, -depth / 2d), new Point3D(0d, depth / 2d), new Point3D(length, -depth / 2d), kind, null, false);
// The translation is applied before the rotation, so offset and position are measured along the
// rotated direction. For example, offset 100 with pieces (10, 30) and (8, 20) shifts the pieces by
// 115 and 140, and angle π/2 then turns those shifts toward +y.
specs.Add(segment.CreateTransformed(new Translation((offset + position + (length / 2d)), 0d, 0d)).Rotate2(new Rotation(angle, Vector3D.AxisZ)));
// Advancing by the full length butts the next piece against this one.
position += length;
}
}
/// <summary>
/// Lazily created converter sites used by aolg.
/// </summary>
private static class PointCallSites
{
public static CallSite<Func<CallSite, object, double>> XConverter;
public static CallSite<Func<CallSite, object, double>> LengthConverter;
}
/// <summary>
/// Lazily created converter and invocation sites used by TryEvaluate.
/// </summary>
private static class SectionCallSites
{
public static CallSite<Func<CallSite, object, OperatorKind>> SpecConverter;
public static CallSite<Func<CallSite, object, double>> HeightConverter;
public static CallSite<Func<CallSite, object, double>> WidthConverter;
public static CallSite<Func<CallSite, object, double>> WebThicknessConverter;
public static CallSite<Func<CallSite, object, double>> FlangeThicknessConverter;
/// <summary>
/// The four invocation sites share one signature: receiver, host, specs, child list, extra pieces,
/// offset, angle and kind as object.
/// </summary>
public static CallSite<Action<CallSite, SectionProfileBuilder3, ICalcerHost, List<IBeamSpec>, ElementListCalcer, ValueTuple<double, double>[], double, double, object>> InvokeWebArcTop;
public static CallSite<Action<CallSite, SectionProfileBuilder3, ICalcerHost, List<IBeamSpec>, ElementListCalcer, ValueTuple<double, double>[], double, double, object>> InvokeWebArcBottom;
public static CallSite<Action<CallSite, SectionProfileBuilder3, ICalcerHost, List<IBeamSpec>, ElementListCalcer, ValueTuple<double, double>[], double, double, object>> InvokeFlangeArcRight;
public static CallSite<Action<CallSite, SectionProfileBuilder3, ICalcerHost, List<IBeamSpec>, ElementListCalcer, ValueTuple<double, double>[], double, double, object>> InvokeFlangeArcLeft;
}
}
