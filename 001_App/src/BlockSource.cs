/*
 * Manages one annotation block whose entities are placed in a drawing at a position taken from a
 * single child placement object. The constructor either starts fresh at the default root or copies
 * values, styles and cloned entities from another instance. Offsets, a scale and a rotation read
 * from the property store are combined into transforms. Insert either queues a builder operation
 * or adds transformed copies, styles and a marker directly to the analysis context, then registers
 * snap geometry and point generators.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

[Serializable]
internal sealed class BlockSource : CalcerBase
{
    /// <summary>
    /// The only child placement; its X, Y and resolved rotation value position the block, and
    /// GetChildren returns it alone.
    /// </summary>
    internal readonly PlacementCalcer Element;
    internal string BlockName;
    internal string SecondaryBlockName;
    internal Block ContentBlock;
    private Layer[] layers;
    private TextStyle[] textStyles;
    private LinePattern[] linePatterns;
    private string caption;
    /// <summary>
    /// Counter value, set to 0 on creation, is appended to BlockName to name ContentBlock and is
    /// passed to BlockInstanceBuilder.
    /// </summary>
    internal CalcerHolder<int> Counter;
    // end of default fields
    #region constructors
    // Constructor to call when initializing object of this type.
    internal BlockSource(CalcerNode b, AnnotationToolCommand e, string i, BlockSource m = null)
        : base(b, e)
    {
        // The counter must exist before the block names and ContentBlock are built, since
        // ContentBlock's name reads its value.
        Counter = new CalcerHolder<int>(this, GetPropertyContext(), true, false);
        Counter.SetValue(0);
        // Both names end in this object's identity id, so different instances get distinct names,
        // e.g. id 7 gives "x_ltrans_o_o_conc_7".
        BlockName = BlockPrefix + "_" + GetIdentityKey().GetId().ToString();
        SecondaryBlockName = SecondaryBlockPrefix + "_" + GetIdentityKey().GetId().ToString();
        caption = i;
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, i);
        SetCalcerLiteral(ScaleFactor, false, 100d);
        // The tuple is read in Insert as (enabled, alpha, red, green, blue), so the default colour
        // is opaque RGB 250, 150, 40.
        SetCalcerLiteral(CalcerKeys2.LineColorKey, false, new ValueTuple<bool, byte, byte, byte, byte>(true, 255, 250, 150, 40));
        SetCalcerLiteral(ShowBorder, false, true);
        SetCalcerLiteral(Items, false, new StoryInfo[0]);
        // With a source, the new placement starts at the source's X, Y and cached head; otherwise
        // it starts at 0, 0 under the command's default root.
        if (m != null)
        {
            Element = new PlacementCalcer(this, GetCommand(), null, m.GetElement().GetX(), m.GetElement().GetY(), m.GetElement().GetCachedHead(), 0, false, false, true, null, false, false, 0d);
        }
        else
        {
            Element = new PlacementCalcer(this, GetCommand(), null, 0d, 0d, e.GetDefaultRoot(), 0, false, false, true, null, false, false, 0d);
        }
        #region create Links
        if (m != null)
        {
            m.CopyValueTo(ScaleFactor, this);
            m.CopyValueTo(CalcerKeys2.LineColorKey, this);
            m.CopyValueTo(ShowBorder, this);
            m.CopyValueTo(Items, this);
            m.CopyValueTo(XOffset, this);
            m.CopyValueTo(YOffset, this);
            // ToArray gives this instance its own arrays, so later Set calls on one instance do
            // not change the other. The source's three arrays must be non-null here.
            layers = m.layers.ToArray();
            textStyles = m.textStyles.ToArray();
            linePatterns = m.linePatterns.ToArray();

            m.Element.CopyValueTo((ColumnDrawingBase.DescriptionDescriptor), Element);

            // With a counter of 0 and id 7 the block is named "x_ltrans_o_o_conc_70". Without a
            // source, ContentBlock stays null until SetEntities is called.
            ContentBlock = new Block(BlockName + Counter.GetValue().ToString(), new Point3D(0, 0, 0));
            // Entities are cloned, and each clone keeps the source entity's EntityData, so the two
            // blocks do not share entity objects.
            ContentBlock.Entities.AddRange(m.ContentBlock.Entities.Select(CloneEntity).ToArray());
        }
        #endregion
    }

    /// <summary>
    /// Read as a double by GetOriginX; its negative is the X of the anchor point in block
    /// coordinates that BuildTransform moves onto the element position.
    /// </summary>
    internal static readonly TypedValueNode XOffset = new TypedValueNode(
        typeof(BlockSource),
        new CalcerDescriptor(
            new ResourceKey(12, "上"),
            "x_ltrans_p_o_up",
            string.Empty,
            "z",
            null),
        AnnotationToolCommand.Standard3,
        null,
        null);

    /// <summary>
    /// Read as a double by GetOriginY; its negative is the Y of the anchor point, as with XOffset.
    /// </summary>
    internal static readonly TypedValueNode YOffset = new TypedValueNode(
        typeof(BlockSource),
        new CalcerDescriptor(
            new ResourceKey(12, "下"),
            "x_ltrans_p_o_down",
            string.Empty,
            "z",
            null),
        AnnotationToolCommand.Standard3,
        null,
        null);

    /// <summary>
    /// Read by GetScale and used directly as the X and Y scale factor; the constructor's default
    /// literal is 100.
    /// </summary>
    internal static readonly TypedValueNode ScaleFactor = new TypedValueNode(
        typeof(BlockSource),
        new CalcerDescriptor(
            new ResourceKey(12, "角度"),
            "x_ltrans_p_o_di",
            "x_ltrans_p_o_digroup",
            "z",
            null),
        AnnotationToolCommand.Standard2,
        null,
        null);

    /// <summary>
    /// Boolean read in Insert; when true, copied entities without LineStyle2 data take the block's
    /// colour.
    /// </summary>
    internal static readonly CalcerKey ShowBorder = new CalcerKey(
        typeof(BlockSource),
        new CalcerDescriptor(
            new ResourceKey(11, "コラム上から見て同心円状に配置"),
            "x_ltrans_p_o_concentric",
            "x_ltrans_p_o_concentric_group",
            "z",
            null),
        typeof(bool),
        null,
        false, false);

    /// <summary>
    /// Holds the selected StoryInfo list; RefreshState restores an empty array if it is missing.
    /// </summary>
    internal static readonly CalcerKey Items = new CalcerKey(
        typeof(BlockSource),
        new CalcerDescriptor(
            new ResourceKey(11, "設計ストーリー"),
            "x_ltrans_p_o_story",
            "x_ltrans_p_o_story_group",
            "z",
            null),
        typeof(IList),
        null,
        true, true);

    internal static string BlockPrefix = "x_ltrans_o_o_conc";
    internal static string SecondaryBlockPrefix = "x_ltrans_o_o_curv";
    internal static readonly Color HighlightColor = Color.FromArgb(250, 210, 110);

    internal PlacementCalcer GetElement()
    {
        return Element;
    }
    internal override IEnumerable<object> GetChildren()
    {
        return new PlacementCalcer[]
        {
            Element
        };
    }

    internal string GetCaption()
    {
        return caption;
    }

    /// <summary>
    /// Returns null for null input; otherwise the clone shares the original's EntityData reference
    /// rather than a copy of it.
    /// </summary>
    private Entity CloneWithData(Entity b)
    {
        if (b != null)
        {
            Entity e = (Entity)b.Clone();
            e.EntityData = b.EntityData;
            return e;
        }

        return null;
    }

    #endregion

    #region methods
    /// <summary>
    /// Repairs state before the base refresh. It rebuilds a missing counter at 0 along with the
    /// secondary name, restores an empty Items list and clears the placement's skip flag. When it
    /// clears that flag, it also resets the placement's value to the default root.
    /// </summary>
    internal override void RefreshState()
    {
        if (Counter == null)
        {
            Counter = new CalcerHolder<int>(this, GetPropertyContext(), true, false);
            Counter.SetValue(0);
            SecondaryBlockName = SecondaryBlockPrefix + "_" + GetIdentityKey().GetId().ToString();
        }
        if (!HasItem(Items))
        {
            SetCalcerLiteral(Items, false, new StoryInfo[0]);
        }

        if (Element.GetSkipDetailColumns() == true)
        {
            Element.SetSkipDetailColumns(false);
            Element.SetCalcerLiteral(PlacementCalcer.ValueDescriptor, false, GetCommand().GetDefaultRoot());
        }

        base.RefreshState();
    }

    public override bool CanEdit()
    {
        return true;
    }

    /// <summary>
    /// Rows are added in a fixed order: base rows, name, frame, maintained name, scale, the
    /// placement's own detail rows, then the story list editor.
    /// </summary>
    protected override void CollectItems(Dictionary<object, Dialogs.IPropertyItem> b)
    {
        base.CollectItems(b);

        AddPropertyItem(CreateNameRow());
        AddPropertyItem(CreateFrameRow());

        #region maintain
        AddPropertyItem(NameRow());
        #endregion

        AddPropertyItem(CreateScaleEditor());

        #region nodes
        foreach (Dialogs.IPropertyItem q in Element.BuildDetailItems())
        {
            AddPropertyItem(q);
        }
        #endregion

        AddPropertyItem(CreateItemsEditor());
    }

    internal AlignmentProperty CreateNameRow()
    {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.bim,
            false, false, false, false, false, GetPropertyContext(), CaseTextSource, ButtonStyle.bjk, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal DoublePropertyItem CreateXEditor()
    {
        return DoublePropertyItem.GetOrCreate(XOffset, XOffset, this, false, true, ColumnMode.bin,
            false, false, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.bjk, null, false, null);
    }

    internal DoublePropertyItem CreateYEditor()
    {
        return DoublePropertyItem.GetOrCreate(YOffset, YOffset, this, false, true, ColumnMode.bin,
            false, false, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.bjk, null, false, null);
    }
    internal DoublePropertyItem CreateScaleEditor()
    {
        return DoublePropertyItem.GetOrCreate(ScaleFactor, ScaleFactor, this, false, true, ColumnMode.bin,
            false, false, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.bjk, null, false, null);
    }

    /// <summary>
    /// Uses the stored list's Contains, so the match depends on StoryInfo equality.
    /// </summary>
    internal bool IsItemSelected(StoryInfo b)
    {
        return ((IList)(GetValue(Items))).Contains(b);
    }

    internal AlignmentProperty CreateFrameRow()
    {
        return AlignmentProperty.GetOrCreate(ShowBorder, ShowBorder, this, false, true, ColumnMode.bin,
            false, false, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.bjk, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }


    internal CalcItem<StoryInfo> CreateItemsEditor()
    {
        return CalcItem<StoryInfo>.GetOrCreate(true, Items, Items, this, false, true, GetCommand().UIListStories, ColumnMode.bin,
            false, false, false, true, true, GetPropertyContext(), CaseTextSource, false, PrilaFens.Properties.MResources._010500600, ButtonStyle.bjk, null, false, null);
    }

    internal double GetOriginX()
    {
        return (double)GetValue(XOffset);
    }

    internal double GetOriginY()
    {
        return (double)GetValue(YOffset);
    }

    internal double GetElementX()
    {
        return Element.GetX();
    }

    internal double GetElementY()
    {
        return Element.GetY();
    }

    /// <summary>
    /// The resolved value is multiplied by 0.5·π/90, which equals π/180, converting degrees to
    /// radians; for example 90 gives π/2.
    /// </summary>
    internal double GetRotation()
    {
        return (double)PrilaFens.WinMain.MBuilding.ujj().First().ResolveCached(Element, ColumnDrawingBase.DescriptionDescriptor) * (0.5 * Math.PI / 90d);
    }

    internal double GetScale()
    {
        return (double)GetValue(ScaleFactor);
    }

    /// <summary>
    /// For each frame item and each child, a layout is computed only when OffsetToLevel finds a
    /// non-null match for the child's cached level.
    /// </summary>
    internal void UpdateLayout(RegionBuilder2 b)
    {
        foreach (FrameAnalysis f in b.GetItems())
        {
            foreach (PlacementCalcer l in GetChildren())
            {
                var x = f.OffsetToLevel(l.GetCachedLevel());
                if (x.Item1 != null)
                {
                    var c = x.Item2;
                    l.ComputeLayout(f, x.Item1, f.Context, c);
                }
            }
        }
    }

    /// <summary>
    /// The new block's name reads the counter again. Callers must call this before Insert, which
    /// reads ContentBlock.
    /// </summary>
    internal void SetEntities(Entity[] b)
    {
        ContentBlock = new Block(BlockName + Counter.GetValue().ToString(), new Point3D(0, 0, 0));

        ContentBlock.Entities.AddRange(b);
    }

    internal Layer[] GetLayers()
    {
        return layers;
    }
    internal void SetLayers(Layer[] b)
    {
        layers = b;
    }

    internal TextStyle[] GetTextStyles()
    {
        return textStyles;
    }
    internal void SetTextStyles(TextStyle[] b)
    {
        textStyles = b;
    }

    internal LinePattern[] GetLinePatterns()
    {
        return linePatterns;
    }
    internal void SetLinePatterns(LinePattern[] b)
    {
        linePatterns = b;
    }

    internal Block GetBlock()
    {
        return ContentBlock;
    }

    /// <summary>
    /// Factors apply right to left: scale about (-ox, -oy), rotate about the same point, then
    /// translate by (ox + ex, oy + ey). The anchor (-ox, -oy) therefore lands on (ex, ey). For
    /// example ox = 10, oy = 5, ex = 100, ey = 200 maps (-10, -5) to (100, 200). Z is never scaled.
    /// </summary>
    internal Transformation BuildTransform()
    {
        var scaling = new Scaling(new Point3D(-GetOriginX(), -GetOriginY(), 0), GetScale(), GetScale(), 1);
        var m23 = new Translation(GetOriginX() + GetElementX(), GetOriginY() + GetElementY(), 0);
        var m236 = new Rotation(GetRotation(), Vector3D.AxisZ, new Point3D(-GetOriginX(), -GetOriginY(), 0));

        return m23 * m236 * scaling;
    }
    /// <summary>
    /// Same placement without scaling, so geometry moved by it keeps its own size; the marker rays
    /// use it.
    /// </summary>
    internal Transformation BuildBaseTransform()
    {
        var m23 = new Translation(GetOriginX() + GetElementX(), GetOriginY() + GetElementY(), 0);
        var m236 = new Rotation(GetRotation(), Vector3D.AxisZ, new Point3D(-GetOriginX(), -GetOriginY(), 0));

        return m23 * m236;
    }

    /// <summary>
    /// b receives the output. Operations are queued when m is false, and entities are added
    /// directly when it is true. e enables snap registration of block geometry, and p is passed to
    /// the builder.
    /// </summary>
    internal void Insert(App.Views.AnalysisContext b, bool e, bool i, bool m, bool p)
    {
        bool hasBorder = (bool)GetValue(ShowBorder);
        ValueTuple<bool, byte, byte, byte, byte>? o = GetValue(CalcerKeys2.LineColorKey);

        if (m == false)
        {
            b.AddOperation(1, new BlockInstanceBuilder(this, b, this, hasBorder, o, GetOriginX(), GetOriginY(), GetElementX(), GetElementY(), GetRotation(), GetScale(), p, Counter.GetValue()));
        }
        else
        {
            // Adds only styles, line types and layers whose lower-cased name is not already in the
            // context, so names differing only in case are not added twice.
            b.TextStyles.AddRange(GetTextStyles().Where(t => !b.TextStyles.Select(a => a.Name.ToLower()).Contains(t.Name.ToLower())));
            b.LineTypes.AddRange(GetLinePatterns().Where(t => !b.LineTypes.Select(a => a.Name.ToLower()).Contains(t.Name.ToLower())));
            b.Layers.AddRange(GetLayers().Where(t => !b.Layers.Select(a => a.Name.ToLower()).Contains(t.Name.ToLower())));

            var l7 = BuildTransform();
            var m7_2 = BuildBaseTransform();

            // The highlight colour is the fallback; a stored line colour with its first item true
            // replaces it, using the second item as alpha.
            Color? dye = HighlightColor;
            if (o.HasValue && o.Value.Item1)
            {
                dye = Color.FromArgb(o.Value.Item2, o.Value.Item3, o.Value.Item4, o.Value.Item5);
            }

            // Every block entity is copied with the full scaled transform; the block's own
            // entities stay untransformed.
            var copies = ContentBlock.Entities.Select(x => CopyEntity(x, hasBorder, dye, l7)).ToArray();
            b.Entities.AddRange(copies);

            double size = 30d;
            // A 60-unit square's diagonal centred on the anchor (-ox, -oy), which the base
            // transform later moves to the element position.
            var marker = new Line(new Point3D(-GetOriginX() - size, -GetOriginY() - size), new Point3D(-GetOriginX() + size, -GetOriginY() + size));
            marker.LineWeight = 2f;
            marker.Color = Color.FromArgb(200, 0, 0);
            marker.ColorMethod = colorMethodType.byEntity;
            // Each clone is rotated by k·30 degrees about the anchor and then placed with the
            // unscaled base transform, so the rays stay the same length whatever the scale.
            for (int k = 0; k < 12; k++)
            {
                var ray = (Line)marker.Clone();
                ray.Rotate(k * 2d * Math.PI / 12d, Vector3D.AxisZ, new Point3D(-GetOriginX(), -GetOriginY(), 0d));
                ray.TransformBy(m7_2);
                ray.Color = Color.FromArgb(200, 0, 0);
                ray.ColorMethod = colorMethodType.byEntity;
                b.Entities.Add(ray);
            }
        }

        var transformation = BuildTransform();
        // Only lines and curves go to b.SnapIndex, with the full scaled transform. Other entity types
        // are skipped.
        if (e)
        {
            foreach (var i5 in ContentBlock.Entities)
            {
                switch (i5)
                {
                    // Switch cases are tested in order, so any Line goes to AddLine even if it
                    // also matches ICurve.
                    case Line line:

                        b.SnapIndex.AddLine(line, transformation, false, DrawMode2.ajk);

                        break;

                    case ICurve curve:

                        b.SnapIndex.AddCurve(curve, transformation, false, DrawMode2.ajk);

                        break;

                    default:

                        break;
                }
            }
        }

        double elementX = GetElementX();
        double elementY = GetElementY();
        // The placement's point generator gets the rotation converted back from radians to
        // degrees, and a snap point at the element position tagged with the child.
        if (PrilaFens.WinMain.CanSelectDwg)
        {
            foreach (PlacementCalcer Column in GetChildren())
            {
                b.AddOperation(0, new PointBlockGenerator(Column, b, new ValueTuple<double, double>(elementX, elementY), 0d, GetRotation() * 180d / Math.PI, Column, false));

                b.SnapIndex.AddPoint(new Point3D(elementX, elementY, 0d), null, DrawMode2.ajk, new object[] { Column });
            }
        }
    }

    /// <summary>
    /// The copy's EntityData points to the source entity itself, linking each placed copy back to
    /// its block entity. LineStyle2 data sets weight and colour; otherwise e applies colour i,
    /// which Insert never passes as null.
    /// </summary>
    private Entity CopyEntity(Entity b, bool e, Color? i, Transformation m)
    {
        Entity p = (Entity)b.Clone();
        p.EntityData = b;
        p.TransformBy(m);

        if (b.EntityData is LineStyle2 r)
        {
            p.LineWeightMethod = colorMethodType.byEntity;
            p.LineWeight = r.GetThickness();
            p.ColorMethod = colorMethodType.byEntity;
            p.Color = r.GetColor();
        }
        else if (e == true)
        {
            p.ColorMethod = colorMethodType.byEntity;
            p.Color = i.Value;
        }

        return p;
    }

    private Entity CloneEntity(Entity b)
    {
        return CloneWithData(b);
    }
    #endregion
}
