/// <summary>What identifies an element type across models: its resource key and its name.</summary>
internal interface IElementIdentity
{
    ItemKey GetId();

    string GetIdText();
}
