using System;

/// <summary>
/// A mat foundation of a storey (BuildingElement.BuildFoundMat makes one from its outline): when a
/// mat is split or merged, the new mats take over the old one's properties and the old one is
/// removed.
/// </summary>
[Serializable]
internal abstract class FoundMat : SceneObject
{
    internal FoundMat(CalcerNode owner, BuildingElement element, CalcerContext history) : base(owner, false, element, history)
    {
    }

    /// <summary>Gives the other mat this mat's values (section, thickness, subgrade modulus ...).</summary>
    internal void CopyPropertiesTo(FoundMat other)
    {
        if (other == null)
        {
            return;
        }
        foreach (CalcerKey key in GetKeys())
        {
            if (key != ItemCountKey && TryFindOwn(key, out Dialogs.IValueSource value))
            {
                other.SetSource(key, true, value);
            }
        }
    }

    /// <summary>Removes the mat from its storey.</summary>
    internal void Delete()
    {
        (GetOwnerNode() as ItemCollection<SceneObject>)?.RemoveValue(this);
    }
}
