using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A node of the calculation graph of one model: it has an owner node, lives in the owner's
/// context (register and history), and knows the nodes that depend on it. A change of a node is
/// passed on to its dependents (Recalculate), so calculated values that read it follow.
/// Checking is set while a node is being removed and Verified once it is removed: such a node
/// takes no more changes.
/// </summary>
[Serializable]
internal partial class CalcerNode
{
    private readonly CalcerNode owner;
    private readonly CalcerContext context;
    private readonly List<CalcerNode> dependents = new List<CalcerNode>();
    private readonly List<CalcerNode> dependencies = new List<CalcerNode>();

    internal bool Verified;
    internal bool Checking;
    private bool exempt;

    /// <summary>Raised after the node or one of the nodes it depends on changed.</summary>
    [field: NonSerialized]
    internal event EventHandler Changed;

    /// <summary>The change event views subscribe to weakly (by name), raised with Changed.</summary>
    [field: NonSerialized]
    public event EventHandler<EventArgs> onChange;

    /// <summary>Raised when the order of the node's items changed.</summary>
    [field: NonSerialized]
    public event EventHandler<EventArgs> onChange2;

    internal CalcerNode(CalcerNode owner, CalcerContext context)
    {
        this.owner = owner;
        this.context = context ?? owner?.GetContext() ?? new CalcerContext();
        this.context.Register(this);
        owner?.OnChildCreated(this);
    }

    /// <summary>Called when a node is made with this one as its owner.</summary>
    protected virtual void OnChildCreated(CalcerNode child)
    {
    }

    internal CalcerNode(CalcerNode owner) : this(owner, owner?.GetContext())
    {
    }

    internal CalcerNode(CalcerNode owner, bool flag, CalcerContext context) : this(owner, context)
    {
    }

    internal CalcerNode(CalcerNode owner, bool flag, CalcerContext context, bool flag2) : this(owner, context)
    {
    }

    internal CalcerContext GetContext()
    {
        return context;
    }

    internal CalcerContext Context => context;

    /// <summary>The history of the model the node belongs to (its context).</summary>
    internal CalcerContext GetHistory()
    {
        return context;
    }

    internal CalcerNode GetOwnerNode()
    {
        return owner;
    }

    /// <summary>The owner node (the collection or object the node was made under).</summary>
    internal CalcerNode ParentNode => owner;

    /// <summary>Notes that the node given depends on this one (it is told when this one changes).</summary>
    internal void AddDependency(CalcerNode dependent)
    {
        if (dependent != null && !dependents.Contains(dependent))
        {
            dependents.Add(dependent);
            if (!dependent.dependencies.Contains(this))
            {
                dependent.dependencies.Add(this);
            }
        }
    }

    internal void RemoveDependency(CalcerNode dependent)
    {
        if (dependent != null)
        {
            dependents.Remove(dependent);
            dependent.dependencies.Remove(this);
        }
    }

    internal virtual IEnumerable<CalcerNode> GetSubscribers()
    {
        return dependents;
    }

    internal virtual IEnumerable<CalcerNode> GetDependencies()
    {
        return dependencies;
    }

    /// <summary>True when the node given is this one or one this node depends on, directly or not.</summary>
    internal bool DependsOn(CalcerNode node)
    {
        var seen = new HashSet<CalcerNode>();
        var open = new Stack<CalcerNode>();
        open.Push(this);
        while (open.Count > 0)
        {
            CalcerNode current = open.Pop();
            if (current == node)
            {
                return true;
            }
            if (seen.Add(current))
            {
                foreach (CalcerNode next in current.GetDependencies())
                {
                    open.Push(next);
                }
            }
        }
        return false;
    }

    internal bool IsExempt()
    {
        return exempt;
    }

    internal void SetExempt(bool a)
    {
        exempt = a;
    }

    /// <summary>A protected (exempt) node is not removed: the model's defaults others refer to.</summary>
    internal void SetProtected(bool a) => SetExempt(a);

    internal virtual bool ValidateItems()
    {
        return true;
    }

    internal virtual bool AcceptsChild(object value)
    {
        return true;
    }

    internal virtual bool CanVerifyFrom(object value)
    {
        return true;
    }

    internal virtual bool HasSubscriber(object value)
    {
        return IsActive();
    }

    /// <summary>Whether the node takes changes now.</summary>
    internal virtual bool IsEnabled()
    {
        return IsActive();
    }

    public virtual bool IsActive()
    {
        return !Verified && !Checking;
    }

    /// <summary>
    /// Tells this node and, in turn, every node depending on it that an input changed. Each node is
    /// told once per call even where the dependencies form a diamond. False when a dependent does
    /// not accept the change (its ValidateItems fails).
    /// </summary>
    internal bool Recalculate()
    {
        var told = new HashSet<CalcerNode>();
        var open = new Queue<CalcerNode>();
        open.Enqueue(this);
        bool ok = true;
        while (open.Count > 0)
        {
            CalcerNode node = open.Dequeue();
            if (!told.Add(node))
            {
                continue;
            }
            if (node != this && !node.ValidateItems())
            {
                ok = false;
            }
            node.OnChanged();
            foreach (CalcerNode next in node.dependents.ToArray())
            {
                open.Enqueue(next);
            }
        }
        return ok;
    }

    protected virtual void OnChanged()
    {
        Changed?.Invoke(this, EventArgs.Empty);
        onChange?.Invoke(this, EventArgs.Empty);
    }

    internal void RaiseOrderChanged()
    {
        onChange2?.Invoke(this, EventArgs.Empty);
    }

    internal bool IsVerified()
    {
        return Verified;
    }

    /// <summary>Whether the node can be removed now (it is not removed nor being removed).</summary>
    internal bool CanBeVerified()
    {
        return !Verified && !Checking;
    }

    /// <summary>Removes the node: it leaves its dependencies and takes no more changes.</summary>
    internal virtual void Remove()
    {
        if (Verified || IsExempt())
        {
            return;
        }
        Checking = true;
        foreach (CalcerNode node in dependencies.ToArray())
        {
            node.RemoveDependency(this);
        }
        Checking = false;
        Verified = true;
    }
}
