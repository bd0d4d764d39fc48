/// <summary>
/// A named text of the imported model; the reader's exact-text filter finds one by its name
/// (case-sensitive, unlike the reader's other name filters).
/// </summary>
internal sealed class TextItem
{
    private readonly string name;

    internal TextItem(string name)
    {
        this.name = name;
    }

    internal string GetName() => name;
}
