public enum LiteralKindD
{
    Default
}
