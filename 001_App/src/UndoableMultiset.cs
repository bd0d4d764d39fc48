using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A multiset that allows for fast uniqueness and existence tests, plus
/// change notifications.
/// </summary>
[Serializable]
sealed internal class UndoableMultiset<T> : IEnumerable<T>
{
    /// <summary>
    /// Maps from item -> number of times it appears in the multiset.
    /// </summary>
    internal Dictionary<T, int> counts;
    /// <summary>
    /// Stores the key set of the dictionary; we keep this in sync with 
    /// the actual key set to get fast enumerations.
    /// </summary>
    private IEnumerable<T> keys;

    /// <summary>
    /// Whether the dictionary has not been created yet.
    /// </summary>
    private bool isFresh;


    /// <summary>
    /// The page that owns this collection
    /// </summary>
    private CalcerContext owner;

    /// <summary>
    /// Creates an empty object
    /// </summary>
    /// <param name="b">The owner of this collection</param>
    internal UndoableMultiset(CalcerContext b)
    {
        this.isFresh = true;
        this.owner = b;

        // Before the first add or clear there is no dictionary, so enumeration runs over this
        // empty array. Every member that reads counts checks isFresh first for this reason.
        this.keys = new T[0];
    }

    /// <summary>
    /// Adds a series of items to the multiset.
    /// </summary>
    /// <param name="b">items to add</param>
    internal void AddRange(System.ValueTuple<T, int>[] b)
    {
        if (b == null || b.Length == 0)
        {
            return;
        }

        // Each pair is expanded into Item2 single adds. A count of zero or less adds nothing, and
        // none of these adds is recorded with the owner, so the whole range cannot be undone.
        foreach (var vk in b)
        {
            for (int i = 0; i < vk.Item2; i++)
            {
                this.Add(vk.Item1, false);
            }
        }
    }

    /// <summary>
    /// Adds an item to this multiset.
    /// </summary>
    /// <param name="b">The item to add.</param>
    /// <param name="e">Whether to record the change with the owner</param>
    internal void Add(T b, bool e)
    {
        if (this.isFresh)
        {
            this.counts = new Dictionary<T, int>(0);
            // Keys is a live view of the dictionary, so enumeration follows later adds and removes
            // without rebuilding it. It must be reassigned every time counts is replaced.
            this.keys = this.counts.Keys;
            this.isFresh = false;
        }

        int count;
        if (this.counts.TryGetValue(b, out count))
        {
            // Example: an item seen 2 times becomes 3. The key set does not change, so enumeration
            // still yields it only once.
            this.counts[b] = (count = (count + 1));
        }
        else
        {
            this.counts[b] = 1;
        }

        // One record is made for each single add, so undoing n adds takes n undo steps.
        if (e == true)
        {
            var change = new AddCommand(b, this);
            this.owner.Record(change);
        }
    }

    /// <summary>
    /// Removes an item from this multiset.
    /// </summary>
    /// <param name="b">The item to remove</param>
    internal void Remove(T b)
    {
        if (this.isFresh)
        {
            return;
        }

        int count;
        if (this.counts.TryGetValue(b, out count))
        {
            //
            // The item is present in the multiset. 
            //
            if (count > 1)
            {
                //
                // 2 or more of this item are present, so we decrement
                // (and don't remove).
                //
                this.counts[b] = --count;
            }
            else
            {
                //
                // It was the only reference in the multi-set, so we
                // remove the item.
                //
                this.counts.Remove(b);
            }

            // A record is made only when an item was actually present. Removing an absent item
            // changes nothing and records nothing.
            var change = new RemoveCommand(b, this);
            this.owner.Record(change);
        }
    }

    /// <summary>
    /// Completely removes an item from the multiset, i.e. we remove
    /// all instances of it.
    /// </summary>
    /// <param name="b">The item to remove</param>
    internal void RemoveAll(T b)
    {
        if (this.isFresh)
        {
            return;
        }

        int count;
        if (this.counts.TryGetValue(b, out count))
        {
            // The count is read once before the loop. Each pass removes one instance and records
            // its own change, so removing an item seen 3 times gives 3 records and 3 undo steps.
            for (int i = 0; i < count; i++)
            {
                this.Remove(b);
            }
        }
    }

    /// <summary>
    /// Determines whether at least one instance of an item is present in
    /// the multiset.
    /// </summary>
    /// <param name="b">Item to check existence</param>
    /// <returns>Whether the item exists</returns>
    internal bool Contains(T b)
    {
        if (this.isFresh)
        {
            return false;
        }

        return this.counts.ContainsKey(b);
    }

    /// <summary>
    /// Gets an enumerator that allows for traversal of this multiset.
    /// </summary>
    /// <returns>The requested enumerator</returns>
    public IEnumerator<T> GetEnumerator()
    {
        // Each distinct item is yielded once, whatever its count. Modifying the multiset during
        // enumeration invalidates the dictionary's key enumerator.
        return this.keys.GetEnumerator();
    }

    /// <summary>
    /// Gets an enumerator that allows for traversal of this multiset.
    /// </summary>
    /// <returns>The requested enumerator</returns>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.keys.GetEnumerator();
    }

    /// <summary>
    /// Clears all items from the multiset.
    /// </summary>
    internal void Clear()
    {
        // The command is built before the reset so that it captures the current counts and fresh
        // flag.
        var undo = new ClearCommand(this);

        // After a clear the multiset is empty but not fresh, so later calls use this new
        // dictionary without recreating it.
        this.counts = new Dictionary<T, int>(0);
        this.keys = this.counts.Keys;
        this.isFresh = false;

        this.owner.Record(undo);
    }

    /// <summary>
    /// Undoable change to this collection: Removing a single item.
    /// </summary>
    private sealed class RemoveCommand : ChangeRecord2
    {
        /// <summary>
        /// The item that was removed
        /// </summary>
        private T item;

        /// <summary>
        /// The multi-set from which the item was removed
        /// </summary>
        private UndoableMultiset<T> multiset;

        /// <summary>
        /// Creates the undoable change.
        /// </summary>
        /// <param name="b">The item that was removed</param>
        /// <param name="e">The multiset</param>
        internal RemoveCommand(T b, UndoableMultiset<T> e)
            : base(new CalcerNode[] { }, null, null)
        {
            this.item = b;
            this.multiset = e;
        }


        /// <summary>
        /// Redo the removal
        /// </summary>
        internal override void ApplyState()
        {
            int count;
            // An absent item is skipped here, so redoing a removal never sets a count below zero.
            if (this.multiset.counts.TryGetValue(this.item, out count))
            {
                if (count > 1)
                {
                    this.multiset.counts[this.item] = --count;
                }
                else
                {
                    // Just remove
                    this.multiset.counts.Remove(this.item);
                }
            }
        }

        /// <summary>
        /// Undo the removal
        /// </summary>
        internal override void RevertState()
        {
            int count;
            if (this.multiset.counts.TryGetValue(this.item, out count))
            {
                this.multiset.counts[this.item] = (count = (count + 1));
            }
            else
            {
                //
                // The item wasn't present, so add it in
                //
                this.multiset.counts[this.item] = 1;
            }
        }
    }

    /// <summary>
    /// Undoable change to this collection: Adding a single item.
    /// </summary>
    private sealed class AddCommand : ChangeRecord2
    {
        /// <summary>
        /// The item that was added
        /// </summary>
        private T item;

        /// <summary>
        /// The multi-set to which the item was added
        /// </summary>
        private UndoableMultiset<T> multiset;

        /// <summary>
        /// Creates the undoable change.
        /// </summary>
        /// <param name="b">The item that was added</param>
        /// <param name="e">The multiset</param>
        internal AddCommand(T b, UndoableMultiset<T> e)
            : base(new CalcerNode[] { }, null, null)
        {
            this.item = b;
            this.multiset = e;
        }


        /// <summary>
        /// Redo the adding
        /// </summary>
        internal override void ApplyState()
        {
            int count;
            if (this.multiset.counts.TryGetValue(this.item, out count))
            {
                this.multiset.counts[this.item] = (count = (count + 1));
            }
            else
            {
                //
                // The item wasn't present, so add it in
                //
                this.multiset.counts[this.item] = 1;
            }
        }

        /// <summary>
        /// Undo the adding
        /// </summary>
        internal override void RevertState()
        {
            int count;
            // Undoing an add removes one instance and drops the key when the last instance goes,
            // the same rule that Remove follows.
            if (this.multiset.counts.TryGetValue(this.item, out count))
            {
                if (count > 1)
                {
                    this.multiset.counts[this.item] = --count;
                }
                else
                {
                    // Just remove
                    this.multiset.counts.Remove(this.item);
                }
            }
        }
    }

    /// <summary>
    /// Undoable change to this collection: Clearing all items.
    /// </summary>
    private sealed class ClearCommand : ChangeRecord2
    {
        /// <summary>
        /// The items that were there before
        /// </summary>
        private Dictionary<T, int> savedCounts;

        /// <summary>
        /// The multiset
        /// </summary>
        private UndoableMultiset<T> multiset;

        /// <summary>
        /// Whether the container was newly created
        /// </summary>
        private bool savedIsFresh;

        /// <summary>
        /// Key iterator
        /// </summary>
        private IEnumerable<T> savedKeys;

        /// <summary>
        /// Creates the undoable change.
        /// </summary>
        /// <param name="b">The multiset</param>
        internal ClearCommand(UndoableMultiset<T> b)
            : base(new CalcerNode[] { }, null, null)
        {
            this.savedIsFresh = true;
            // A copy is taken because Clear and the redo swap in a new dictionary, so undo must
            // restore the contents as they stood. When counts is null (never
            // populated), null is saved and undo returns the multiset to its fresh state.
            this.savedCounts = b.counts == null ? null : new Dictionary<T, int>(b.counts);
            // The saved key view is taken from the copy, not the live dictionary, so that after
            // undo, keys and counts refer to the same dictionary again.
            this.savedKeys = this.savedCounts == null ? (IEnumerable<T>)new T[0] : this.savedCounts.Keys;
            this.savedIsFresh = b.isFresh;

            this.multiset = b;
        }


        /// <summary>
        /// Redo the clearing of items
        /// </summary>
        internal override void ApplyState()
        {
            // replace the container with an empty one
            this.multiset.counts = new Dictionary<T, int>(0);
            // This leaves the multiset empty but not fresh, as Clear does, so later adds and
            // their redos use this dictionary.
            this.multiset.keys = this.multiset.counts.Keys;
            this.multiset.isFresh = false;
        }

        /// <summary>
        /// Undo the clearing of items
        /// </summary>
        internal override void RevertState()
        {
            // recreate it
            this.multiset.counts = this.savedCounts;
            // Restoring keys together with counts keeps enumeration tied to the restored
            // dictionary.
            this.multiset.keys = this.savedKeys;
            this.multiset.isFresh = this.savedIsFresh;
        }
    }
}
