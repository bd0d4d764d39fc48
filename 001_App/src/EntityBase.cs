/*
 * A base for calcer objects that own a list of child hosts and let lookups fall through to them.
 * Children are filled at construction from the given hosts, and the second constructor also stores
 * a non-null item count. TryFindValue and HasItem search the object's own values, then each child
 * in list order. ContainsItem, TryFindSelf, GetItemFlag and FindValueOrNull look only at own
 * values. BuildLookup and GetAllLeaves merge the children's properties and leaves into this
 * object's tables and results, and the lifecycle hooks here do nothing, so subclasses may override
 * them.
 */
using System;
using PrilaFens.DB_SettingsData;

[Serializable]
internal partial class EntityBase : CalcerKeys2
{
    /// <summary>
    /// Child hosts in insertion order; searched after own values by TryFindValue and walked by
    /// GetAllLeaves and BuildLookup.
    /// </summary>
    protected CalcerList<Dialogs.ICalcerHost> Children;

    internal EntityBase(CalcerNode owner, NodeRegistry registry, params Dialogs.ICalcerHost[] hosts)
        : base(owner, registry)
    {
        // Created before the loop, so a null hosts array leaves an empty list rather than a null
        // one.
        Children = new CalcerList<Dialogs.ICalcerHost>(this, false, registry, false);

        if (hosts != null)
        {
            foreach (Dialogs.ICalcerHost host in hosts)
            {
                Children.DoAddValue(host);
            }
        }
    }

    internal EntityBase(
        CalcerNode owner, NodeRegistry registry,
        string itemCount, Dialogs.ICalcerHost[] hosts)
        : base(owner, registry)
    {
        Children = new CalcerList<Dialogs.ICalcerHost>(this, false, registry, false);

        if (hosts != null)
        {
            foreach (Dialogs.ICalcerHost host in hosts)
            {
                Children.DoAddValue(host);
            }
        }

        // A null item count leaves the key unset rather than storing null.
        if (itemCount != null)
        {
            SetCalcerLiteral(ItemCountKey, false, itemCount);
        }
    }

    internal virtual void OnLoaded()
    {
    }

    /// <summary>Fills in what a loaded object lacks; the base has nothing to fill.</summary>
    internal virtual void ApplyDefaults()
    {
    }

    /// <summary>The object's check run; the base has nothing to check.</summary>
    internal virtual void Validate(BuildOptions options)
    {
    }

    /// <summary>Applies the object's rules; the base has none.</summary>
    internal virtual void Validate2(BuildOptions options)
    {
    }

    internal virtual bool AllowsChildren()
    {
        return false;
    }

    internal virtual void OnSettingsFileLoaded(
        DBFile_Solid file)
    {
    }

    internal virtual bool IsSelectable()
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Collections.Generic.IEnumerable<
        FilterContext>
        GetAllLeaves()
    {
        // Copies LeafItems so appending children's leaves never changes it; a null LeafItems
        // starts from an empty list.
        var leaves = LeafItems == null
            ? new System.Collections.Generic.List<
                FilterContext>()
            : new System.Collections.Generic.List<
                FilterContext>(
                LeafItems);

        foreach (var host in Children)
        {
            // Each child is asked for its own leaves, which recurse further down for nested
            // entities; hosts that are not CalcerKeys2 add nothing.
            if (host is EntityBase entity)
            {
                leaves.AddRange(entity.GetAllLeaves());
            }
            else
            {
                if (host is CalcerKeys2 keys)
                {
                    leaves.AddRange(keys.GetAllLeaves());
                }
            }
        }

        return leaves;
    }

    protected System.Collections.Generic.IEnumerable<Dialogs.ICalcerHost>
        GetChildren()
    {
        return Children;
    }

    protected bool AddChild(Dialogs.ICalcerHost host)
    {
        return Children.DoAddValue(host);
    }

    protected bool ContainsChild(Dialogs.ICalcerHost host)
    {
        return System.Linq.Enumerable.Contains(Children, host);
    }

    internal override void BuildLookup()
    {
        base.BuildLookup();

        foreach (Dialogs.ICalcerHost host in Children)
        {
            foreach (Dialogs.IPropertyItem property in host.GetProperties())
            {
                Dialogs.ICalcerOwner owned = property as Dialogs.ICalcerOwner;
                if (null != owned)
                {
                    // A property is taken only if its owner mode is not Default, or if its calcer
                    // is one of this object's own values.
                    if (owned.GetOwner()
                        != ColumnMode.Default
                        || ContainsItem(
                            owned.GetCalcer()))
                    {
                        AlignmentProperty evaluated = owned.Evaluate(this,
                            owned.GetOwner(), true);
                        // The first entry for a calcer wins: a later child with the same calcer,
                        // or one already in the table, is skipped.
                        if (!PropertiesByCalcer.ContainsKey(owned.GetCalcer()))
                        {
                            if (property is AlignmentProperty aligned)
                            {
                                // Aligned properties are also indexed by node id, so both tables
                                // hold the same evaluated property.
                                PropertiesByNodeId[GetContext().GetNodeId(aligned.GetKey())] = evaluated;
                            }

                            PropertiesByCalcer[owned.GetCalcer()] = evaluated;
                        }
                    }
                }
            }
        }
    }

    internal override bool TryFindValue(
        CalcerKey key,
        out Dialogs.IValueSource value)
    {
        // Own values shadow children's: a key found here ends the search before any child is
        // asked.
        if (base.TryFindValue(key, out value))
        {
            return true;
        }

        foreach (Dialogs.ICalcerHost host in Children)
        {
            if (host.TryGetSource(key, out value))
            {
                return true;
            }
        }

        value = null;
        return false;
    }

    internal override bool
    ContainsItem(CalcerKey key)
    {
        // Uses only the base lookup, so a key held only by a child gives false here while HasItem
        // gives true.
        return base.TryFindValue(key, out Dialogs.IValueSource _);
    }

    internal override bool
    HasItem(
        CalcerKey key)
    {
        return TryFindValue(key, out Dialogs.IValueSource _);
    }

    internal bool
    TryFindSelf(
        CalcerKey key,
        out Dialogs.IValueSource value)
    {
        return base.TryFindValue(key, out value);
    }

    internal override bool?
    GetItemFlag(
        CalcerKey key)
    {
        if (TryFindSelf(key, out Dialogs.IValueSource value))
        {
            // The result is the found value's read-only state; a key this object does not hold
            // gives false, not null, and children are not consulted.
            return value.IsReadOnly();
        }
        return false;
    }

    internal override FilterContext
    FindValue(
        CalcerKey key)
    {
        if (TryFindValue(key, out var value))
        {
            // Only a RegisteredValue has a parent to return; any other source, or no match, yields
            // null.
            if (value is RegisteredValue registered)
            {
                return registered.GetParent();
            }
        }

        return null;
    }

    internal override FilterContext
    FindValueOrNull(
        CalcerKey key)
    {
        // Same as FindValue, but children are not searched.
        if (TryFindSelf(key, out var value))
        {
            if (value is RegisteredValue registered)
            {
                return registered.GetParent();
            }
        }

        return null;
    }

    internal override bool ContainsRecursive(Dialogs.ICalcerHost host)
    {
        // Checks this object and its direct children only; deeper descendants are not walked here.
        if (Equals(host))
        {
            return true;
        }

        foreach (Dialogs.ICalcerHost child in Children)
        {
            if (child.IsSameHost(host))
            {
                return true;
            }
        }

        return false;
    }
}
