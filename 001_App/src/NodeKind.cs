public enum NodeKind
{
    自由節点
}
