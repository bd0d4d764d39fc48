public enum GreekLetter
{
    Phi
}
