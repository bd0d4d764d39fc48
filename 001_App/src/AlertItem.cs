using System;

/// <summary>
/// An alert of an argument set (ArgumentInfo.Alerts), kept beside its rows and tags; nothing fills or reads such a list, so it carries no members.
/// </summary>
[Serializable]
internal sealed class AlertItem
{
}
