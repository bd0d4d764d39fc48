/*
 * Keeps a hash set whose additions and removals are logged as change records in an undo history
 * under one owner, so each change can later be reapplied or reverted. Every change is recorded
 * before the set is touched, and the history is rolled back to a checkpoint when the set turns out
 * unchanged. SerializedArguments separately carries a sequence of argument values alongside a
 * calculator key.
 */
using System;
using System.Linq;
using CSiAPIv1;
using System.Windows;
using Aspose.Cells;
using System.Collections;
using System.Collections.Generic;

[Serializable]
sealed class SerializedArguments : CalcerKey
{
    private IEnumerable<object> values;
    internal SerializedArguments(ResourceKey key, Type type, CalcerDescriptor descriptor,
        Type resultType, IEnumerable<object> argumentValues) : base(type, descriptor, resultType, null, false, false) {
        values = argumentValues;
    }
    internal IEnumerable<object> GetValues() { return values; }
}

[Serializable]
sealed class UndoableSet<T> : IEnumerable<T>
{
    private HashSet<T> items;
    private UndoHistory history;
    private UndoOwner owner;
    internal UndoableSet(UndoHistory undoHistory, UndoOwner undoOwner) {
        history = undoHistory; owner = undoOwner; items = new HashSet<T>();
    }
    #region AFVMDNV
    private sealed class RemoveOperation : ChangeRecord2
    {
        private T item;
        private HashSet<T> set;
        /// <summary>
        /// The item goes in the base constructor's third argument here, while AddOperation passes
        /// it in the second.
        /// </summary>
        internal RemoveOperation(T value, HashSet<T> target, UndoOwner undoOwner) : base(new UndoOwner[] { undoOwner }, null, value)
        { item = value; set = target; }
        internal override void ApplyState() { set.Remove(item); }
        internal override void RevertState() { set.Add(item); }
    }
    #endregion AFVMDNV
    internal bool TryAdd(T value, bool record)
    {
        // The checkpoint is taken before recording so that a rejected add can drop exactly the
        // operation recorded after it.
        var checkpoint = history.GetCheckpoint();
        if (record) { var operation = new AddOperation(value, items, owner); history.Record(operation); }
        // HashSet.Add returns false for a duplicate, e.g. adding 5 to {5}; discarding then leaves
        // no no-op entry in the history.
        try { if (!items.Add(value)) { history.DiscardTo(checkpoint); return false; } }
        catch (Exception) { }
        return true;
    }
    #region AFVMDNV
    private sealed class AddOperation : ChangeRecord2
    {
        private T item;
        private HashSet<T> set;
        internal AddOperation(T value, HashSet<T> target, UndoOwner undoOwner) : base(new UndoOwner[] { undoOwner }, value, null)
        { item = value; set = target; }
        internal override void ApplyState() { set.Add(item); }
        internal override void RevertState() { set.Remove(item); }
    }
    #endregion AFVMDNV
    internal bool TryRemove(T value)
    {
        var checkpoint = history.GetCheckpoint();
        // Removals are always recorded; unlike TryAdd there is no flag to skip recording.
        var operation = new RemoveOperation(value, items, owner); history.Record(operation);
        // Removing an absent item leaves the set as it was, so its record is discarded and false
        // is returned.
        if (!items.Remove(value)) { history.DiscardTo(checkpoint); return false; }
        return true;
    }
    /// <summary>
    /// Enumerates the inner HashSet directly, so order is unspecified and changing the set mid-loop
    /// makes the enumerator throw.
    /// </summary>
    public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    internal int GetCount() { return items.Count; }
    internal bool Contains(T value) { return items.Contains(value); }
}
