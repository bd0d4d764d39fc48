namespace DaDB.UI.PropertyItemValue
{
    /// <summary>
    /// A number row shown with its unit: the unit's suffix and the value followed by it.
    /// </summary>
    public interface IDoubleForUI
    {
        string Suffix { get; }

        string ValueWithSuffix { get; set; }
    }
}
