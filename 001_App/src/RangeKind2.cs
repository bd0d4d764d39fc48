/// <summary>The range a value holder's limit applies to (DynamicResult07 wraps it; ValueHolder2 starts from the default).</summary>
internal enum RangeKind2
{
    Default
}
