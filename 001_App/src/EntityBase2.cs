/*
 * Base class for an object that keeps Eyeshot entities and labels grouped under integer keys, with
 * its identity taken from its construction arguments and parameter. The constructor drops null
 * arguments, folds the remaining arguments and the parameter into HashCode, and starts with empty
 * groups. Subclasses implement ClassifyItems and can call UpdateCollections to swap in new groups
 * and learn which items were removed and added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using System.Drawing;
using App.Views;

internal abstract class EntityBase2
{
    internal BuildContext2 Options;
    protected int HashCode = 17;
    private int code;
    protected object[] Arguments;
    protected object Parameter;
    protected AnalysisContext Source;
    protected Dictionary<int, IEnumerable<Entity>> EntitiesByLayer;
    protected Dictionary<int, IEnumerable<Label>> LabelsByLayer;

    internal abstract (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(ViewDisplayState p0, RegionBuilder2 p1);

    internal EntityBase2(int b, object[] e, AnalysisContext i, object m, BuildContext2 p)
    {
        Options = p;
        code = b;
        if (e != null)
        {
            Arguments = e.Where((object x) => x != null).ToArray();
        }
        else
        {
            Arguments = new object[0];
        }
        // If nothing is left after filtering, Arguments becomes a one-element array holding null.
        // Two argument-less instances then still match in SequenceEqual, and the hash loop skips
        // that null.
        if (!Arguments.HasItems())
        {
            Arguments = new object[1];
        }
        Parameter = m;
        Source = i;
        EntitiesByLayer = new Dictionary<int, IEnumerable<Entity>>();
        LabelsByLayer = new Dictionary<int, IEnumerable<Label>>();
        // Starting from 17, each non-null argument multiplies the hash by 23 and adds its own
        // hash. For argument hashes 1 and 2 that gives (17*23+1)*23+2 = 9018. The unchecked block
        // lets overflow wrap around.
        foreach (object x in Arguments)
        {
            if (x != null)
            {
                unchecked
                {
                    HashCode = HashCode * 23 + x.GetHashCode();
                }
            }
        }
        if (m != null)
        {
            unchecked
            {
                HashCode = HashCode * 23 + m.GetHashCode();
            }
        }
    }

    internal virtual IEnumerable<object> GetArguments() => (Arguments ?? new object[0]);

    internal IEnumerable<Entity> GetEntities() => EntitiesByLayer.SelectMany((KeyValuePair<int, IEnumerable<Entity>> b) => b.Value).Distinct().ToArray();

    internal IEnumerable<Label> GetLabels() => LabelsByLayer.SelectMany((KeyValuePair<int, IEnumerable<Label>> b) => b.Value).Distinct().ToArray();

    internal int GetCode() => code;

    protected (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>) UpdateCollections(
        Dictionary<int, IEnumerable<Entity>> b,
        Dictionary<int, IEnumerable<Label>> e)
    {
        // Flattens the new groups and removes duplicates, so an item listed under several keys
        // counts once.
        Entity[] i = b.SelectMany((KeyValuePair<int, IEnumerable<Entity>> x) => x.Value).Distinct().ToArray();
        Label[] m = e.SelectMany((KeyValuePair<int, IEnumerable<Label>> x) => x.Value).Distinct().ToArray();
        // These differences read the old groups through GetEntities and GetLabels, so they must be
        // computed before the fields are replaced below.
        Entity[] p = i.Except(GetEntities()).ToArray();
        Entity[] by = GetEntities().Except(i).ToArray();
        Label[] r = m.Except(GetLabels()).ToArray();
        Label[] s = GetLabels().Except(m).ToArray();
        EntitiesByLayer = b;
        LabelsByLayer = e;
        // The tuple order is: removed entities, added entities, removed labels, added labels.
        return (by, p, s, r);
    }

    public override int GetHashCode() => HashCode;

    public static bool operator ==(EntityBase2 b, EntityBase2 e) => EqualityComparer<EntityBase2>.Default.Equals(b, e);

    public static bool operator !=(EntityBase2 b, EntityBase2 e) => !(b == e);

    public override bool Equals(object b)
    {
        if (b is EntityBase2 e)
        {
            // Equality compares the arguments in order and then the parameter, which are the same
            // inputs that feed HashCode. The code and Options take no part in it.
            if (Arguments == null && e.Arguments == null || Arguments != null && Arguments.SequenceEqual(e.Arguments))
            {
                return Parameter == null && e.Parameter == null || Parameter != null && Parameter.Equals(e.Parameter);
            }
        }
        return false;
    }

    protected static TextOnly CreateTextLabel(Point3D b, string e, Color i, float m)
    {
        TextOnly p = new TextOnly(b, e, new Font(StringDecoder.GetString(994832184), m), i, ContentAlignment.MiddleCenter);
        // LabelData keeps the font size that was used to build the label.
        p.LabelData = m;
        return p;
    }
}
