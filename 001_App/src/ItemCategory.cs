public enum ItemCategory
{
    Secondary,
    TypeI,
    TypeII,
    TypeIII,
    TypeIV,
    Frame,
    Standard,
    Simples,
    Composto,
    Intermediario,
    Intenso,
    A,
    B,
    C,
    D
}
