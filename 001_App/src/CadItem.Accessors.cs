/*
 * Exposes the item's private fields through get/set pairs and a Name property, and defines
 * equality by id. Several accessor names differ from the fields behind them. GetAll copies the
 * shared Items collection into an array.
 */
using System.Linq;

internal sealed partial class CadItem
{
    public int GetId()
    {
        return id;
    }
    public void SetId(int b)
    {
        id = b;
    }
    public string Name
    {
        get => name;
        set => name = value;
    }
    /// <summary>
    /// Label reads and writes the category field, while the Category pair below uses category2, so
    /// the two pairs are not interchangeable.
    /// </summary>
    public string GetLabel()
    {
        return category;
    }
    public void SetLabel(string b)
    {
        category = b;
    }
    public string GetCategory()
    {
        return category2;
    }
    public void SetCategory(string b)
    {
        category2 = b;
    }
    public string GetNote()
    {
        return note;
    }
    public void SetNote(string b)
    {
        note = b;
    }
    /// <summary>
    /// Scale is stored in minValue, Tolerance in maxValue and Rank in count.
    /// </summary>
    public double GetScale()
    {
        return minValue;
    }
    public void SetScale(double b)
    {
        minValue = b;
    }
    public double GetTolerance()
    {
        return maxValue;
    }
    public void SetTolerance(double b)
    {
        maxValue = b;
    }
    public int GetRank()
    {
        return count;
    }
    public void SetRank(int b)
    {
        count = b;
    }
    public int GetOrder()
    {
        return order;
    }
    public void SetOrder(int b)
    {
        order = b;
    }
    /// <summary>
    /// Only id is compared, so two items with different names or values but the same id are equal.
    /// A null other gives false.
    /// </summary>
    public bool IsSameAs(CadItem other)
    {
        return other != null && id == other.id;
    }
    public override bool Equals(object obj)
    {
        return IsSameAs(obj as CadItem);
    }
    /// <summary>
    /// ToArray builds a new array, so callers can change the result without touching Items.
    /// </summary>
    internal static CadItem[] GetAll()
    {
        return Items.ToArray();
    }
}
