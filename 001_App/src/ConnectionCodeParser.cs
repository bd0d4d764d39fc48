/*
 * Turns a short tag into a list of display elements and renders them as one string. The
 * constructor lower-cases the tag and compares it with seven decoded keywords in turn; the first
 * match adds exactly one element, and an unknown tag leaves the list empty. GetDisplayName then
 * places each element's own display name between decoded prefix and suffix pieces.
 */
using System.Collections.Generic;

internal sealed class ConnectionCodeParser : NamedObject
{
    private List<NamedObject> list;

    internal ConnectionCodeParser(string tag)
    {
        this.list = new List<NamedObject>();
        // Lower-casing makes the match case-insensitive, so a keyword can only match if it is
        // itself lower case.
        string lower = tag.ToLower();
        if (lower == StringDecoder.GetString(994822019))
        {
            this.list.Add(new SymbolLabel(SymbolKind.Special));
        }
        else if (lower == StringDecoder.GetString(994822063))
        {
            this.list.Add(new CompositeFormula(StringDecoder.GetString(994832168), "", StringDecoder.GetString(994832160)));
        }
        else if (lower == StringDecoder.GetString(994822037))
        {
            this.list.Add(new CompositeFormula(StringDecoder.GetString(994821724), "", StringDecoder.GetString(994832160)));
        }
        else if (lower == StringDecoder.GetString(994834746))
        {
            // The last four branches share one text label and pair it with a formula. They differ
            // only in which of two first arguments and which of two third arguments the formula
            // gets.
            this.list.Add(new CombinedPath(new TextLabel(StringDecoder.GetString(994832257))
            , new CompositeFormula(StringDecoder.GetString(994832168), "", StringDecoder.GetString(994832160))));
        }
        else if (lower == StringDecoder.GetString(994822074))
        {
            this.list.Add(new CombinedPath(new TextLabel(StringDecoder.GetString(994832257))
            , new CompositeFormula(StringDecoder.GetString(994821724), "", StringDecoder.GetString(994832160))));
        }
        else if (lower == StringDecoder.GetString(994822054))
        {
            this.list.Add(new CombinedPath(new TextLabel(StringDecoder.GetString(994832257))
            , new CompositeFormula(StringDecoder.GetString(994832168), "", StringDecoder.GetString(994821719))));
        }
        else if (lower == StringDecoder.GetString(994821705))
        {
            this.list.Add(new CombinedPath(new TextLabel(StringDecoder.GetString(994832257))
            , new CompositeFormula(StringDecoder.GetString(994821724), "", StringDecoder.GetString(994821719))));
        }
    }

    internal override string GetDisplayName()
    {
        // With an empty list the result holds only the two decoded pieces before the loop and the
        // two after it.
        string str = string.Empty;
        str += StringDecoder.GetString(994821217);
        str += StringDecoder.GetString(994830606);
        foreach (NamedObject item in this.list)
            str += item.GetDisplayName();
        str += StringDecoder.GetString(994821142);
        str += StringDecoder.GetString(994830606);
        return str;
    }
}
