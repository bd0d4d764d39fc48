/// <summary>
/// Builds a display name from up to three NamedObject parts, choosing one of three pairs of decoded
/// opening and closing fragments by which of the second and third parts are present, and placing
/// the present names in order between them.
/// </summary>
internal sealed class TernaryNode : NamedObject
{
    private NamedObject first;
    private NamedObject second;
    private NamedObject third;

    internal TernaryNode(NamedObject first, NamedObject second, NamedObject third)
    {
        this.first = first;
        this.second = second;
        this.third = third;
    }

    internal TernaryNode(string first, string second, string third)
    {
        // Null or empty strings become null parts; any other string is wrapped in a TextLabel.
        this.first = first == null || first == string.Empty ? null : new TextLabel(first);
        this.second = second == null || second == string.Empty ? null : new TextLabel(second);
        this.third = third == null || third == string.Empty ? null : new TextLabel(third);
    }

    internal override string GetDisplayName()
    {
        // Without a first part the result is empty, whatever the other two hold.
        if (first == null)
            return string.Empty;

        string text = string.Empty;

        // Each opening and closing fragment is followed by the same shared fragment.
        if (second != null && third == null)
        {
            text += StringDecoder.GetString(994821925);
            text += StringDecoder.GetString(994830606);
            text += first.GetDisplayName();
            text += second.GetDisplayName();
            text += StringDecoder.GetString(994821946);
            text += StringDecoder.GetString(994830606);
        }
        else if (second == null && third != null)
        {
            text += StringDecoder.GetString(994822085);
            text += StringDecoder.GetString(994830606);
            text += first.GetDisplayName();
            text += third.GetDisplayName();
            text += StringDecoder.GetString(994822107);
            text += StringDecoder.GetString(994830606);
        }
        else
        {
            // Reached when both or neither of second and third are present; with neither, only the
            // first name sits between the fragments.
            text += StringDecoder.GetString(994822123);
            text += StringDecoder.GetString(994830606);
            text += first.GetDisplayName();
            text += second != null ? second.GetDisplayName() : string.Empty;
            text += third != null ? third.GetDisplayName() : string.Empty;
            text += StringDecoder.GetString(994822132);
            text += StringDecoder.GetString(994830606);
        }

        return text;
    }
}
