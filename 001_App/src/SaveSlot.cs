using System;

/// <summary>
/// The save slot the model keeps (AnnotationToolCommand.saveSlot, handed out by GetIndexMap()):
/// no file reads anything of it yet.
/// </summary>
[Serializable]
internal sealed class SaveSlot
{
}
