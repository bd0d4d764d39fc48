/// <summary>
/// Builds a display name from any number of child NamedObject parts, placing their names in order
/// between two decoded opening fragments and two decoded closing fragments, each followed by the
/// same shared fragment.
/// </summary>
internal sealed class CompositeNode : NamedObject
{
    private NamedObject[] parts;

    internal CompositeNode(params NamedObject[] parts)
    {
        this.parts = parts;
    }

    internal override string GetDisplayName()
    {
        string text = string.Empty;
        text += StringDecoder.GetString(994821217);
        text += StringDecoder.GetString(994830606);
        text += StringDecoder.GetString(994821236);
        text += StringDecoder.GetString(994830606);

        foreach (NamedObject part in parts)
        {
            // Null parts add nothing, so an empty or all-null parts array yields only the
            // surrounding fragments.
            if (part != null)
                text += part.GetDisplayName();
        }

        text += StringDecoder.GetString(994821127);
        text += StringDecoder.GetString(994830606);
        text += StringDecoder.GetString(994821142);
        text += StringDecoder.GetString(994830606);
        return text;
    }
}
