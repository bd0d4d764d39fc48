/// <summary>
/// Whether a segment handle carries a segment rule (StairPolyScenario asks for True when it
/// puts the dimension switches on a stair's end handle).
/// </summary>
internal enum dje_zS34VW287WRT85DM5U3NNGBANV67TUDM5KZU9MF6Z_ejd
{
    False,
    True
}
