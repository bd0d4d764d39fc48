public enum ValueKind
{
    Container,
    Other,
    Rebar,
    Section,
    Composite,
    Values,
    Mass,
    Directional
}
