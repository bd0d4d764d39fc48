/*
 * Keeps a counted multiset of DependencyLink dependents for a tracked node and lets subclasses ask
 * every dependent whether it still matches this source. The live multiset is not serialized.
 * Before serialization its counts are copied into an array of link–count pairs. After
 * deserialization a new multiset bound to GetContext() is rebuilt from that array. Adding a
 * dependent is refused while the node is Checking or Verified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Dialogs;

#nullable disable
[Serializable]
internal abstract class DependencySource : TrackedNode
{
  private ValueTuple<DependencyLink, int>[] serializedDependents;
  [NonSerialized]
  private UndoableMultiset<DependencyLink> dependents;

  internal DependencySource(
    TrackedNode owner,
    UndoHistory history)
    : base(owner, history)
  {
  }

  [OnSerializing]
  private void CaptureDependents(StreamingContext context)
  {
    // An absent or empty multiset is stored as null, so after deserialization dependents stays
    // null instead of becoming an empty multiset.
    if (this.dependents == null || this.dependents.Count<DependencyLink>() <= 0)
    {
      this.serializedDependents = (ValueTuple<DependencyLink, int>[]) null;
    }
    else
    {
      this.serializedDependents = ((IEnumerable<KeyValuePair<DependencyLink, int>>) this.dependents.counts).Select<KeyValuePair<DependencyLink, int>, ValueTuple<DependencyLink, int>>((Func<KeyValuePair<DependencyLink, int>, ValueTuple<DependencyLink, int>>) (x => new ValueTuple<DependencyLink, int>(x.Key, x.Value))).ToArray<ValueTuple<DependencyLink, int>>();
    }
  }

  [OnDeserialized]
  private void RestoreDependents(StreamingContext context)
  {
    if (this.serializedDependents == null)
      return;
    this.dependents = new UndoableMultiset<DependencyLink>(this.GetContext());
    this.dependents.AddRange(this.serializedDependents);
  }

  /// <summary>
  /// Returns true when there are no dependents and false while Checking or Verified. Otherwise it
  /// returns true only if each dependent's Matches accepts this source, and any exception counts as
  /// a refusal. Iterating a snapshot array keeps the loop valid if the multiset changes during the
  /// Matches callbacks.
  /// </summary>
  protected bool TryNotifyDependents()
  {
    if (this.dependents == null)
      return true;
    if (this.Checking || this.Verified)
      return false;
    try
    {
      foreach (DependencyLink dependent in this.dependents.ToArray<DependencyLink>())
      {
        if (!dependent.Matches(this))
          return false;
      }
    }
    catch
    {
      return false;
    }
    return true;
  }

  internal bool AddDependent(DependencyLink dependent)
  {
    if (this.Checking || this.Verified)
      return false;
    if (dependent == null)
      return true;
    if (this.dependents == null)
      this.dependents = new UndoableMultiset<DependencyLink>(this.GetContext());
    this.dependents.Add(dependent, true);
    return true;
  }

  internal bool RemoveDependent(DependencyLink dependent)
  {
    if (dependent == null)
      return true;
    if (this.dependents == null)
      this.dependents = new UndoableMultiset<DependencyLink>(this.GetContext());
    this.dependents.Remove(dependent);
    return true;
  }
}
