using System.Collections.Generic;
using System.Linq;

internal partial class CalcerNode
{
    /// <summary>
    /// The command items this node offers (FinalState's command row lists its owner's): a layer's
    /// commands are its command groups (DimensionLayer.GetCommandGroups, as a design code's list), a
    /// collection's are those of the layers it holds plus any command item it holds itself; any other
    /// node offers none.
    /// </summary>
    internal IEnumerable<CommandDescriptor> GetItems()
    {
        if (this is DimensionLayer layer)
        {
            return layer.GetCommandGroups().Where(group => group != null).SelectMany(group => group).ToList();
        }
        List<CommandDescriptor> items = new List<CommandDescriptor>();
        if (this is System.Collections.IEnumerable children)
        {
            foreach (object child in children)
            {
                if (child is CommandDescriptor command)
                {
                    items.Add(command);
                }
                else if (child is DimensionLayer childLayer)
                {
                    items.AddRange(childLayer.GetItems());
                }
            }
        }
        return items;
    }
}
