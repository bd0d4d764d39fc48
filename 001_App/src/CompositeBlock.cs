/*
 * Holds an ordered array of named objects and builds its display name by joining each child's
 * display name, in array order, between decoded opening and closing text pieces.
 */
using System.Text;

internal sealed class CompositeBlock : NamedObject
{
    private NamedObject[] args;

    internal CompositeBlock(params NamedObject[] svp)
    {
        args = svp;
    }

    internal override string GetDisplayName()
    {
        string text = string.Empty;
        text += StringDecoder.GetString(994821217);
        text += StringDecoder.GetString(994830606);
        NamedObject[] array = args;
        // With an empty array, the result holds only the surrounding pieces.
        foreach (NamedObject obj in array)
        {
            text += obj.GetDisplayName();
        }
        text += StringDecoder.GetString(994821142);
        text += StringDecoder.GetString(994830606);
        return text;
    }
}
