using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The catalogue of the tile styles (TileStyle) the rows, covers and plots take: each style is
/// known by its three codes, the ones TileStyle compares by (frame type, item type, level), and is
/// made once, the first time a caller creates or asks for it, then kept and handed out again.
/// The style rows offer what it holds (GetAll); a new row takes its first entry.
/// </summary>
[Serializable]
internal sealed class CaseOffset
{
    private static readonly CaseOffset shared = new CaseOffset(0);
    private readonly int id;
    private readonly List<TileStyle> styles = new List<TileStyle>();

    private CaseOffset(int id)
    {
        this.id = id;
    }

    internal int GetId()
    {
        return id;
    }

    /// <summary>
    /// The style with the codes <paramref name="frameType"/>, <paramref name="itemType"/> and
    /// <paramref name="level"/>; one that is not held yet is made and kept.
    /// </summary>
    internal static TileStyle Find(int frameType, int itemType, int level)
    {
        lock (shared.styles)
        {
            TileStyle key = new TileStyle(frameType, itemType, frameType + "," + itemType + "," + level, level, null, 0d, 0d, false);
            TileStyle found = shared.styles.FirstOrDefault(s => s.IsSameKey(key));
            if (found == null)
            {
                found = key;
                shared.styles.Add(found);
            }
            return found;
        }
    }

    /// <summary>The defaults make their styles by code; the same entry as Find gives.</summary>
    internal static TileStyle Create(int frameType, int itemType, int level)
    {
        return Find(frameType, itemType, level);
    }

    /// <summary>
    /// The settings records keep a plate material and its two bars as one triple of codes
    /// (DB_SettingsData: id_MaterialPlate, id_Bar1, id_Bar2); the style those codes name, as Find.
    /// A TileStyle, not an array: the material slots it fills hold one style like the node slots
    /// that Find fills.
    /// </summary>
    internal static TileStyle GetArray(int plate, int firstBar, int secondBar)
    {
        return Find(plate, firstBar, secondBar);
    }

    /// <summary>Every style held, in the order they were made.</summary>
    internal static IEnumerable<TileStyle> GetAll()
    {
        lock (shared.styles)
        {
            return shared.styles.ToArray();
        }
    }
}
