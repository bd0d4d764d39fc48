public enum DynamicResultKind
{
    Envelope
}
