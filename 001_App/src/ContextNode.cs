/*
 * Defines a sealed node that keeps its NodeContext and hands owner and kind to NodeBase.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

[global::System.Serializable]
internal sealed partial class ContextNode : NodeBase
{
    /// <summary>
    /// Assigned only in the constructor and readonly, so it stays fixed for the node's lifetime.
    /// </summary>
    protected readonly NodeContext Context;

    internal ContextNode(
        NodeOwner owner,
        NodeKind kind,
        NodeContext context
    ) : base(owner, kind, false, StringDecoder.GetString(994725065))
    {
        Context = context;
    }
}
