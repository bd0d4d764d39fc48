using System;

/// <summary>
/// The kind of a bound child's value (BoundChildNode.CodeKey): Primary children name a pipe shape,
/// Secondary children an element rule (story).
/// </summary>
[Serializable]
internal sealed class Code
{
    internal Code(ResultKind kind)
    {
        Kind = kind;
    }

    internal ResultKind Kind { get; }
}
