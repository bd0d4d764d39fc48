public enum LoadAngleCode
{
    PrimaryZero,
    PrimaryPi,
    PrimaryHalfPi,
    PrimaryMinusHalfPi,
    SecondaryZero,
    SecondaryPi,
    SecondaryHalfPi,
    SecondaryMinusHalfPi
}
