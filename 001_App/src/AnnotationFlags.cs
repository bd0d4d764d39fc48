/// <summary>
/// How a load combination read from the analysis program combines its cases (linear or absolute
/// addition, envelope, SRSS), and where a joint pattern comes from.
/// </summary>
internal enum AnnotationFlags
{
    None,
    LinearAdd,
    LinearAdditive,
    Envelope,
    AbsoluteAdd,
    Srss,
    selfDefined,
    FromSelection,
    pullOut_4_a_x8,
    I
}
