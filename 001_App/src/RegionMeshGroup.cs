/*
 * Builds display meshes and an optional text label for a set of planar regions placed at one
 * elevation. The constructor stores the placement and display flags and folds them, plus each
 * region, into HashCode, and Equals compares the same values, so groups built from identical
 * inputs match. ClassifyItems asks the view for the owner's appearance. It then either turns each
 * region into a mesh at the elevation, extruded downward unless flat, or recolors entities the
 * base class already holds. ResolveColor supplies a state-dependent color when the appearance
 * gives none.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using App.Views;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using Region = devDept.Eyeshot.Entities.Region;

internal sealed class RegionMeshGroup : EntityBase2 {
  private double elevation;
  private List<RegionWrapper> regions;
  private bool isActive;
  private bool isSelected;
  private bool isFaded;
  private double offset;
  private double factor;
  private bool isFlat;
  private Contour groupKey;
  private double thickness;

  public RegionMeshGroup(object owner, AnalysisContext context, double elevation, IEnumerable<Region> regions, Contour groupKey, double thickness, bool isActive, bool isSelected, bool isFaded, double offset, bool isFlat, double factor, BuildContext2 buildContext)
    : base(1, new object[] { owner }, context, null, buildContext) {
    this.isSelected = isSelected;
    this.isFaded = isFaded;
    this.isActive = isActive;
    this.offset = offset;
    this.isFlat = isFlat;
    this.groupKey = groupKey;
    this.thickness = thickness;
    this.factor = factor;
    this.elevation = elevation;
    // Regions are wrapped so Equals can compare them with SequenceEqual; the regions argument is
    // enumerated again in the hash loop below, so it must be safe to enumerate twice.
    this.regions = new List<RegionWrapper>(regions.Select(region => new RegionWrapper(region)));
    // Each value is folded in as HashCode * 23 + value, in a fixed order that matches the fields
    // Equals checks.
    HashCode = HashCode * 23 + elevation.GetHashCode();
    HashCode = HashCode * 23 + isSelected.GetHashCode();
    HashCode = HashCode * 23 + isFaded.GetHashCode();
    HashCode = HashCode * 23 + isActive.GetHashCode();
    HashCode = HashCode * 23 + offset.GetHashCode();
    HashCode = HashCode * 23 + groupKey.GetHashCode();
    HashCode = HashCode * 23 + thickness.GetHashCode();
    HashCode = HashCode * 23 + isFlat.GetHashCode();
    foreach (var region in regions) {
      HashCode = HashCode * 23 + ((object)region).GetHashCode();
    }
    HashCode = HashCode * 23 + factor.GetHashCode();
  }

  public override bool Equals(object obj) {
    // The base comparison runs first, so objects that differ in base state are unequal before any
    // field here is read.
    if (!base.Equals(obj)) return false;
    var other = obj as RegionMeshGroup;
    return other != null
      && elevation == other.elevation
      && isSelected == other.isSelected
      && isFaded == other.isFaded
      && isActive == other.isActive
      && offset == other.offset
      && ReferenceEquals(groupKey, other.groupKey)
      && thickness == other.thickness
      && isFlat == other.isFlat
      && regions.SequenceEqual(other.regions)
      && factor == other.factor;
  }

  internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(ViewDisplayState view, RegionBuilder2 builder) {
    var entities = new List<Entity>();
    var labels = new List<Label>();
    var entitiesByLayer = new Dictionary<int, IEnumerable<Entity>>();
    entitiesByLayer[0] = entities;
    var labelsByLayer = new Dictionary<int, IEnumerable<Label>>();
    labelsByLayer[0] = labels;

    var display = view.GetMasterSelectObject().CollectAppearance(view, Arguments[0], PrilaFens.WinMain.MBuilding, Parameter);
    // When the appearance says the owner is not shown, empty collections are returned and nothing
    // is drawn.
    if (!display.Item1) return UpdateCollections(entitiesByLayer, labelsByLayer);

    // Meshes are built only when the base holds no entities yet; later calls reuse them and only
    // refresh their color.
    if (!GetEntities().Any()) {
      foreach (var wrapper in regions) {
        // The conversion works on a clone rather than on the wrapped region itself.
        var mesh = ((Region)((Entity)wrapper.GetRegion()).Clone()).ConvertToMesh(1d, Mesh.natureType.RichSmooth);
        // Every vertex is forced to the group elevation, flattening the region regardless of its
        // original Z values.
        for (var x = 0; x < mesh.Vertices.Length; x++) {
          mesh.Vertices[x].Z = elevation;
        }
        if (!isFlat) {
          // Extrudes along negative Z, so elevation 10 and thickness 2 give a slab spanning Z 8 to
          // 10.
          mesh.ExtrudePlanar(0d, 0d, -thickness);
        }
        mesh.EntityData = Arguments[0];
        mesh.ColorMethod = colorMethodType.byEntity;
        mesh.Color = ResolveColor(display.Item2);
        entities.Add(mesh);
      }
    } else {
      entities.AddRange(GetEntities());
      var color = ResolveColor(display.Item2);
      foreach (var entity in entities) {
        // Color is reassigned only where it differs from the resolved one.
        if (color != entity.Color) {
          entity.Color = color;
        }
      }
    }

    var text = string.Empty;
    if (display.Item3 != null && display.Item3.Length != 0) {
      foreach (var line in display.Item3) {
        // The decoded separator goes between lines, never before the first.
        if (text != string.Empty) {
          text += StringDecoder.GetString(994830606);
        }
        text += line;
      }
    }

    // The label sits at the mean of all vertex coordinates across every entity; for vertices at X
    // 0 and X 4, centerX is 2.
    if (display.Item3 != null && display.Item3.Length != 0 && entitiesByLayer[0].Any()) {
      var centerX = entitiesByLayer[0].SelectMany(entity => VertexValues(entity, point => point.X)).Average();
      var centerY = entitiesByLayer[0].SelectMany(entity => VertexValues(entity, point => point.Y)).Average();
      var centerZ = entitiesByLayer[0].SelectMany(entity => VertexValues(entity, point => point.Z)).Average();
      var label = EntityBase2.CreateTextLabel(new Point3D(centerX, centerY, centerZ), text, Color.Red, view.GetFontSize());
      label.FillColor = Color.FromArgb(150, 255, 255, 255);
      labels.Add(label);
    }
    return UpdateCollections(entitiesByLayer, labelsByLayer);
  }

  private static IEnumerable<double> VertexValues(Entity entity, Func<Point3D, double> selector) {
    // Entities without vertices contribute no values instead of failing.
    if (entity.Vertices == null) return new double[0];
    return entity.Vertices.Select(selector);
  }

  private Color ResolveColor(Color color) {
    // Only an empty color is replaced. Selection outranks fading for active groups, and inactive
    // groups get a translucent gray whatever their flags.
    if (color == Color.Empty) {
      if (isActive) {
        if (isSelected) {
          color = Color.FromArgb(0, 100, 0);
        } else if (isFaded) {
          color = Color.FromArgb(80, 240, 240, 240);
        } else {
          color = Color.FromArgb(180, 180, 180);
        }
      } else {
        color = Color.FromArgb(170, 180, 180, 180);
      }
    }
    return color;
  }
}
