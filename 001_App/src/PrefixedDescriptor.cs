/// <summary>
/// Wraps another named object, or a text label made from a string, and returns its display name
/// with one decoded string before it and two after it.
/// </summary>
internal sealed class PrefixedDescriptor : NamedObject
{
    private NamedObject inner;

    internal PrefixedDescriptor(NamedObject source)
    {
        inner = source;
    }

    internal PrefixedDescriptor(string text)
    {
        inner = new TextLabel(text);
    }

    internal override string GetDisplayName()
    {
        return StringDecoder.GetString(994821215) + inner.GetDisplayName() + StringDecoder.GetString(994821202) + StringDecoder.GetString(994830606);
    }
}
