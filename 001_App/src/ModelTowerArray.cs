using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

/// <summary>
/// The draw stamps of the building's objects (AnnotationToolCommand.GetModelTowerArray): each object gets the next stamp
/// the first time it is seen, so a plan that remembers the stamp it last drew up to (GetCurrentDataOfDrawed) can ask for
/// only the objects added since (GetNearestsObjectsXYArea).
/// </summary>
internal sealed class ModelTowerArray
{
    private readonly ConditionalWeakTable<object, StrongBox<int>> stamps = new ConditionalWeakTable<object, StrongBox<int>>();
    private int current = -1;

    /// <summary>The last stamp given out (-1 before any).</summary>
    internal int GetCurrentDataOfDrawed()
    {
        lock (stamps)
        {
            return current;
        }
    }

    /// <summary>
    /// Stamps the objects not seen yet, then splits <paramref name="objects"/> into those stamped after
    /// <paramref name="drawnUpTo"/> (Item1, still to draw) and the rest (Item2, drawn already).
    /// </summary>
    internal (IEnumerable<object>, IEnumerable<object>) GetNearestsObjectsXYArea(IEnumerable<object> objects, int drawnUpTo)
    {
        List<object> newer = new List<object>();
        List<object> older = new List<object>();
        lock (stamps)
        {
            foreach (object item in objects.Where(o => o != null))
            {
                StrongBox<int> stamp = stamps.GetValue(item, _ => new StrongBox<int>(++current));
                (stamp.Value > drawnUpTo ? newer : older).Add(item);
            }
        }
        return (newer, older);
    }

    // The building view keeps its counter under this name (UC_DaModel_TD_Building), the plan under GetCurrentDataOfDrawed.
    internal int GetCopySourceId() => GetCurrentDataOfDrawed();
}
