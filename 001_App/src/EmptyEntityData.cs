using System;

/// <summary>
/// The EntityData a drawing view puts on an entity it takes over from the drawing (App/Views/DrawingView), so
/// that the block manager can strip those entities again.
/// </summary>
[Serializable]
internal sealed class EmptyEntityData
{
}
