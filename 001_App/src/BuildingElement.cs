using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

/// <summary>
/// The structure of one storey of the model: the container the storey's elements (beams, columns,
/// walls, slabs, mats, nodes ...) are created in. A storey (StoryInfo) makes one when it is
/// created; the elements take GetOwnedElements() as their owner, so they are found through Items.
/// </summary>
[Serializable]
internal sealed partial class BuildingElement : CalcerBase
{
    internal static readonly CalcerKey RoleKey = CalcerKey.Framework(typeof(BuildingElement), "Role", typeof(LevelRole));
    internal static readonly CalcerKey StoryKey = CalcerKey.Framework(typeof(BuildingElement), "Story", typeof(StoryInfo));

    private readonly ItemCollection<SceneObject> elements;

    internal BuildingElement(CalcerNode owner, AnnotationToolCommand command, string name, CalcerContext context, StoryInfo story) : base(owner, command)
    {
        elements = new ItemCollection<SceneObject>(this, false, GetContext());
        SetCalcerLiteral(ItemCountKey, false, name);
        SetCalcerLiteral(StoryKey, false, story);
        SetCalcerLiteral(RoleKey, false, story == null ? default(LevelRole) : LevelRole.Main);
    }

    /// <summary>Main for the structure of a storey; a container made without a storey has the default role.</summary>
    internal LevelRole Role
    {
        get => GetValue(RoleKey) is LevelRole role ? role : default(LevelRole);
        set => SetCalcerLiteral(RoleKey, true, value);
    }

    /// <summary>The collection the elements of this storey are created in.</summary>
    internal ItemCollection<SceneObject> GetOwnedElements()
    {
        return elements;
    }

    /// <summary>The elements of this storey.</summary>
    internal IEnumerable<SceneObject> Items => elements.Items;

    internal IEnumerable<SceneObject> GetChildren()
    {
        return elements.Items.ToArray();
    }

    internal StoryInfo GetStory()
    {
        return GetValue(StoryKey) as StoryInfo;
    }

    internal StoryInfo GetBuilding()
    {
        return GetStory();
    }

    /// <summary>The elements of this storey.</summary>
    internal IEnumerable<SceneObject> GetSceneObjects()
    {
        return elements.Items.ToArray();
    }

    internal IEnumerable<SceneObject> GetElements() => GetSceneObjects();

    internal IEnumerable<SceneObject> PickElemname() => GetSceneObjects();

    internal IEnumerable<SceneObject> GetObjects() => GetSceneObjects();

    /// <summary>Takes an element out of this storey.</summary>
    internal void RemoveElement(SceneObject element)
    {
        elements.RemoveValue(element);
    }

    internal void RemoveItem(SceneObject element) => RemoveElement(element);

    /// <summary>Takes this structure out of the model's list of storey structures.</summary>
    internal void Detach()
    {
        (GetOwnerNode() as ItemCollection<BuildingElement>)?.RemoveValue(this);
    }

    /// <summary>The structure carries a label of its own (a storey made with a name).</summary>
    internal bool IsLabelled()
    {
        return !string.IsNullOrEmpty(GetValue(Label2) as string);
    }

    /// <summary>The structure is the one of the storey given.</summary>
    internal bool BelongsTo(StoryInfo story)
    {
        return story != null && ReferenceEquals(GetStory(), story);
    }

    internal AnnotationToolCommand GetCommands() => GetCommand();

    internal AnnotationToolCommand GetCatalog() => GetCommand();

    /// <summary>
    /// A point of this storey at the plan position given, at the height given: it stands on the
    /// storey's level, raised by the height above the level's elevation.
    /// </summary>
    internal PlacementCalcer AddPoint(double x, double y, double z)
    {
        BuildingLevel level = GetCommand()?.GetDefaultRoot();
        double offset = z - (level?.GetElevation() ?? 0d);
        return new PlacementCalcer(this, GetCommand(), null, x, y, level, 0, false, false, false, null, false, false, offset);
    }

    /// <summary>A contour (open or closed polyline) of this storey through the points given.</summary>
    internal ContourGroup FindOrAddContour(bool closed, WeightedEntry[] points)
    {
        return new ContourGroup(this, null, closed, points);
    }

    /// <summary>A pile of this storey at the plan position given, on the level given.</summary>
    internal PileElement AddPile(double x, double y, BuildingLevel level, object sheet)
    {
        return new PileElement(this, false, x, y, level, GetContext(), sheet as ModelSheet);
    }

    /// <summary>A base plate of this storey at the plan position given, with its origin.</summary>
    internal BasePlateElement CreateBasePlate(double x, double y, BuildingLevel level, double originX, double originY, double originZ)
    {
        return new BasePlateElement(this, false, x, y, 0d, level, GetContext(), originX, originY, originZ);
    }

    /// <summary>
    /// An area of this storey with its section and cover, through the points given: the flag the
    /// floor tool sets for an elevator opening goes to the area's active flag, the angle to its
    /// local angle (where the areas' copies pass their own, IFlaggedElement.InvokeFactory) and the
    /// shown flag to its visibility.
    /// </summary>
    internal ColumnEntity CreateArea(RequestHandlerBase start, ArgSet end, bool isNew, double rotation, bool visible, string label, params WeightedEntry[] points)
    {
        ColumnEntity column = new ColumnEntity(this, GetContext(), start, end, points);
        column.SetCalcerLiteral(IFlaggedElement.ActiveDescriptor, false, isNew);
        column.SetCalcerLiteral(EntityRelation.RotationProperty, false, rotation);
        column.SetCalcerLiteral(SceneObject.VisibleProperty, false, visible);
        if (!string.IsNullOrEmpty(label))
        {
            column.SetCalcerLiteral(Label2, false, label);
        }
        return column;
    }

    /// <summary>A curved beam of this storey through three points (start, middle, end) on their levels.</summary>
    internal ArcFrame BuildArc(double startX, double startY, double midX, double midY, double endX, double endY, BuildingLevel startLevel, BuildingLevel midLevel, BuildingLevel endLevel, int startIndex, int midIndex, int endIndex, NamedItem3 section, bool fixStart, bool fixEnd, bool chained)
    {
        return new ArcFrame(this, true, startX, startY, startLevel, startIndex, midX, midY, midLevel, midIndex, endX, endY, endLevel, endIndex, null, fixStart, fixEnd, chained, section, 0d);
    }

    /// <summary>
    /// A beam (frame) of this storey from the start to the end point given, each on its level and
    /// tied to the storey point of the index given, with the section given; a label, if given,
    /// names it.
    /// </summary>
    internal NodeMerger BuildBeam(double startX, double startY, double endX, double endY, BuildingLevel startLevel, BuildingLevel endLevel, int startIndex, int endIndex, NamedItem3 section, bool isChained, bool flagB, bool flagC = true, string label = "")
    {
        NodeMerger beam = new NodeMerger(GetOwnedElements(), this, true, startX, startY, startLevel, startIndex, endX, endY, endLevel, endIndex, GetContext(), isChained, flagB, flagC, section, 0d);
        if (!string.IsNullOrEmpty(label))
        {
            beam.SetCalcerLiteral(Label2, false, label);
        }
        return beam;
    }

    /// <summary>The copy of a beam: the same as BuildBeam, with the copy's chained parts.</summary>
    internal NodeMerger CopyBeam(double startX, double startY, double endX, double endY, BuildingLevel startLevel, BuildingLevel endLevel, int startIndex, int endIndex, NamedItem3 section, bool isChained, bool chainedParts)
    {
        return BuildBeam(startX, startY, endX, endY, startLevel, endLevel, startIndex, endIndex, section, isChained, chainedParts);
    }

    public override string ToString()
    {
        return GetName();
    }
}
