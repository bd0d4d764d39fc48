public enum CurveMode
{
    Multi,
    Extended
}
