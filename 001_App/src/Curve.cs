using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

/// <summary>
/// One story of the model the code checks work on: its number, title, height and elevation, the
/// frame that stands for it, the story below it, and the joints registered on it. Each joint is
/// found again by its point (to the PointKey tolerance) and gets a numbered label when the labels
/// are built. The members attached to the story are grouped by their kind.
/// </summary>
internal sealed class Curve
{
    private readonly int index;
    private readonly string title;
    private readonly double height;
    private readonly FrameAnalysis frame;
    private readonly double elevation;
    private readonly Curve previous;

    /// <summary>The joints in the order they were registered, each with what was registered.</summary>
    private readonly List<(PointKey Key, Point3D Point, object Item)> joints = new List<(PointKey, Point3D, object)>();
    private readonly Dictionary<PointKey, int> jointIndex = new Dictionary<PointKey, int>();

    private readonly Dictionary<NamedItem4, List<ProfileBinding>> membersByKind = new Dictionary<NamedItem4, List<ProfileBinding>>();
    private readonly Dictionary<NamedItem4, ElementHolder> holders = new Dictionary<NamedItem4, ElementHolder>();
    private readonly Dictionary<NamedItem4, CalcerKeys3> sections = new Dictionary<NamedItem4, CalcerKeys3>();

    internal Curve(int index, string title, double height, FrameAnalysis frame, double elevation, Curve previous)
    {
        this.index = index;
        this.title = title;
        this.height = height;
        this.frame = frame;
        this.elevation = elevation;
        this.previous = previous;
    }

    internal int GetIndex() => index;

    internal string GetTitle() => title;

    internal double GetHeight() => height;

    internal double GetElevation() => elevation;

    internal FrameAnalysis GetFrame() => frame;

    internal Curve GetPrevious() => previous;

    /// <summary>Registers a joint at the point (once; a second point at the same place is the same joint).</summary>
    internal void Register(Point3D point)
    {
        Register(point, point);
    }

    /// <summary>Registers a node or a member end by its location.</summary>
    internal void Register(ConnectionNode node)
    {
        if (node?.PointMarker != null)
        {
            PointKey key = node.PointMarker;
            Register(new Point3D(key.GetX(), key.GetY(), key.GetZ()), node);
        }
    }

    /// <summary>Registers a member's sample points.</summary>
    internal void Register(StructuralMember member)
    {
        foreach (Point3D point in member.GetSamplePoints())
        {
            Register(point, member);
        }
    }

    private void Register(Point3D point, object item)
    {
        if (point == null)
        {
            return;
        }
        PointKey key = ToKey(point);
        if (!jointIndex.ContainsKey(key))
        {
            jointIndex.Add(key, joints.Count);
            joints.Add((key, point, item));
        }
    }

    /// <summary>The key of the joint at the point (in plan, on this story), or null if none is there.</summary>
    internal object FindKey(Point3D point)
    {
        if (point == null)
        {
            return null;
        }
        PointKey key = ToKey(point);
        return jointIndex.ContainsKey(key) ? key : null;
    }

    /// <summary>The joint registered at the point, or null.</summary>
    internal Point3D FindPoint(Point3D point)
    {
        object key = FindKey(point);
        return key == null ? null : joints[jointIndex[(PointKey)key]].Point;
    }

    /// <summary>
    /// Makes a label per joint, numbered on from labelIndex, at the joint's plan position and this
    /// story's elevation, and files it under the joint's key.
    /// </summary>
    internal void BuildLabels(List<LabelPosition> vertices, Dictionary<object, LabelPosition> lookup, ref int labelIndex)
    {
        foreach ((PointKey key, Point3D point, object item) in joints)
        {
            labelIndex++;
            LabelPosition label = new LabelPosition(labelIndex.ToString(), key.GetX(), key.GetY(), elevation);
            vertices.Add(label);
            lookup[key] = label;
        }
    }

    /// <summary>Attaches a member to the story, grouped by its kind.</summary>
    internal void Attach(ProfileBinding member)
    {
        NamedItem4 kind = member.GetSource();
        if (kind == null)
        {
            return;
        }
        if (!membersByKind.TryGetValue(kind, out List<ProfileBinding> list))
        {
            list = new List<ProfileBinding>();
            membersByKind.Add(kind, list);
        }
        if (!list.Contains(member))
        {
            list.Add(member);
        }
    }

    internal Dictionary<NamedItem4, List<ProfileBinding>> GetMembersByKind() => membersByKind;

    internal Dictionary<NamedItem4, ElementHolder> GetHolders() => holders;

    internal Dictionary<NamedItem4, CalcerKeys3> GetSections() => sections;

    /// <summary>Joints are matched in plan: the story fixes the height.</summary>
    private static PointKey ToKey(Point3D point)
    {
        return new PointKey(point.X, point.Y, 0d);
    }

    public override string ToString() => title;
}
