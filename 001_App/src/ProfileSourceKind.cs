public enum ProfileSourceKind
{
    Manual
}
