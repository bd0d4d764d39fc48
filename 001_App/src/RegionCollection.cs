/*
 * Keeps a list of Eyeshot regions tagged with a load-case owner and exposes them through the
 * BodySet interface. Transform builds a new collection from transformed clones with the same
 * owner. Merge rebuilds the list in place: it unions with another set of the same owner, and
 * subtracts a set of any other owner.
 */
using System.Collections.Generic;
using System.Linq;
using Dialogs;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed class RegionCollection : BodySet
{
	private List<Region> surfaces;

	private readonly OperatorKind loadCase;

	internal RegionCollection(OperatorKind loadCase)
	{
		this.surfaces = new List<devDept.Eyeshot.Entities.Region>();
		this.loadCase = loadCase;
	}

	internal RegionCollection(OperatorKind loadCase, params Region[] surfaces)
		: this(loadCase)
	{
		this.surfaces.AddRange(surfaces);
	}

	IEnumerable<devDept.Eyeshot.Entities.Region> BodySet.GetRegions()
	{
		return GetRegions();
	}

	internal IEnumerable<devDept.Eyeshot.Entities.Region> GetRegions()
	{
		return surfaces;
	}

	OperatorKind BodySet.GetOwner()
	{
		return GetOwner();
	}

	internal OperatorKind GetOwner()
	{
		return loadCase;
	}

	BodySet BodySet.Transform(Transformation transformation)
	{
		return Transform(transformation);
	}

	/// <summary>
	/// Each region is cloned and the clone, not the stored region, receives TransformBy.
	/// </summary>
	internal BodySet Transform(Transformation transformation)
	{
		List<devDept.Eyeshot.Entities.Region> surfaces = new List<devDept.Eyeshot.Entities.Region>();
		foreach (Region surface in this.surfaces)
		{
			Region clone = surface.Clone() as Region;
			clone.TransformBy(transformation);
			surfaces.Add(clone);
		}
		return new RegionCollection(loadCase, surfaces.ToArray());
	}

	internal void Merge(BodySet load)
	{
		// Owners match only by reference. For the same owner, both region sets are unioned with
		// tolerance 0.01. For another owner, the other set's regions are cut out of this one.
		if (object.ReferenceEquals(loadCase, load.GetOwner()))
		{
			surfaces = new List<devDept.Eyeshot.Entities.Region>(AnnotationToolCommand.UnionRegions(load.GetRegions().Concat(surfaces), 0.01, false));
		}
		else
		{
			surfaces = new List<devDept.Eyeshot.Entities.Region>(AnnotationToolCommand.SubtractRegions(surfaces, load.GetRegions(), 0.01, true));
		}
	}
}
