using System;

/// <summary>
/// A settings slot the reader declares beside its page, shell, reinforcement, beam and column
/// settings (ArgumentPairReader's fields); nothing reads or fills it, so it carries no members.
/// </summary>
[Serializable]
internal sealed class SlotTypeThree
{
}
