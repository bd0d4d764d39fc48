using System;
using System.Collections.Generic;
using System.Linq;
using CSiAPIv1;

/// <summary>
/// A frame section as the analysis program defines it: its name, shape type and dimensions in the
/// program's terms (t3 depth, t2 width or top flange width, tf top flange thickness, tw web
/// thickness, t2b and tfb the bottom flange), its material and the program's notes. The model's
/// section list (EtabsData2.Joints) holds them; the area and moments of inertia follow from the
/// dimensions. Column and beam sections with their reinforcement derive from it.
/// </summary>
[Serializable]
internal partial class FrameSectionData
{
    internal readonly EtabsData2 Owner;
    internal string Name;
    internal readonly eFramePropType PropType;
    internal readonly double T3;
    internal readonly double T2;
    internal readonly double Tf;
    internal readonly double Tw;
    internal readonly double T2b;
    internal readonly double Tfb;
    internal readonly string MaterialName;
    internal readonly int Color;
    internal readonly string Notes;
    internal readonly string Guid;
    internal readonly string FileName;
    internal readonly eFramePropType DesignType;
    internal readonly NamedItem3 Item;

    /// <summary>Set when a section already defined in the program is taken for a new member.</summary>
    internal bool IsReused;

    internal FrameSectionData(EtabsData2 owner, string name, eFramePropType propType, double t3, double t2, double tf, double tw, double t2b, double tfb, string materialName = null, int color = 0, string notes = "", string guid = "", string fileName = "", eFramePropType designType = default(eFramePropType), NamedItem3 item = null)
    {
        Owner = owner;
        Name = name;
        PropType = propType;
        T3 = t3;
        T2 = t2;
        Tf = tf;
        Tw = tw;
        T2b = t2b;
        Tfb = tfb;
        MaterialName = materialName;
        Color = color;
        Notes = notes;
        Guid = guid;
        FileName = fileName;
        DesignType = designType;
        Item = item;
    }

    /// <summary>A section whose dimensions are set by the derived section itself.</summary>
    internal FrameSectionData() : this(null, string.Empty, default(eFramePropType), 0d, 0d, 0d, 0d, 0d, 0d)
    {
    }

    internal string GetName()
    {
        return Name;
    }

    /// <summary>Marks the section as taken again for another member, instead of defining a new one.</summary>
    internal void ChangeName()
    {
        IsReused = true;
    }

    /// <summary>An I (or T, with no bottom flange) shape: flanges and web given.</summary>
    internal bool IsFlanged()
    {
        return PropType != eFramePropType.Circle && PropType != eFramePropType.Rectangular && Tf > 0 && Tw > 0;
    }

    /// <summary>The cross-section area.</summary>
    internal double GetArea()
    {
        if (PropType == eFramePropType.Circle)
        {
            return Math.PI * T3 * T3 / 4d;
        }
        if (!IsFlanged())
        {
            return T3 * T2;
        }
        return T2 * Tf + T2b * Tfb + (T3 - Tf - Tfb) * Tw;
    }

    /// <summary>The depth of the centroid below the top fibre.</summary>
    internal double GetCentroidDepth()
    {
        if (!IsFlanged())
        {
            return T3 / 2d;
        }
        double web = T3 - Tf - Tfb;
        double area = GetArea();
        return area == 0 ? 0 : (T2 * Tf * Tf / 2d + web * Tw * (Tf + web / 2d) + T2b * Tfb * (T3 - Tfb / 2d)) / area;
    }

    /// <summary>The moment of inertia about the major (3) axis.</summary>
    internal double GetInertia33()
    {
        if (PropType == eFramePropType.Circle)
        {
            return Math.PI * Math.Pow(T3, 4) / 64d;
        }
        if (!IsFlanged())
        {
            return T2 * Math.Pow(T3, 3) / 12d;
        }
        double c = GetCentroidDepth();
        double web = T3 - Tf - Tfb;
        return Part(T2, Tf, Tf / 2d - c) + Part(Tw, web, Tf + web / 2d - c) + Part(T2b, Tfb, T3 - Tfb / 2d - c);
    }

    /// <summary>The moment of inertia about the minor (2) axis.</summary>
    internal double GetInertia22()
    {
        if (PropType == eFramePropType.Circle)
        {
            return Math.PI * Math.Pow(T3, 4) / 64d;
        }
        if (!IsFlanged())
        {
            return T3 * Math.Pow(T2, 3) / 12d;
        }
        double web = T3 - Tf - Tfb;
        return Tf * Math.Pow(T2, 3) / 12d + web * Math.Pow(Tw, 3) / 12d + Tfb * Math.Pow(T2b, 3) / 12d;
    }

    private static double Part(double width, double height, double distance)
    {
        return width * height * height * height / 12d + width * height * distance * distance;
    }

    /// <summary>
    /// The steel of the section per unit length: the whole area for a steel shape; a concrete
    /// section adds its bars (the reinforced sections override this).
    /// </summary>
    internal virtual double GetSteelQuantity()
    {
        return IsFlanged() ? GetArea() : 0d;
    }

    public override bool Equals(object obj)
    {
        return obj is FrameSectionData other && other.Name == Name && other.PropType == PropType && other.T3 == T3 && other.T2 == T2 && other.Tf == Tf && other.Tw == Tw && other.T2b == T2b && other.Tfb == Tfb && other.MaterialName == MaterialName;
    }

    public override int GetHashCode()
    {
        return (Name ?? string.Empty).GetHashCode() ^ T3.GetHashCode() ^ (T2.GetHashCode() << 1);
    }

    public override string ToString()
    {
        return Name;
    }
}
