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
internal sealed class BuildingElement : CalcerBase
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

    internal IEnumerable<SceneObject> aywz()
    {
        return GetChildren();
    }

    /// <summary>The model (command) the storey belongs to.</summary>
    internal AnnotationToolCommand aqox()
    {
        return GetCommand();
    }

    internal StoryInfo GetStory()
    {
        return GetValue(StoryKey) as StoryInfo;
    }

    internal StoryInfo GetBuilding()
    {
        return GetStory();
    }

    public override string ToString()
    {
        return GetName();
    }
}
