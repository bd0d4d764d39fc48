using System;

/// <summary>
/// The EntityData the building view puts on an entity it hides (BuildingViewControl), after keeping the
/// entity's own data in savedEntityData.
/// </summary>
[Serializable]
internal sealed class HiddenEntityData
{
}
