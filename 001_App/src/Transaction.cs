/// <summary>
/// The user action running on the active model: an edit made of several writes is named and then
/// committed as one undo step. While the history is replaying (undo, redo) it is busy, and writes
/// made by the views in answer to the replay are not new actions.
/// </summary>
internal static class Transaction
{
    private static CalcerContext Current => PrilaFens.WinMain.Building?.GetHistory();

    internal static bool IsBusy() => Current != null && Current.IsJumping();

    internal static void SetDescription(string text) => Current?.SetBatchName(text);

    internal static void SetLabel(string text) => SetDescription(text);

    internal static void Commit() => Current?.Commit();
}
