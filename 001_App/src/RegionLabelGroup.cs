/*
 * Builds the 3D meshes and the optional text label that show a group of planar regions at a set
 * height, coloured by their material. The constructor copies the settings, wraps each region and
 * folds every setting and region into HashCode. Equals compares the same fields, so two groups
 * built from equal inputs match. ClassifyItems either builds new meshes or reuses and recolours
 * the stored entities. It then places one label at the mean of all mesh vertices and hands both
 * sets to UpdateCollections.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using App.Views;

using devDept.Geometry;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;

using Region = devDept.Eyeshot.Entities.Region;

//Paint Whit material color.
sealed class RegionLabelGroup : EntityBase2
{
    private double ZCoordinate;
    private List<RegionWrapper> Regions;
    private bool Getaxislocal;
    private bool Is_Continuum;
    private bool IsFromDependent;
    private double ReemAbrissado;
    private double ThicknessElementMax;
    private bool WithReinforcements;
    private MaterialClass Material;
    private double Height;

    public RegionLabelGroup(object _sender, AnalysisContext _entityData, double _zcoordinate, List<Region> _region, MaterialClass _material, double _height,
    bool _getaxislocal, bool _Is_Continuum, bool _IsFromDependent, double _reemabrissado, bool _WithReinforcements, double _thicknessElementMax, BuildContext2 _context
) : base(1, new object[] { _sender }, _entityData, null, _context)
    {
        IsFromDependent = _IsFromDependent;
        Is_Continuum = _Is_Continuum;
        Getaxislocal = _getaxislocal;
        ReemAbrissado = _reemabrissado;
        WithReinforcements = _WithReinforcements;
        Material = _material;
        Height = _height;
        ThicknessElementMax = _thicknessElementMax;
        ZCoordinate = _zcoordinate;
        // Regions are wrapped in the given order; Equals compares them with SequenceEqual, so the
        // same regions in another order make the groups unequal.
        Regions = new List<RegionWrapper>(_region.Select(x => new RegionWrapper(x)));
        // Unchecked lets the running hash wrap on overflow instead of throwing. Each step computes
        // HashCode*23 plus the next value, so field and region order both change the result.
        unchecked
        {
            HashCode = (HashCode * 23) + _Is_Continuum.GetHashCode();
            HashCode = (HashCode * 23) + _IsFromDependent.GetHashCode();
            HashCode = (HashCode * 23) + _getaxislocal.GetHashCode();
            HashCode = (HashCode * 23) + _reemabrissado.GetHashCode();
            // Equals matches Material by reference, while this step uses the material's own
            // GetHashCode.
            HashCode = (HashCode * 23) + _material.GetHashCode();
            HashCode = (HashCode * 23) + _height.GetHashCode();
            HashCode = (HashCode * 23) + _WithReinforcements.GetHashCode();
            HashCode = (HashCode * 23) + _zcoordinate.GetHashCode();
            foreach (Region reg in _region)
            {
                HashCode = (HashCode * 23) + reg.GetHashCode();
            }
            HashCode = (HashCode * 23) + _thicknessElementMax.GetHashCode();
        }
    }

    /// <summary>
    /// The base comparison runs first, so groups that differ in the arguments held by the base type
    /// are unequal before any field here is checked.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (!base.Equals(obj))
        {
            return false;
        }

        RegionLabelGroup other = obj as RegionLabelGroup;
        return other != null && ZCoordinate == other.ZCoordinate && Is_Continuum == other.Is_Continuum && IsFromDependent == other.IsFromDependent &&
                                Getaxislocal == other.Getaxislocal && ReemAbrissado == other.ReemAbrissado && ReferenceEquals(Material, other.Material) &&
                                Height == other.Height && WithReinforcements == other.WithReinforcements &&
                                Regions.SequenceEqual(other.Regions) && ThicknessElementMax == other.ThicknessElementMax;
    }

    internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(ViewDisplayState displayState, RegionBuilder2 builder)
    {
        List<Entity> ents = new List<Entity>();
        // Key 0 is the only bucket filled; ents and labels stay reachable through the dictionaries
        // and are filled further down.
        Dictionary<int, IEnumerable<Entity>> ents_b = new Dictionary<int, IEnumerable<Entity>> { [0] = ents };

        List<Label> labels = new List<Label>();
        Dictionary<int, IEnumerable<Label>> labels_b = new Dictionary<int, IEnumerable<Label>> { [0] = labels };

        // The result tuple gives a flag for whether to show anything (Item1), a material colour
        // (Item2) and an array of names for the label (Item3).
        var mt = displayState.GetMasterSelectObject().CollectAppearance(displayState, Arguments[0], PrilaFens.WinMain.MBuilding, Parameter);

        // When the flag is false, empty collections are passed on and no meshes or labels are
        // built.
        if (!mt.Item1) { return UpdateCollections(ents_b, labels_b); }

        // Color.Empty stands for "no material colour". A colour built with FromArgb is never equal
        // to Empty, even when all its components are zero. In that case a fallback is chosen: with
        // Getaxislocal set, Is_Continuum takes priority over IsFromDependent. Without
        // Getaxislocal, a single partly transparent grey is used.
        Color GetMaterialColorFinal(Color material)
        {
            bool hasDefaultColor = material == Color.Empty;
            if (hasDefaultColor)
            {
                if (Getaxislocal)
                {
                    if (Is_Continuum) { material = Color.FromArgb(0, 100, 0); }
                    else if (IsFromDependent) { material = Color.FromArgb(80, 240, 240, 240); }
                    else { material = Color.FromArgb(180, 180, 180); }
                }
                else { material = Color.FromArgb(170, 180, 180, 180); }
            }
            return material;
        }

        // Meshes are built only when no stored entities exist yet; otherwise the stored ones are
        // reused and only their colour is updated.
        if (!GetEntities().Any())
        {
            Mesh mesh2 = null;
            foreach (var item in Regions)
            {
                // Only the last mesh stays in mesh2 after the loop; each mesh is added to ents
                // inside the loop.
                mesh2 = ((Region)item.GetRegion().Clone()).ConvertToMesh(1, Mesh.natureType.RichSmooth);
                // Every vertex is set to ZCoordinate, which flattens the region onto the
                // horizontal plane at that height.
                for (int i = 0; i < mesh2.Vertices.Count(); i++)
                {
                    mesh2.Vertices[i].Z = ZCoordinate;
                }
                // Only plain regions get solid depth: the mesh is extruded downward by Height from
                // ZCoordinate. Regions with reinforcements or from a dependent source stay flat.
                if (!WithReinforcements && !IsFromDependent)
                {
                    mesh2.ExtrudePlanar(0, 0, -Height);
                }
                // The mesh keeps the first argument as EntityData, which ties it back to the
                // object that owns the group.
                mesh2.EntityData = Arguments[0];
                mesh2.ColorMethod = colorMethodType.byEntity;
                mesh2.Color = GetMaterialColorFinal(mt.Item2);
                ents.Add(mesh2);
            }
        }
        else
        {
            ents.AddRange(GetEntities());
            var m2 = GetMaterialColorFinal(mt.Item2);
            foreach (var item in ents)
            {
                // The colour is assigned only when it differs from the current one, so entities
                // that already match are left untouched.
                if (m2 != item.Color) { item.Color = m2; }
            }
        }

        //set label
        string name_label = string.Empty;
        // The names are joined with ", "; for example, {"A", "B"} becomes "A, B". A null or empty
        // array leaves the text empty.
        if (mt.Item3 != null && mt.Item3.Length > 0)
        {
            foreach (var item in mt.Item3)
            {
                if (name_label != string.Empty) { name_label += ", "; }
                name_label += item;
            }
        }

        // A label needs both some names and at least one mesh to place it on.
        if (mt.Item3 != null && mt.Item3.Length > 0 && ents_b[0].Any())
        {
            //Create label
            var average_x = ents_b[0].SelectMany(e => e.Vertices == null ? new double[] { } : e.Vertices.Select(v => v.X)).Average();
            var average_y = ents_b[0].SelectMany(e => e.Vertices == null ? new double[] { } : e.Vertices.Select(v => v.Y)).Average();
            var average_z = ents_b[0].SelectMany(e => e.Vertices == null ? new double[] { } : e.Vertices.Select(v => v.Z)).Average();

            var labeldata = CreateTextLabel(new Point3D(average_x, average_y, average_z), name_label, Color.Red, displayState.GetFontSize());
            // The label gets a partly transparent white fill behind its red text.
            labeldata.FillColor = Color.FromArgb(150, 255, 255, 255);
            labels.Add(labeldata);
        }

        return UpdateCollections(ents_b, labels_b);
    }
}

#region Base Types
/// <summary>
/// Base for nodes that take their index from the FrameSectionDesigner they are registered with.
/// </summary>
abstract class IndexedNode
{
    int Index_;
    int Index_Temp;
    private readonly FrameSectionDesigner Dialog;
    private ZeroValueProvider data;
    private IndexedNode Parent;

    internal static double FarDistance = 10000000000;

    public IndexedNode(FrameSectionDesigner dialog, ZeroValueProvider _data)
    {
        Dialog = dialog;
        // Registration happens in the constructor, so each node gets its own index from AddSection
        // the moment it is created.
        Index_ = dialog.AddSection(this);
        data = _data;
    }

    internal FrameSectionDesigner GetOwner() { return Dialog; }
    internal ZeroValueProvider GetData() { return data; }
    internal void SetData(ZeroValueProvider value) { data = value; }
    public int Index { get 
        {
            // A child reports its parent's Index, which walks up the chain to the root's own
            // index.
            if (Parent != null) { return Parent.Index; }
            else { return Index_; }
        } }
    internal IndexedNode GetParent() { return Parent; }
    internal void SetParent(IndexedNode value)
    {
        // A node may be given a parent once. Setting the same parent again is allowed, but a
        // different parent throws.
        if (Parent != null && Parent != value) { throw new System.Exception($@"Not identified type entity"); } 
        Parent = value;
    }
    /// <summary>
    /// The sort key is kept apart from the index; changing it does not affect Equals or Index.
    /// </summary>
    public int GetSortKey() { return Index_Temp; }
    public void SetSortKey(int value) { Index_Temp = value; }
    #region Access Functions
    /// <summary>
    /// Equality and hashing use the node's own stored index, not the Index property that follows
    /// the parent.
    /// </summary>
    public override bool Equals(object obj)
    {
        IndexedNode other = obj as IndexedNode;
        return other != null && Index_ == other.Index_;
    }

    public override int GetHashCode()
    {
        return 909688651 + Index_.GetHashCode();
    }
    #endregion
}

sealed class LabelPosition
{
    string Text;
    double PositionX;
    double PositionY;
    double PositionZ;

    internal LabelPosition(string pointer_name, double pointer_value_x, double pointer_value_y, double pointer_value_z)
    {
        Text = pointer_name;
        PositionX = pointer_value_x;
        PositionY = pointer_value_y;
        PositionZ = pointer_value_z;
    }

    internal string GetText() { return Text; }
    internal void SetText(string value) { Text = value; }

    internal double GetPositionX() { return PositionX; }
    internal void SetPositionX(double value) { PositionX = value; }

    internal double GetPositionY() { return PositionY; }
    internal void SetPositionY(double value) { PositionY = value; }

    internal double GetPositionZ() { return PositionZ; }
    internal void SetPositionZ(double value)
    {
        PositionZ = value;
    }

    #region Access Functions
    /// <summary>
    /// Equality compares the three coordinates exactly and ignores the text. Two labels at the same
    /// point with different text are therefore equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        LabelPosition other = obj as LabelPosition;
        return other != null && PositionX == other.PositionX && PositionY == other.PositionY && PositionZ == other.PositionZ;
    }

    public override int GetHashCode()
    {
        return (((680075814 + PositionX.GetHashCode()) * -1521134295 + PositionY.GetHashCode()) * -1521134295 + PositionZ.GetHashCode());
    }
    #endregion
}
#endregion
