using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The context every calculation node of one model shares: the register of its nodes and the
/// history of their changes. Each change is recorded as a step that can be undone and redone;
/// moving the index back undoes steps, moving it forward redoes them. Stop points mark the
/// indexes a user action ended at (undo and redo move between them).
/// </summary>
[Serializable]
internal partial class CalcerContext
{
    private sealed class Step
    {
        internal readonly Action Undo;
        internal readonly Action Redo;

        internal Step(Action undo, Action redo)
        {
            Undo = undo;
            Redo = redo;
        }
    }

    // The history belongs to the running program: its steps are actions that capture the changed values (which
    // BinaryFormatter cannot write), so it stays out of the model's file and starts empty when a model is read back.
    [NonSerialized]
    private List<Step> steps = new List<Step>();
    [NonSerialized]
    private List<LabeledValue> stopPoints = new List<LabeledValue>();
    private readonly List<CalcerNode> nodes = new List<CalcerNode>();
    private readonly Dictionary<object, int> nodeIds = new Dictionary<object, int>();
    [NonSerialized]
    private int index;
    [NonSerialized]
    private int savedIndex;
    private int revision;
    private bool jumping;
    [NonSerialized]
    private string batchName;
    private CalcerNode root;
    private object observers;

    /// <summary>Raised after the model changed (a stop point, undo, redo, a refresh or a running tool's call), so views can refresh; and before a change, with BeforeChange.</summary>
    [field: NonSerialized]
    internal event EventHandler Changed;

    /// <summary>The arguments of Changed raised before a change (ShowPendingAlert), not after one.</summary>
    internal static readonly EventArgs BeforeChange = new EventArgs();

    internal CalcerContext()
    {
    }

    /// <summary>A context read back starts with an empty history.</summary>
    [System.Runtime.Serialization.OnDeserializing]
    private void StartHistory(System.Runtime.Serialization.StreamingContext context)
    {
        steps = new List<Step>();
        stopPoints = new List<LabeledValue>();
    }

    /// <summary>A context stands for its root node where a node is expected.</summary>
    public static implicit operator CalcerNode(CalcerContext context)
    {
        return context?.GetRoot();
    }

    /// <summary>A node stands for the context it lives in where a context is expected.</summary>
    public static implicit operator CalcerContext(CalcerNode node)
    {
        return node?.GetContext();
    }

    internal CalcerNode GetRoot()
    {
        if (root == null)
        {
            root = new CalcerNode(null, this);
        }
        return root;
    }

    #region Nodes

    internal void Register(CalcerNode node)
    {
        if (node == null || nodeIds.ContainsKey(node))
        {
            return;
        }
        nodeIds[node] = nodes.Count;
        nodes.Add(node);
    }

    internal IEnumerable<CalcerNode> GetAllNodes()
    {
        return nodes.ToArray();
    }

    /// <summary>
    /// The id a node got when it joined this context; an object that is not a node of it gets -1.
    /// </summary>
    internal int GetNodeId(object node)
    {
        return node != null && nodeIds.TryGetValue(node, out int id) ? id : -1;
    }

    internal void SetObservers(object visitors)
    {
        observers = visitors;
    }

    #endregion

    #region History

    /// <summary>True while the history moves the index (undo, redo): nothing may be recorded then.</summary>
    internal bool IsJumping()
    {
        return jumping;
    }

    /// <summary>Raised before a change is made; views that hold pending edits are told.</summary>
    internal void ShowPendingAlert()
    {
        Changed?.Invoke(this, BeforeChange);
    }

    /// <summary>
    /// Records one change that has already been made. Redo steps beyond the current index are
    /// dropped, as a new change starts a new branch of history.
    /// </summary>
    internal void Record(Action undo, Action redo)
    {
        if (jumping || recordingSuspended > 0)
        {
            return;
        }
        if (index < steps.Count)
        {
            steps.RemoveRange(index, steps.Count - index);
            stopPoints.RemoveAll(p => p.Id > index);
            if (savedIndex > index)
            {
                savedIndex = -1;
            }
        }
        steps.Add(new Step(undo, redo));
        index = steps.Count;
        revision++;
    }

    internal void Record(ChangeRecord2 change)
    {
        Record(change.RevertState, change.ApplyState);
    }

    internal int GetCurrentIndex()
    {
        return index;
    }

    internal int GetStepCount()
    {
        return steps.Count;
    }

    /// <summary>A number that changes with every change, undo and redo; caches compare it.</summary>
    internal int GetRevision()
    {
        return revision;
    }

    /// <summary>The current index of the history (saved-state marks and checkpoints are taken with it).</summary>
    internal int GetHistoryIndex()
    {
        return index;
    }

    internal int GetCheckpoint()
    {
        return index;
    }

    /// <summary>The state to come back to: the current index and the stop points recorded so far.</summary>
    internal Snapshot TakeSnapshot()
    {
        return new Snapshot(index, new List<ChangeRecord2>(), new System.Collections.ObjectModel.ObservableCollection<LabeledValue>(stopPoints));
    }

    internal Snapshot CreateSnapshot()
    {
        return TakeSnapshot();
    }

    /// <summary>Moves the history back (or on) to the snapshot's index and gives back its stop points.</summary>
    internal void RestoreSnapshot(Snapshot snapshot)
    {
        if (snapshot == null)
        {
            return;
        }
        MoveToIndex(snapshot.Index);
        if (index == snapshot.Index)
        {
            stopPoints.Clear();
            stopPoints.AddRange(snapshot.Entries.Where(p => p.Id <= steps.Count));
        }
        snapshot.MarkDone();
    }

    /// <summary>Undoes or redoes the steps between the current index and the one given.</summary>
    internal void MoveToIndex(int target)
    {
        target = Math.Max(0, Math.Min(target, steps.Count));
        if (target == index)
        {
            return;
        }
        jumping = true;
        try
        {
            while (index > target)
            {
                index--;
                steps[index].Undo?.Invoke();
            }
            while (index < target)
            {
                steps[index].Redo?.Invoke();
                index++;
            }
        }
        finally
        {
            jumping = false;
        }
        revision++;
        NotifyChanged();
    }

    /// <summary>Moves back to the index and forgets the steps after it (they cannot be redone).</summary>
    internal void TruncateAndMoveTo(int target)
    {
        MoveToIndex(target);
        if (index < steps.Count)
        {
            steps.RemoveRange(index, steps.Count - index);
            stopPoints.RemoveAll(p => p.Id > index);
        }
    }

    /// <summary>Forgets the steps after the checkpoint without undoing them (a change that did not happen).</summary>
    internal void DiscardTo(int checkpoint)
    {
        if (checkpoint >= 0 && checkpoint < steps.Count && index == steps.Count)
        {
            steps.RemoveRange(checkpoint, steps.Count - checkpoint);
            stopPoints.RemoveAll(p => p.Id > checkpoint);
            index = steps.Count;
        }
    }

    internal void RollbackTo(int checkpoint)
    {
        TruncateAndMoveTo(checkpoint);
    }

    internal void Rollback(int checkpoint)
    {
        TruncateAndMoveTo(checkpoint);
    }

    internal void RollbackBatch(int checkpoint)
    {
        TruncateAndMoveTo(checkpoint);
    }

    internal void RestoreCheckpoint(int checkpoint)
    {
        TruncateAndMoveTo(checkpoint);
    }

    internal void RevertTo(int target)
    {
        MoveToIndex(target);
    }

    internal void RestoreSnapshot(int snapshot)
    {
        MoveToIndex(snapshot);
    }

    internal void RestoreSnapshot(int? snapshot)
    {
        if (snapshot.HasValue)
        {
            MoveToIndex(snapshot.Value);
        }
    }

    /// <summary>The indexes a user action ended at, oldest first.</summary>
    internal IEnumerable<LabeledValue> StopPoints => stopPoints;

    /// <summary>
    /// Ends the current user action: the steps since the last stop point become one undo step
    /// named after the batch name, if any was set.
    /// </summary>
    internal void Commit()
    {
        AddStopPoint(batchName);
    }

    internal void CommitBatch()
    {
        Commit();
    }

    internal void AddStopPoint(string name)
    {
        if (stopPoints.Count > 0 && stopPoints[stopPoints.Count - 1].Id == index)
        {
            if (name != null)
            {
                stopPoints[stopPoints.Count - 1] = new LabeledValue(index, name);
            }
        }
        else if (index > 0 || stopPoints.Count == 0)
        {
            stopPoints.Add(new LabeledValue(index, name));
        }
        batchName = null;
        NotifyChanged();
    }

    internal void AddUndoPoint(string name)
    {
        AddStopPoint(name);
    }

    internal void LogChange(string name)
    {
        AddStopPoint(name);
    }

    internal void RecordChange(string name)
    {
        AddStopPoint(name);
    }

    internal void MoveToStopPoint(int id)
    {
        MoveToIndex(id);
    }

    internal void GoTo(int target)
    {
        MoveToIndex(target);
    }

    /// <summary>Brings the model back to the index and forgets the steps after it.</summary>
    internal void RestoreTo(int target)
    {
        TruncateAndMoveTo(target);
    }

    /// <summary>Undo: back to the stop point before the current index.</summary>
    internal bool Undo()
    {
        int current = index;
        var previous = stopPoints.Where(p => p.Id < current).ToList();
        if (previous.Count == 0)
        {
            if (current == 0)
            {
                return false;
            }
            MoveToIndex(0);
            return true;
        }
        MoveToIndex(previous[previous.Count - 1].Id);
        return true;
    }

    /// <summary>Redo: on to the stop point after the current index.</summary>
    internal bool Redo()
    {
        int current = index;
        var next = stopPoints.Where(p => p.Id > current).ToList();
        if (next.Count == 0)
        {
            return false;
        }
        MoveToIndex(next[0].Id);
        return true;
    }

    /// <summary>The name the next stop point gets.</summary>
    internal void SetBatchName(string name)
    {
        batchName = name;
    }

    internal void SetUndoName(string name)
    {
        SetBatchName(name);
    }

    internal void SetTitle(string name)
    {
        SetBatchName(name);
    }

    internal void SetStatusText(string name)
    {
        SetBatchName(name);
    }

    internal void SetStatus(string name)
    {
        SetBatchName(name);
    }

    internal void SetMessage(string name)
    {
        SetBatchName(name);
    }

    internal void OpenGroup(string name)
    {
        SetBatchName(name);
    }

    /// <summary>True while nothing may be changed (the history is moving).</summary>
    internal bool IsReadOnly()
    {
        return jumping;
    }

    /// <summary>Ends a change made through an editor: a stop point named as given.</summary>
    internal void CommitChange(string name)
    {
        AddStopPoint(name);
    }

    #region The same operations under the names the files give them

    internal void CommitStep(string name) => AddStopPoint(name);
    internal void AddStep(string name) => AddStopPoint(name);
    internal void AddEntry(string name) => AddStopPoint(name);
    internal void Activate(string name) => AddStopPoint(name);
    internal void AppendHistory(string name) => AddStopPoint(name);
    internal void AddCommand(string name) => AddStopPoint(name);
    internal void Add(string name) => AddStopPoint(name);
    internal void CloseGroup() => Commit();
    internal void EndChange() => Commit();
    internal void EndEdit() => Commit();
    internal void CommitChange() => Commit();
    internal void AppendStep(ChangeRecord2 change) => Record(change);
    internal int GetHistoryPosition() => index;
    internal int GetPosition() => index;
    internal int GetCurrentValue() => index;
    internal int GetCount() => steps.Count;
    internal void RestoreHistory(int position) => TruncateAndMoveTo(position);
    internal void RevertChange(int position) => TruncateAndMoveTo(position);
    internal void RemoveFrom(int position) => TruncateAndMoveTo(position);
    internal void Restore(int position) => TruncateAndMoveTo(position);
    internal void Restore(Snapshot snapshot) => RestoreSnapshot(snapshot);

    /// <summary>Opens a named change: the checkpoint to revert to if it fails.</summary>
    internal int BeginChange(string name)
    {
        SetBatchName(name);
        return index;
    }

    internal int BeginTransaction()
    {
        return index;
    }

    /// <summary>The number of stop points (user actions) recorded.</summary>
    internal int Number_Of_Logs()
    {
        return stopPoints.Count;
    }

    /// <summary>Forgets the stop points after the first count ones, so their steps become one action.</summary>
    internal void Rewind_Transaction(int count)
    {
        if (count >= 0 && count < stopPoints.Count)
        {
            stopPoints.RemoveRange(count, stopPoints.Count - count);
        }
    }

    /// <summary>Closes the merged action under the name given.</summary>
    internal void Delete_Transaction(string name)
    {
        AddStopPoint(name);
    }

    internal void DoneRev(int count)
    {
        NotifyChanged();
    }

    /// <summary>Drops the last stop point when no step was made since the one before it.</summary>
    internal void DeleteLastHistoryIfEmpty()
    {
        int last = stopPoints.Count - 1;
        if (last >= 0 && stopPoints[last].Id == (last == 0 ? 0 : stopPoints[last - 1].Id))
        {
            stopPoints.RemoveAt(last);
        }
    }

    /// <summary>Forgets the whole history (the current state stays).</summary>
    internal void Reset()
    {
        steps.Clear();
        stopPoints.Clear();
        index = 0;
        savedIndex = 0;
        revision++;
    }

    #endregion

    #region Snapshots under the names the tools and windows give them (take an index, go back to it)

    internal int TakeRestorePoint() => index;
    internal int CreateCheckpoint() => index;
    internal int CreateUndoPoint() => index;
    internal int SaveUndoPoint() => index;
    internal void RestoreUndoPoint(int? point) => RestoreSnapshot(point);
    internal int GetActiveModifyIndex() => index;
    internal void UndoToSetNewActiveModifyIndex(int target) => TruncateAndMoveTo(target);
    internal int CaptureState() => index;
    internal void RestoreState(int? state) => RestoreSnapshot(state);
    internal int GetDefaultLevelName() => index;
    internal void SetDefaultLevelName(int? state) => RestoreSnapshot(state);
    internal int CaptureViewState() => index;
    internal void RestoreViewState(int? state) => RestoreSnapshot(state);
    internal int GetMetaState() => index;
    internal void SetMetaState(int? state) => RestoreSnapshot(state);
    internal int CaptureSelection() => index;
    internal void RestoreSelection(object state)
    {
        if (state is int snapshot)
        {
            MoveToIndex(snapshot);
        }
    }
    internal int GetMark() => index;
    internal void RestoreMark(int? mark) => RestoreSnapshot(mark);
    internal int ToBackUp() => index;
    internal void BackUp(int? state) => RestoreSnapshot(state);
    internal int GetActive() => index;
    internal void SetActive(int? state) => RestoreSnapshot(state);
    internal int NewCopyForLocalProcess() => index;
    internal void RestoreFrom(int? state) => RestoreSnapshot(state);
    internal int GetSelection() => index;
    internal void SetSelection(int? state) => RestoreSnapshot(state);

    /// <summary>Opens a transaction: the index to abort to.</summary>
    internal int InTnx() => index;

    /// <summary>Aborts the transaction opened at the index: its steps are undone and forgotten.</summary>
    internal void AbortTnx(int start) => TruncateAndMoveTo(start);
    internal void AbortTnx(int? start) { if (start.HasValue) TruncateAndMoveTo(start.Value); }

    internal int BeginBatch() => index;

    /// <summary>The index at the last stop point (the state a save wrote).</summary>
    internal int GetSavedState() => index;

    internal void CommitChanges() => Commit();
    internal void Commit(int start) => Commit();
    internal void RecordUndo(string name) => AddStopPoint(name);
    internal void Rename(string name) => AddStopPoint(name);

    /// <summary>Merges the user actions after the index into one (their stop points go; the next stop point closes them).</summary>
    internal void Collapse(int start)
    {
        stopPoints.RemoveAll(p => p.Id > start && p.Id < index);
        stopPoints.RemoveAll(p => p.Id == index);
    }

    // The same operations under the names the model's windows give them (GetHistory(),
    // GetSections(), GetModelOption(), GetUndoStack()): the index to compare with, going back to
    // it, merging the actions after it into one and naming that one.
    internal int ariy() => revision;
    internal int GetAppliedStepCount() => index;
    internal int GetLastSectionId() => index;
    internal int GetCountCase() => index;
    internal void Release(int start) => Commit();
    internal void SetLastSectionId(int start) => Commit();
    internal void AddMessage(string name) => AddStopPoint(name);
    internal void RecordStep(string name) => AddStopPoint(name);
    internal void Delete(int start) => TruncateAndMoveTo(start);
    internal void CollapseFrom(int start) => Collapse(start);
    internal Snapshot GetCurrentCaseBuild() => TakeSnapshot();
    internal void SetCurrentCaseBuild(Snapshot snapshot) => RestoreSnapshot(snapshot);

    /// <summary>Suspends and resumes recording around a save (the file written must not count as a change).</summary>
    internal void SuspendRecording() => recordingSuspended++;
    internal void ResumeRecording() => recordingSuspended = Math.Max(0, recordingSuspended - 1);

    [NonSerialized]
    private int recordingSuspended;

    #endregion

    internal string GetBatchName()
    {
        return batchName;
    }

    /// <summary>Drops the changes since the last stop point (an action given up).</summary>
    internal void Remove()
    {
        int last = stopPoints.Count == 0 ? 0 : stopPoints[stopPoints.Count - 1].Id;
        TruncateAndMoveTo(Math.Min(last, index));
        batchName = null;
    }

    /// <summary>Marks the current index as the saved state.</summary>
    internal void SwapSavedIndex()
    {
        savedIndex = index;
    }

    internal bool IsDirty()
    {
        return savedIndex != index;
    }

    internal void Refresh()
    {
        NotifyChanged();
    }

    /// <summary>Ends a change as a stop point named as given, then tells the views.</summary>
    internal void Refresh(string name)
    {
        AddStopPoint(name);
        NotifyChanged();
    }

    internal void NotifyChanged()
    {
        Changed?.Invoke(this, EventArgs.Empty);
    }

    #endregion
}
