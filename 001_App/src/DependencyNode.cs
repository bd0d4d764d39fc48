/*
 * Defines the base class for nodes in a verification graph. Each node keeps a parent, the
 * subscribers and dependencies its subclasses report, and a counted set of dependents that
 * survives serialization. Change events spread upward through parents and outward through
 * dependents, and each node is notified once while it stays in the context's notified set.
 * TryVerify checks subscribers and dependents recursively, recording a guard step in the shared
 * VerificationContext and truncating back to the saved index when verification fails.
 */
using Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

[Serializable]
internal abstract class DependencyNode : INodeVisitor
{
    /// <summary>
    /// Not serialized: stateBits, the live dependents set, the weak-reference table, the sequence
    /// id and both events are rebuilt or reassigned by the deserialization hooks below.
    /// </summary>
    [NonSerialized]
    protected ulong stateBits;
    /// <summary>
    /// Holds dependents as (node, count) pairs only while serializing, because the CountedSet
    /// itself is not serialized.
    /// </summary>
    private ValueTuple<DependencyNode, int>[] serializedDependents;
    [NonSerialized]
    private CountedSet<DependencyNode> dependents;
    [NonSerialized]
    internal Dictionary<object, WeakReference> weakReferences;
    /// <summary>
    /// Remembers whether a weak-reference table existed, so deserialization can recreate an empty
    /// table.
    /// </summary>
    private bool hadWeakReferences;
    [NonSerialized]
    protected int sequenceId;
    internal bool Verified;
    internal bool Checking;
    private bool exempt;
    private readonly VerificationContext context;
    internal readonly DependencyNode Parent;

    [field: NonSerialized]
    public event EventHandler<EventArgs> onChangeThis;
    [field: NonSerialized]
    public event EventHandler<EventArgs> onChangeSubsOrUseds;

    internal abstract IEnumerable<DependencyNode> GetSubscribers();
    internal abstract IEnumerable<DependencyNode> GetDependencies();
    internal abstract bool HasSubscriber(object node);
    internal abstract bool AcceptsChild(object node);
    internal abstract bool CanVerifyFrom(object node);

    internal DependencyNode(DependencyNode parent, VerificationContext context)
    {
        // context must be assigned before OnDeserialized runs, because that call builds the
        // dependents set from it.
        if (context == null)
            throw new Exception(StringDecoder.GetString(994995634));
        Verified = false;
        Checking = false;
        this.context = context;
        sequenceId = VerificationContext.NextSequence();
        // Reuses the deserialization hook to build an empty dependents set; a new node has no
        // serialized dependents and no weak-reference flag.
        OnDeserialized(default(StreamingContext));
        Parent = parent;
        // Parent is set first so AcceptsChild sees the node with its parent already in place; a
        // refusal throws after the node has taken a sequence id.
        if (parent != null && !parent.AcceptsChild(this))
            throw new Exception(StringDecoder.GetString(994995286));
    }

    public override string ToString()
    {
        // Shifts the id so that int.MinValue prints as 0; for example, int.MinValue + 5 prints as
        // 5.
        return StringDecoder.GetString(994995315) + (sequenceId - int.MinValue).ToString() + StringDecoder.GetString(994836406);
    }

    [OnSerializing]
    private void OnSerializing(StreamingContext streamingContext)
    {
        hadWeakReferences = weakReferences != null;
        if (dependents != null && dependents.Count() > 0)
        {
            // Copies the set's counts as (node, count) pairs; an empty set is stored as null.
            serializedDependents = dependents.counts.Select(pair => (pair.Key, pair.Value)).ToArray();
            return;
        }
        serializedDependents = null;
    }

    [OnDeserialized]
    private void OnDeserialized(StreamingContext streamingContext)
    {
        dependents = new CountedSet<DependencyNode>(context);
        if (serializedDependents != null)
            dependents.AddRange(serializedDependents);
        if (hadWeakReferences)
            weakReferences = new Dictionary<object, WeakReference>();
    }

    [OnSerialized]
    private void OnSerialized(StreamingContext streamingContext)
    {
    }

    [OnDeserializing]
    private void OnDeserializing(StreamingContext streamingContext)
    {
        // A deserialized node gets a fresh sequence id, so its hash code differs from the one it
        // had before serializing.
        sequenceId = VerificationContext.NextSequence();
    }

    void INodeVisitor.Visit(BuildOptions options)
    {
        Visit(options);
    }
    internal virtual void Visit(BuildOptions options)
    {
    }

    void INodeVisitor.Leave(BuildOptions options)
    {
        Leave(options);
    }
    internal virtual void Leave(BuildOptions options)
    {
    }

    internal bool IsVerified()
    {
        return Verified;
    }

    internal bool IsExempt()
    {
        return exempt;
    }

    internal void SetExempt(bool a)
    {
        exempt = a;
    }

    internal DependencyNode GetParent()
    {
        return Parent;
    }

    /// <summary>
    /// Raises onChangeThis only for this node; the parent and dependents get the NotifyDependents
    /// path instead.
    /// </summary>
    internal void MarkChanged()
    {
        if (onChangeThis != null) onChangeThis(this, EventArgs.Empty);
        if (Parent != null) Parent.NotifyDependents();
        foreach (DependencyNode s in dependents)
            s.NotifyDependents();
    }
    internal void NotifyDependents()
    {
        // A node already in the context's set is skipped, so cycles through parents or dependents
        // terminate.
        if (context.NotifiedNodes.Contains(this)) return; // avoid infinite recursion
        context.NotifiedNodes.Add(this);
        if (onChangeSubsOrUseds != null) onChangeSubsOrUseds(this, EventArgs.Empty);
        if (Parent != null) Parent.NotifyDependents();
        foreach (DependencyNode s in dependents)
            s.NotifyDependents();
    }

    internal virtual void PropagateChange()
    {
        foreach (DependencyNode s in GetSubscribers())
            s.PropagateChange();
    }

    /// <summary>
    /// Reports inconsistencies as messages and sets the error flag instead of throwing. A verified
    /// node is flagged, and so is a node with a parent when checkParent is true.
    /// </summary>
    protected void Describe(BuildOptions options, bool checkParent)
    {
        if (IsVerified())
        {
            options.GetMessages().Add(StringDecoder.GetString(994995200));
            options.SetHasErrors(true);
        }
        if (GetParent() != null)
        {
            if (checkParent)
            {
                options.GetMessages().Add(StringDecoder.GetString(994995257));
                options.SetHasErrors(true);
            }
        }
        DescribeSubscribers(options, checkParent);
        DescribeDependencies(options, checkParent);
    }

    protected void DescribeSubscribers(BuildOptions options, bool checkParent)
    {
        foreach (DependencyNode subscriber in GetSubscribers())
        {
            if ((object)subscriber.GetParent() != (object)this)
            {
                options.GetMessages().Add(StringDecoder.GetString(994995418));
                options.SetHasErrors(true);
            }
            // Subscribers are described with checkParent false, because their parent is expected
            // to be this node.
            subscriber.Describe(options, false);
        }
    }

    protected void DescribeDependencies(BuildOptions options, bool checkParent)
    {
        foreach (DependencyNode dependency in GetDependencies())
        {
            // Checks both directions: each dependency must list this node among its dependents,
            // and each dependent must list this node among its dependencies.
            if (!dependency.dependents.Contains(this))
            {
                options.GetMessages().Add(StringDecoder.GetString(994995450));
                options.SetHasErrors(true);
            }
        }
        foreach (DependencyNode dependent in dependents)
        {
            if (!dependent.GetDependencies().Contains(this))
            {
                options.GetMessages().Add(StringDecoder.GetString(994995350));
                options.SetHasErrors(true);
            }
        }
    }

    internal bool CanBeVerified()
    {
        if (Verified) return true;
        if (Parent == null)
            return false;
        return Parent.CanVerifyFrom(this);
    }

    internal VerificationContext GetContext()
    {
        return context;
    }

    internal bool IsActive()
    {
        if (Checking || Verified) return true;
        return Parent != null && Parent.HasSubscriber(this);
    }

    internal bool TryVerify()
    {
        // A node already being checked counts as success, so subscriber cycles return true instead
        // of recursing forever.
        if (Checking || Verified) return true;
        Checking = true;
        // Saves the context position so that any failure below can discard the guard step and
        // anything appended after it.
        int eShareDepth = context.GetCurrentIndex();
        context.AppendStep(new ComputationGuard(this));
        try
        {
            // Removes this node from each dependency's dependents before the checks run.
            foreach (var z in GetDependencies()) z.RemoveSubscriber(this);
            foreach (DependencyNode s in GetSubscribers()) if (!s.TryVerify()) { Checking = false; context.TruncateAndMoveTo(eShareDepth); return false; }
            // Iterates over a copy. Every dependent other than the parent must still list this
            // node as a subscriber.
            foreach (DependencyNode mBF in dependents.ToArray())
                if (!mBF.Equals(Parent) && !mBF.HasSubscriber(this)) { Checking = false; context.TruncateAndMoveTo(eShareDepth); return false; }
            if (!ValidateSelf()) { Checking = false; context.TruncateAndMoveTo(eShareDepth); return false; }
        }
        catch
        {
            // Any exception is treated as a failed verification, with the same rollback.
            Checking = false; context.TruncateAndMoveTo(eShareDepth); return false;
        }
        Checking = false;
        Verified = true;
        return true;
    }

    internal virtual bool ValidateSelf()
    {
        // By default, an exempt node fails its own check.
        return !IsExempt();
    }

    internal void AddDependency(DependencyNode b)
    { dependents.Add(b, true); }
    internal void RemoveDependency(DependencyNode b)
    { dependents.Remove(b); }
    internal void RemoveSubscriber(DependencyNode b)
    { dependents.RemoveAll(b); }

    /// <summary>
    /// Hash and equality follow sequenceId. base.Equals is object's reference comparison, so only
    /// the same instance is ever equal.
    /// </summary>
    public override int GetHashCode()
    {
        return sequenceId;
    }
    public override bool Equals(object obj)
    {
        DependencyNode o = obj as DependencyNode;
        return o != null && sequenceId == o.sequenceId && base.Equals(obj);
    }

    private sealed class ComputationGuard : ChangeRecord2
    {
        private DependencyNode node;
        internal ComputationGuard(DependencyNode constraint) : base(new DependencyNode[0], null, null) { this.node = constraint; }

        /// <summary>
        /// Enter sets the Verified flag while the guard step is active, and Exit clears it.
        /// </summary>
        internal override void Enter()
        {
            node.Verified = true;
        }
        internal override void Exit()
        {
            node.Verified = false;
        }
    }
}
