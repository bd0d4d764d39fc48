/*
 * Turns a flat, filled rectangle into drawable Eyeshot entities for a 3D view. The constructor
 * stores the size, placement, fill colour and display flags and mixes them into the inherited hash
 * code, and Equals compares the same values. ClassifyItems either builds a new coloured mesh or
 * recolours entities the base class already holds, and always returns through UpdateCollections.
 */
using System;
using System.Collections.Generic;
using App.Views;
using PrilaFens;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using DEV = devDept.Eyeshot.Entities.Mesh;
using System.Linq;
using System.Drawing;
using devDept.Eyeshot.Labels;

#pragma warning disable CS0108
internal sealed class ColoredRegionItem : EntityBase2 
{
	private bool id3DOnly;
	private bool showText;
	private bool simpleLabel;
	private bool showPackets;
	private (bool zero, byte alpha, byte red, byte green, byte blue) fillColor;
	private double width;
	private double height;
	private double lineJustify;
	private devDept.Geometry.Point3D origin;

    /// <summary>
    /// The parameters zero and setback become width and height, and x, setback2 and beamSectionType
    /// become the X, Y and Z of origin; only entityInput goes to the base class.
    /// </summary>
    public ColoredRegionItem(System.Object entityInput, AnalysisContext context, bool id3DOnly, bool showText, bool simpleLabel, bool showPackets, double zero, double setback, double lineJustify, double x, double setback2, double beamSectionType, (bool zero, byte alpha, byte red, byte green, byte blue) fillColor) 
		: base(1, new object[] { entityInput }, context, null, null)
	{
        this.id3DOnly = id3DOnly;
        this.showText = showText;
        this.simpleLabel = simpleLabel;
        this.showPackets = showPackets;
        origin = new Point3D(x, setback2, beamSectionType);
        width = zero;
        height = setback;
        this.lineJustify = lineJustify;
        this.fillColor = fillColor;

        // Each value is folded in with the multiply-by-23 pattern, starting from whatever HashCode
        // the base constructor set.
        HashCode = HashCode * 23 + id3DOnly.GetHashCode();
        HashCode = HashCode * 23 + showText.GetHashCode();
        HashCode = HashCode * 23 + simpleLabel.GetHashCode();
        HashCode = HashCode * 23 + showPackets.GetHashCode();
        HashCode = HashCode * 23 + zero.GetHashCode();
        HashCode = HashCode * 23 + setback.GetHashCode();
        HashCode = HashCode * 23 + lineJustify.GetHashCode();
        HashCode = HashCode * 23 + fillColor.GetHashCode();
        HashCode = HashCode * 23 + origin.GetHashCode();
    }

	public override System.Boolean Equals(object obj) {
		if (!base.Equals(obj))
			return false;

		ColoredRegionItem data = obj as ColoredRegionItem;
		
		// Origins need only match within 0.0000001, while size, justification, colour and flags
		// must match exactly.
		if (data != null &&
			AnnotationToolCommand.AreEqual3D(origin, data.origin, 0.0000001) &&
			width == data.width &&
			height == data.height &&
			lineJustify == data.lineJustify && 
			fillColor == data.fillColor && 
			id3DOnly == data.id3DOnly && showText == data.showText && simpleLabel == data.simpleLabel && showPackets == data.showPackets)
			return true;
		else
			return false;
	}

	internal override (IEnumerable<devDept.Eyeshot.Entities.Entity>, IEnumerable<devDept.Eyeshot.Entities.Entity>, IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(ViewDisplayState viewState, RegionBuilder2 builder) 
	{
		List<Entity> ents = new List<Entity>();

		var results = new Dictionary<System.Int32, IEnumerable<Entity>>();
		results[0] = ents;

		var textsAll = new List<Label>();

		var textResults = new Dictionary<System.Int32, IEnumerable<Label>>();
		textResults[0] = textsAll;

		// When CollectAppearance reports failure in Item1, nothing is drawn and the lists handed
		// on stay empty.
		if (!viewState.GetMasterSelectObject().CollectAppearance(viewState, Arguments[0], WinMain.MBuilding, Parameter).Item1)
			return UpdateCollections(results, textResults);

		// With no existing entities, a width-by-height rectangle is built at the local origin and
		// moved to origin; for example, width 2, height 1 and origin (5, 3, 0) give a rectangle
		// over X 5 to 7 and Y 3 to 4 at Z 1.
		if (!GetEntities().Any()) {
			// The tuple fields map to ARGB in order, so (false, 128, 255, 0, 0) gives a
			// half-transparent red; the zero flag does not affect the colour.
			var color = Color.FromArgb(fillColor.alpha, fillColor.red, fillColor.green, fillColor.blue);

			var mesh = devDept.Eyeshot.Entities.Region.CreateRectangle(0, 0, width, height, lineJustify, true).ConvertToMesh(0, Mesh.natureType.ColorSmooth);
			mesh.Translate(origin.X, origin.Y, origin.Z + 1.0);
			// EntityData links the mesh back to the input object it was made from.
			mesh.EntityData = Arguments[0];
			mesh.EdgeStyle = Mesh.edgeStyleType.Sharp;

            // The colour method is set to by-entity before the fill colour is assigned.
            mesh.ColorMethod = colorMethodType.byEntity;
			mesh.Color = color;

			ents.Add(mesh);
		}
		else {
			// Entities on layer 0 are reused, and only those whose colour differs from the fill
			// are reassigned.
			ents.AddRange(EntitiesByLayer[0]);

			var color = Color.FromArgb(fillColor.alpha, fillColor.red, fillColor.green, fillColor.blue);

			foreach (Entity ent in ents) {
				if (color != ent.Color)
					ent.Color = color;
			}
		}

		return UpdateCollections(results, textResults);
	}
	

	/// <summary>
	/// Any colour other than Color.Empty passes through unchanged; Color.Empty becomes alpha 150,
	/// yellow when showPackets is set and dark green otherwise.
	/// </summary>
	private Color ResolveColor(Color input) {
        if (input == Color.Empty) {
			if (showPackets)
				input = Color.FromArgb(150, 220, 225, 0);
			else
			input = Color.FromArgb(150, 0, 100, 0);
		}

		return input;
	}
}

#pragma warning restore CS0108
