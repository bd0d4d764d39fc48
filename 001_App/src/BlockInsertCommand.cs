using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The build-block step of one drawing element (BlockBuildingTool makes one per element the selected objects belong
/// to): a new block container is made in the model's containers, as the containers list's own add command makes one
/// (a BuildingElement with no storey, named from the same base name, recorded in the same history), and a copy of each
/// selected object is placed in it unmoved (SceneObject.Calculate with no offset, the copy every object kind writes).
/// When removeSources is set the selected objects leave their element, so the block replaces them.
/// </summary>
internal sealed class BlockInsertCommand
{
    private readonly BuildingElement block;

    private readonly List<SceneObject> copies = new List<SceneObject>();

    internal BlockInsertCommand(BuildingElement element, CalcerContext context, SceneObject[] objects, bool removeSources)
    {
        AnnotationToolCommand command = element.GetCommand();
        block = new BuildingElement(command.Containers, command, AnnotationToolCommand.CreateUniqueName(command.Containers, StringDecoder.GetString(994740427), 1, false, true, string.Empty), context, null);
        foreach (SceneObject item in objects)
        {
            SceneObject copy = item.Calculate(0d, 0d, block);
            if (copy != null)
            {
                copies.Add(copy);
            }
            if (removeSources)
            {
                element.RemoveElement(item);
            }
        }
        context.RecordChange(StringDecoder.GetString(994740445));
        context.Commit();
    }

    /// <summary>The block container made.</summary>
    internal BuildingElement GetBlock() => block;

    /// <summary>The copies placed in the block.</summary>
    internal IEnumerable<SceneObject> GetCopies() => copies;
}
