namespace PrilaFens
{
    public enum StripDirection
    {
        B
    }
}
