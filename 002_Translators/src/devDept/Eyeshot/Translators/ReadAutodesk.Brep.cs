/*
 * Converts Teigha B-rep builder data and native surfaces into Eyeshot Brep solids and trimmed
 * Surface arrays. BuildBrep first turns the input edges into shared vertices and edges. It then
 * walks complexes, shells and surfaces, using ConvertSurface to map each native surface to an
 * analytic surface, and builds loops from coedges. Closed tori and spheres that have no loops get
 * seam loops made up here. The Get*Surfaces family serves a separate path: GetBoundedSurfaces
 * dispatches on the shape of a bounded surface, and each converter trims its analytic surface with
 * the caller's curves, using a rev flag to set the flip direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Teigha.Core;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

namespace devDept.Eyeshot.Translators;

public partial class ReadAutodesk : ReadFileAsyncWithDrawings
{
	/// <summary>
	/// Input edge i is stored at index i of the edge list, because input edges are converted before
	/// anything else is appended. The coedge indices read later depend on that match. The seam
	/// edges made for closed tori and spheres are appended only after all input edges.
	/// </summary>
	private Brep BuildBrep(BrepBuilderInitialData e)
	{
		List<Point3D> list = new List<Point3D>();
		List<Brep.Edge> list2 = new List<Brep.Edge>();
		for (int i = 0; i < e.edges.Count; i++)
		{
			OdGeCurve3d odGeCurve3d = e.edges[i].GetCurve();
			GC.SuppressFinalize(odGeCurve3d);
			ICurve curve = ConvertCurve(odGeCurve3d, true);
			// Each endpoint is looked up among the vertices already collected, so edges that meet
			// at an equal point share one vertex index. A new vertex is appended only when no
			// match is found.
			int num = list.IndexOf(curve.StartPoint);
			if (num < 0)
			{
				list.Add(new Brep.Vertex(((Point2D)curve.StartPoint).ToArray()));
				num = list.Count - 1;
			}
			int num2 = list.IndexOf(curve.EndPoint);
			if (num2 < 0)
			{
				list.Add(new Brep.Vertex(((Point2D)curve.EndPoint).ToArray()));
				num2 = list.Count - 1;
			}
			list2.Add(new Brep.Edge(curve, num, num2));
		}
		List<Brep.Face> list3 = new List<Brep.Face>();
		List<List<Brep.Face>> list4 = new List<List<Brep.Face>>();
		BrepBuilderComplexArray complexes = e.complexes;
		// In each complex, shell 0 is treated as the outer shell and its faces go into the single
		// outer face list, even when there are several complexes. Every further shell gets its own
		// list, which later becomes one entry of Inners.
		for (int j = 0; j < complexes.Count; j++)
		{
			BrepBuilderShellsArray brepBuilderShellsArray = complexes[j];
			int index;
			for (index = 0; index < brepBuilderShellsArray.Count; index++)
			{
				BrepBuilderInitialSurfaceArray brepBuilderInitialSurfaceArray = brepBuilderShellsArray[index];
				List<Brep.Face> list5;
				if (index == 0)
				{
					list5 = list3;
				}
				else
				{
					list4.Add(new List<Brep.Face>());
					list5 = list4.Last();
				}
				int i;
				for (i = 0; i < brepBuilderInitialSurfaceArray.Count; i++)
				{
					BrepBuilderInitialSurface initialSurface = brepBuilderInitialSurfaceArray[i];
					// The surface's index within its shell is passed on to the converted surface.
					// A null result, from an unhandled type or a degenerate cone, drops the face
					// and its loops entirely.
					AnalyticSurf analyticSurf = ConvertSurface(initialSurface.pSurf, i, out var flag);
					if (analyticSurf == null)
					{
						continue;
					}
					// A loopless surface that is neither a torus nor a sphere keeps this empty
					// array, so its face is built without loops.
					Brep.Loop[] array = new Brep.Loop[initialSurface.loops.Count];
					int k;
					if (initialSurface.loops.Count == 0)
					{
						// A loopless torus is closed, so a seam is made here. The outer equator
						// circle, radius R+r, and a meridian circle of radius r centred R along
						// AxisX both pass through one vertex at R+r. For R=10 and r=2, the vertex
						// sits at 12 and the meridian spans 8 to 12 along AxisX.
						if (analyticSurf is ToroidalSurf toroidalSurf)
						{
							Plane plane = (Plane)toroidalSurf.Plane.Clone();
							Point3D point3D = plane.Origin + plane.AxisX * (toroidalSurf.MajorRadius + toroidalSurf.MinorRadius);
							list.Add(new Brep.Vertex(((Point2D)point3D).ToArray()));
							Circle edge = new Circle(plane, toroidalSurf.MajorRadius + toroidalSurf.MinorRadius);
							// Both edges start and end at the vertex just appended to the list.
							int num3 = list.Count - 1;
							list2.Add(new Brep.Edge(edge, num3, num3));
							int index2 = list2.Count - 1;
							Plane plane2 = new Plane(plane.Origin, plane.AxisX, plane.AxisZ);
							Point3D center = plane.Origin + plane.AxisX * toroidalSurf.MajorRadius;
							Circle edge2 = new Circle(plane2, center, toroidalSurf.MinorRadius);
							list2.Add(new Brep.Edge(edge2, num3, num3));
							int index3 = list2.Count - 1;
							// Equator forward, meridian forward, equator back, meridian back: the
							// loop walks around the seam and uses each edge once in each
							// direction.
							Brep.OrientedEdge[] edgeUse = new Brep.OrientedEdge[4]
							{
								new Brep.OrientedEdge(index2, isPositive: true),
								new Brep.OrientedEdge(index3, isPositive: true),
								new Brep.OrientedEdge(index2, isPositive: false),
								new Brep.OrientedEdge(index3, isPositive: false)
							};
							array = new Brep.Loop[1] { new Brep.Loop(edgeUse) };
						}
						else if (analyticSurf is SphericalSurf sphericalSurf)
						{
							Plane plane3 = sphericalSurf.Plane;
							Point3D point3D2 = plane3.Origin - plane3.AxisZ * sphericalSurf.Radius;
							Point3D point3D3 = plane3.Origin + plane3.AxisZ * sphericalSurf.Radius;
							list.Add(new Brep.Vertex(((Point2D)point3D2).ToArray()));
							list.Add(new Brep.Vertex(((Point2D)point3D3).ToArray()));
							Plane plane4 = new Plane(plane3.Origin, plane3.AxisX, plane3.AxisZ);
							Arc edge3 = new Arc(plane4, plane4.Origin, sphericalSurf.Radius, 4.71238898038469, 7.853981633974483);
							// The arc runs between the two pole vertices just appended to the list.
							list2.Add(new Brep.Edge(edge3, list.Count - 2, list.Count - 1));
							int index4 = list2.Count - 1;
							// Using the arc once forward and once backward forms the single seam
							// loop.
							Brep.OrientedEdge[] edgeUse2 = new Brep.OrientedEdge[2]
							{
								new Brep.OrientedEdge(index4, isPositive: true),
								new Brep.OrientedEdge(index4, isPositive: false)
							};
							array = new Brep.Loop[1] { new Brep.Loop(edgeUse2) };
						}
					}
					else
					{
						for (k = 0; k < initialSurface.loops.Count; k++)
						{
							BrepBuilderInitialLoop brepBuilderInitialLoop = initialSurface.loops[k];
							Brep.OrientedEdge[] array2 = new Brep.OrientedEdge[brepBuilderInitialLoop.coedges.Count];
							for (int l = 0; l < brepBuilderInitialLoop.coedges.Count; l++)
							{
								BrepBuilderInitialCoedge brepBuilderInitialCoedge = brepBuilderInitialLoop.coedges[l];
								// Coedge edge indices refer to the input edge order, which is the
								// same order as the edge list built above. kForward marks an edge
								// used in its own direction.
								array2[l] = new Brep.OrientedEdge((int)brepBuilderInitialCoedge.GetEdgeIndex(), brepBuilderInitialCoedge.direction == OdBrepBuilder.EntityDirection.kForward);
							}
							array[k] = new Brep.Loop(array2);
						}
					}
					// The face flag starts from the surface direction and is inverted when
					// ConvertSurface reports flipV. For example, a reversed surface with flipV set
					// gives true.
					bool isDoubleSided = initialSurface.direction == OdBrepBuilder.EntityDirection.kForward;
					if (flag)
					{
						isDoubleSided = !isDoubleSided;
					}
					list5.Add(new Brep.Face(analyticSurf, array, isDoubleSided, null));
				}
			}
		}
		// Only outer-shell faces go to the constructor. Inner shells are attached afterwards
		// through Inners, and only when at least one exists.
		Brep brep = new Brep(list.ToArray(), list2.ToArray(), list3.ToArray(), null, false, 0.001);
		if (list4.Count > 0)
		{
			Brep.Face[][] array3 = new Brep.Face[list4.Count][];
			for (int m = 0; m < list4.Count; m++)
			{
				array3[m] = list4[m].ToArray();
			}
			brep.Inners = array3;
		}
		// Seam splitting runs on the finished Brep, after all faces and inner shells are in place.
		UtilityEx.SplitEdgeOnSurfaceSeams(brep);
		return brep;
	}

	/// <summary>
	/// Maps a native surface to an analytic surface tagged with index i. flipV is set from the
	/// outer-normal test for cones, cylinders, elliptical cylinders, elliptical cones, spheres and
	/// tori, and stays false for planes and NURBS. Any type that returns no surface in its case,
	/// including the elliptical cone, ends at the final null.
	/// </summary>
	private AnalyticSurf ConvertSurface(OdGeSurface e, int i, out bool flipV)
	{
		flipV = false;
		switch (e.type())
		{
		case OdGe.EntityId.kCone:
		{
			OdGeCone odGeCone = new OdGeCone();
			odGeCone.Assign(e);
			flipV = !odGeCone.isOuterNormal();
			Vector3D vector3D = mj(odGeCone.axisOfSymmetry());
			Vector3D vector3D2 = mj(odGeCone.refAxis());
			Point3D point3D = mk(odGeCone.baseCenter());
			// The base plane takes the reference axis as X and axis × reference axis as Y, so the
			// signed distance to the apex tells which side the apex lies on. When that distance
			// and the half angle share a sign, the axis is reversed. For example, a distance of 5
			// with a half angle of 0.3 negates the axis, while 5 with -0.3 keeps it.
			Plane plane = new Plane(point3D, vector3D2, Vector3D.Cross(vector3D, vector3D2));
			double num = plane.DistanceTo(new Point3D(mh(odGeCone.apex())));
			double num2 = odGeCone.halfAngle();
			if ((num > 0.0 && num2 > 0.0) || (num < 0.0 && num2 < 0.0))
			{
				vector3D.Negate();
			}
			// A half angle or base radius below 1E-06 is treated as degenerate and yields null, so
			// BuildBrep skips that face.
			if (Math.Abs(num2) < 1E-06 || odGeCone.baseRadius() < 1E-06)
			{
				return null;
			}
			return new ConicalSurf(point3D, vector3D, vector3D2, odGeCone.baseRadius(), num2, i);
		}
		case OdGe.EntityId.kCylinder:
		{
			OdGeCylinder odGeCylinder = new OdGeCylinder();
			odGeCylinder.Assign(e);
			flipV = !odGeCylinder.isOuterNormal();
			return new CylindricalSurf(mk(odGeCylinder.origin()), mj(odGeCylinder.axisOfSymmetry()), mj(odGeCylinder.refAxis()), odGeCylinder.radius(), i);
		}
		case OdGe.EntityId.kEllipCylinder:
		{
			OdGeEllipCylinder odGeEllipCylinder = new OdGeEllipCylinder();
			odGeEllipCylinder.Assign(e);
			flipV = !odGeEllipCylinder.isOuterNormal();
			// The surface is represented as an elliptical arc between its start and end angles,
			// swept along the symmetry axis. Unlike the other cases, it gets index 0 rather than
			// i.
			Plane plane2 = new Plane(mk(odGeEllipCylinder.origin()), mj(odGeEllipCylinder.majorAxis()), mj(odGeEllipCylinder.minorAxis()));
			odGeEllipCylinder.getAngles(out var startAngle, out var endAngle);
			EllipticalArc ellipticalArc = new EllipticalArc(plane2, plane2.Origin, odGeEllipCylinder.majorRadius(), odGeEllipCylinder.minorRadius(), startAngle, endAngle);
			return new TabulatedSurf(ellipticalArc, mj(odGeEllipCylinder.axisOfSymmetry()), 0);
		}
		case OdGe.EntityId.kEllipCone:
		{
			OdGeEllipCone odGeEllipCone = new OdGeEllipCone();
			odGeEllipCone.Assign(e);
			flipV = !odGeEllipCone.isOuterNormal();
			break;
		}
		case OdGe.EntityId.kNurbSurface:
		{
			OdGeNurbSurface odGeNurbSurface = new OdGeNurbSurface();
			odGeNurbSurface.Assign(e);
			return ToNurbsSurf(odGeNurbSurface);
		}
		case OdGe.EntityId.kPlane:
		{
			OdGePlane odGePlane = new OdGePlane();
			odGePlane.Assign(e);
			Plane plane3 = new Plane(mk(odGePlane.pointOnPlane()), mj(odGePlane.normal()));
			return new PlanarSurf(plane3.Origin, plane3.AxisZ, plane3.AxisX, i);
		}
		case OdGe.EntityId.kSphere:
		{
			OdGeSphere odGeSphere = new OdGeSphere();
			odGeSphere.Assign(e);
			flipV = !odGeSphere.isOuterNormal();
			return new SphericalSurf(mk(odGeSphere.center()), mj(odGeSphere.northAxis()), mj(odGeSphere.refAxis()), odGeSphere.radius(), i);
		}
		case OdGe.EntityId.kTorus:
		{
			OdGeTorus odGeTorus = new OdGeTorus();
			odGeTorus.Assign(e);
			flipV = !odGeTorus.isOuterNormal();
			// Only the torus minor radius is made positive here; the sphere radius above is passed
			// on as returned.
			return new ToroidalSurf(mk(odGeTorus.center()), mj(odGeTorus.axisOfSymmetry()), mj(odGeTorus.refAxis()), odGeTorus.majorRadius(), Math.Abs(odGeTorus.minorRadius()), i);
		}
		}
		return null;
	}

	/// <summary>
	/// Trims the converted NURBS surface with the given curves, without flipping.
	/// </summary>
	private Surface[] ToNurbsSurfaces(OdGeNurbSurface e, List<ICurve> trim)
	{
		NurbsSurf surface = ToNurbsSurf(e);
		return ((AnalyticSurf)surface).GetSurface(trim.ToArray(), false);
	}

	/// <summary>
	/// Control points arrive as one flat list with U as the outer index, so point i goes to [i /
	/// countV, i % countV]. num holds the V index; when it reaches countV-1 it is reset and the U
	/// index advances. With countV=3, points 0-2 fill row 0 and point 3 starts row 1.
	/// </summary>
	private NurbsSurf ToNurbsSurf(OdGeNurbSurface e)
	{
		int num = 0;
		int num3 = 0;
		OdGePoint3dArray odGePoint3dArray = new OdGePoint3dArray();
		OdGeDoubleArray odGeDoubleArray = new OdGeDoubleArray();
		OdGeKnotVector odGeKnotVector = new OdGeKnotVector();
		OdGeKnotVector odGeKnotVector2 = new OdGeKnotVector();
		e.getDefinition(out var degreeInU, out var degreeInV, out var rational, out var _, out var controlPointsCountInU, out var controlPointsCountInV, odGePoint3dArray, odGeDoubleArray, odGeKnotVector, odGeKnotVector2);
		Point4D[,] array = new Point4D[controlPointsCountInU, controlPointsCountInV];
		int count = controlPointsCountInU * controlPointsCountInV;
		for (int i = 0; i < count; i++)
		{
			OdGePoint3d odGePoint3d = odGePoint3dArray[i];
			// An empty weight array means a weight of 1 for every point. Otherwise each point is
			// stored in homogeneous form, with its coordinates multiplied by its weight.
			double num2 = ((odGeDoubleArray.Count <= 0) ? 1.0 : odGeDoubleArray[i]);
			array[num3, num] = new Point4D(odGePoint3d.x * num2, odGePoint3d.y * num2, odGePoint3d.z * num2, num2);
			if (num > controlPointsCountInV - 2)
			{
				num = -1;
				num3++;
			}
			num++;
		}
		double[] array2 = new double[odGeKnotVector.length()];
		for (int k = 0; k < array2.Length; k++)
		{
			array2[k] = odGeKnotVector[k];
		}
		double[] array3 = new double[odGeKnotVector2.length()];
		for (int l = 0; l < array3.Length; l++)
		{
			array3[l] = odGeKnotVector2[l];
		}
		return new NurbsSurf(degreeInU, array2, degreeInV, array3, array, 0);
	}

	/// <summary>
	/// Chooses a converter from the shape tests on the bounded surface and returns its surfaces.
	/// Null input returns null. An unrecognised base type also returns null, after its type is
	/// written to the error log. The elliptical cylinder and elliptical cone branches ignore trim
	/// and rev.
	/// </summary>
	private Surface[] GetBoundedSurfaces(OdGeExternalBoundedSurface e, List<ICurve> trim, bool rev)
	{
		if (e == null)
		{
			return null;
		}
		e.getBaseSurfaceEx();
		if (e.isPlane())
		{
			return GetPlaneSurfaces(e.getBaseSurfaceEx(), trim, rev);
		}
		if (e.isCylinder())
		{
			return GetCylinderSurfaces(e.getBaseSurfaceEx(), trim, rev);
		}
		if (e.isCone())
		{
			return GetConeSurfaces(e.getBaseSurfaceEx(), trim, rev);
		}
		if (e.isSphere())
		{
			return GetSphereSurfaces(e.getBaseSurfaceEx(), trim, rev);
		}
		if (e.isTorus())
		{
			return GetTorusSurfaces(e.getBaseSurfaceEx(), trim, rev);
		}
		if (e.isEllipCylinder())
		{
			OdGeEllipCylinder odGeEllipCylinder = new OdGeEllipCylinder();
			odGeEllipCylinder.Assign(e.getBaseSurfaceEx());
			Plane plane = new Plane(new Point3D(mh(odGeEllipCylinder.origin())), new Vector3D(mi(odGeEllipCylinder.majorAxis())), new Vector3D(mi(odGeEllipCylinder.minorAxis())));
			Ellipse ellipse = new Ellipse(plane, Point2D.Origin, odGeEllipCylinder.majorRadius(), odGeEllipCylinder.minorRadius());
			OdGeInterval odGeInterval = new OdGeInterval();
			odGeEllipCylinder.getHeight(odGeInterval);
			// The ellipse is extruded by the interval length and then moved along the axis by the
			// lower bound. For a height interval of [2, 5], it is extruded by 3 and shifted by 2,
			// so it spans 2 to 5.
			Surface[] array = ellipse.ExtrudeAsSurface(plane.AxisZ * odGeInterval.length());
			Surface[] array2 = array;
			foreach (Surface surface in array2)
			{
				surface.Translate(plane.AxisZ * odGeInterval.lowerBound());
			}
			return array;
		}
		if (e.isEllipCone())
		{
			OdGeEllipCone odGeEllipCone = new OdGeEllipCone();
			odGeEllipCone.Assign(e.getBaseSurfaceEx());
			Plane plane2 = new Plane(new Point3D(mh(odGeEllipCone.baseCenter())), new Vector3D(mi(odGeEllipCone.majorAxis())), new Vector3D(mi(odGeEllipCone.minorAxis())));
			Ellipse ellipse2 = new Ellipse(plane2, Point2D.Origin, odGeEllipCone.majorRadius(), odGeEllipCone.minorRadius());
			OdGeInterval odGeInterval2 = new OdGeInterval();
			odGeEllipCone.getHeight(odGeInterval2);
			// The top ellipse is the base ellipse offset by tan(halfAngle) times the interval
			// length; a 45° half angle over [0, 4] gives an offset of 4. Both ellipses are then
			// moved to the interval bounds and joined by a ruled surface.
			double height = Math.Tan(odGeEllipCone.halfAngle()) * odGeInterval2.length();
			Curve ellipse3 = (Curve)ellipse2.Offset(height, plane2.AxisZ);
			ellipse2.Translate(plane2.AxisZ * odGeInterval2.lowerBound());
			ellipse3.Translate(plane2.AxisZ * odGeInterval2.upperBound());
			return new Surface[1] { Surface.Ruled(ellipse2, ellipse3) };
		}
		if (((OdGeEntity3d)e.getBaseSurfaceEx()).type() == OdGe.EntityId.kNurbSurface)
		{
			OdGeNurbSurface odGeNurbSurface = new OdGeNurbSurface();
			odGeNurbSurface.Assign(e.getBaseSurfaceEx());
			return ToNurbsSurfaces(odGeNurbSurface, trim);
		}
		errorLog.AppendLine(string.Format(StringPool.GetString(-578128767), ((OdGeEntity3d)e.getBaseSurfaceEx()).type()));
		return null;
	}

	private Surface[] GetTorusSurfaces(OdGeSurface e, List<ICurve> trim, bool rev)
	{
		OdGeTorus odGeTorus = new OdGeTorus();
		odGeTorus.Assign(e);
		// flipV is true when the outer-normal flag differs from rev. The cone, sphere and cylinder
		// converters use the same rule.
		bool flipV = !(odGeTorus.isOuterNormal() == rev);
		return ((AnalyticSurf)new ToroidalSurf(new Point3D(mh(odGeTorus.center())), new Vector3D(mi(odGeTorus.axisOfSymmetry())), new Vector3D(mi(odGeTorus.refAxis())), odGeTorus.majorRadius(), odGeTorus.minorRadius(), 0)).GetSurface(trim.ToArray(), flipV);
	}

	private Surface[] GetConeSurfaces(OdGeSurface e, List<ICurve> trim, bool rev)
	{
		OdGeCone odGeCone = new OdGeCone();
		odGeCone.Assign(e);
		bool flipV = !(odGeCone.isOuterNormal() == rev);
		Vector3D vector3D = new Vector3D(mi(odGeCone.axisOfSymmetry()));
		Vector3D vector3D2 = new Vector3D(mi(odGeCone.refAxis()));
		Point3D point3D = new Point3D(mh(odGeCone.baseCenter()));
		Plane plane = new Plane(point3D, vector3D2, Vector3D.Cross(vector3D, vector3D2));
		double num = plane.DistanceTo(new Point3D(mh(odGeCone.apex())));
		double num2 = odGeCone.halfAngle();
		// Uses the same axis-direction rule as the cone case in ConvertSurface, but without the
		// degenerate check.
		if ((num > 0.0 && num2 > 0.0) || (num < 0.0 && num2 < 0.0))
		{
			vector3D.Negate();
		}
		return ((AnalyticSurf)new ConicalSurf(point3D, vector3D, vector3D2, odGeCone.baseRadius(), num2, 0)).GetSurface(trim.ToArray(), flipV);
	}

	private Surface[] GetSphereSurfaces(OdGeSurface e, List<ICurve> trim, bool rev)
	{
		OdGeSphere odGeSphere = new OdGeSphere();
		odGeSphere.Assign(e);
		bool flipV = !(odGeSphere.isOuterNormal() == rev);
		// The sphere radius is made positive before the surface is built.
		return ((AnalyticSurf)new SphericalSurf(new Point3D(mh(odGeSphere.center())), new Vector3D(mi(odGeSphere.northAxis())), new Vector3D(mi(odGeSphere.refAxis())), Math.Abs(odGeSphere.radius()), 0)).GetSurface(trim.ToArray(), flipV);
	}

	private Surface[] GetPlaneSurfaces(OdGeSurface e, List<ICurve> trim, bool rev)
	{
		OdGePlane odGePlane = new OdGePlane();
		odGePlane.Assign(e);
		OdGePoint3d pPoint = new OdGePoint3d();
		OdGeVector3d pNormal = new OdGeVector3d();
		OdGeVector3d pRefAxis = new OdGeVector3d();
		odGePlane.getCoordSystem(pPoint, pNormal, pRefAxis);
		// The outer trim loop found by GetOuterIndex is swapped into position 0. This reorders the
		// caller's list in place, and it needs trim to hold at least one curve.
		int outerIndex = UtilityEx.GetOuterIndex(trim, 1.0);
		ICurve value = trim[0];
		trim[0] = trim[outerIndex];
		trim[outerIndex] = value;
		Vector3D vector3D = new Vector3D(mi(pNormal));
		Vector3D vector3D2 = new Vector3D(mi(pRefAxis));
		// The normal passed on is the cross product of the two vectors filled by getCoordSystem,
		// and the first of them is the reference direction. The flip argument is true when the
		// reversed-normal flag equals rev.
		Vector3D normal = Vector3D.Cross(vector3D, vector3D2);
		return ((AnalyticSurf)new PlanarSurf(new Point3D(mh(pPoint)), normal, vector3D, 0)).GetSurface(trim.ToArray(), odGePlane.isNormalReversed() == rev);
	}

	private Surface[] GetCylinderSurfaces(OdGeSurface e, List<ICurve> trim, bool rev)
	{
		OdGeCylinder odGeCylinder = new OdGeCylinder();
		odGeCylinder.Assign(e);
		bool flipV = !(odGeCylinder.isOuterNormal() == rev);
		Vector3D vector3D = new Vector3D(mi(odGeCylinder.axisOfSymmetry()));
		Vector3D vector3D2 = new Vector3D(mi(odGeCylinder.refAxis()));
		return ((AnalyticSurf)new CylindricalSurf(new Point3D(mh(odGeCylinder.origin())), vector3D, vector3D2, odGeCylinder.radius(), 0)).GetSurface(trim.ToArray(), flipV);
	}
}
