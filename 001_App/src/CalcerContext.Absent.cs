using System;

internal partial class CalcerContext
{
    /// <summary>
    /// Removes a parameter of the model (a FilterContext) from the container it was made in, as one
    /// step of the history; false when the container refuses (the parameter is still needed).
    /// </summary>
    internal bool RemoveFilter(CalcerNode filter)
    {
        return filter != null && filter.Delete();
    }

    // The names CalculationItemView gives the history operations that the scenario window's
    // RunWithPausedProject calls GetAppliedStepCount, TakeSnapshot, RestoreSnapshot, Collapse and Commit: the same steps around an edit.
    internal int GetHistoryCount() => GetAppliedStepCount();
    internal Snapshot SavePosition() => TakeSnapshot();
    internal void RestorePosition(Snapshot snapshot) => RestoreSnapshot(snapshot);
    internal void TrimHistory(int start) => Collapse(start);
    internal void Recalculate(int start) => Commit(start);
    internal void Recalculate() => Commit();
    /// <summary>
    /// Names the stop point at the current position (a new one when the position has none), as
    /// AddStopPoint does; notify false leaves the listeners untold (the window is about to load
    /// another model).
    /// </summary>
    internal void ReplaceCommand(string name, bool notify)
    {
        if (stopPoints.Count > 0 && stopPoints[stopPoints.Count - 1].Id == index)
        {
            stopPoints[stopPoints.Count - 1] = new LabeledValue(index, name);
        }
        else
        {
            stopPoints.Add(new LabeledValue(index, name));
        }
        batchName = null;
        if (notify)
        {
            NotifyChanged();
        }
    }
}
