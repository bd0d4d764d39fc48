using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The kind a limit belongs to (Bounds.GetDefinition(): its kind id and name), and the catalogue of
/// the limits the program offers: the choices of a limit row and the limits new parts start with,
/// each found by kind id and subtype. The code holds no table of the limits' labels, rates
/// and caps, so a limit asked for the first time is entered with no label and no ratio (a negative
/// rate, as Bounds reads it), and the same instance is handed out from then on.
/// </summary>
[Serializable]
internal sealed class ColorFactory
{
    private static readonly List<Bounds> catalogue = new List<Bounds>();

    private readonly int kindId;

    private readonly string name;

    private ColorFactory(int kindId, string name)
    {
        this.kindId = kindId;
        this.name = name;
    }

    internal int GetKindId()
    {
        return kindId;
    }

    internal string GetName()
    {
        return name;
    }

    /// <summary>The limit of the given kind and subtype (entered in the catalogue on first use).</summary>
    internal static Bounds Create(int kindId, int subtype)
    {
        lock (catalogue)
        {
            Bounds bounds = catalogue.FirstOrDefault(b => b.GetKindId() == kindId && b.GetSubtype() == subtype);
            if (bounds == null)
            {
                ColorFactory definition = catalogue.Select(b => b.GetDefinition()).FirstOrDefault(d => d.GetKindId() == kindId)
                    ?? new ColorFactory(kindId, string.Empty);
                bounds = new Bounds(definition, subtype, string.Empty, -1d, 0d, false, false, false);
                catalogue.Add(bounds);
            }
            return bounds;
        }
    }

    internal static Bounds FromPalette(int kindId, int subtype)
    {
        return Create(kindId, subtype);
    }

    internal static Bounds GetNewToken(int kindId, int subtype)
    {
        return Create(kindId, subtype);
    }

    /// <summary>Every limit of the catalogue, in the order they were entered.</summary>
    internal static Bounds[] CreateAll()
    {
        lock (catalogue)
        {
            return catalogue.ToArray();
        }
    }

    /// <summary>The choices of a limit row.</summary>
    internal static Bounds[] GetItemSource()
    {
        return CreateAll();
    }
}
