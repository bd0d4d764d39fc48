using System;

/// <summary>
/// An alert of an argument set (ArgumentInfo.Alerts), kept beside its rows and tags; the first commit fills and reads no such list, so it carries no members.
/// </summary>
[Serializable]
internal sealed class AlertItem
{
}
