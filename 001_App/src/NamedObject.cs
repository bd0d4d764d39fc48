/// <summary>
/// Abstract base whose subclasses supply a display name through GetDisplayName.
/// </summary>
abstract class NamedObject
{
    protected NamedObject() { }
    #region Functions Ovverriden
    internal abstract string GetDisplayName();
    #endregion
}
