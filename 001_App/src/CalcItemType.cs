public enum CalcItemType
{
    AreaLoad
}
