public enum AngleRelation
{
    Same,
    Reversed,
    // Neither the same direction nor the opposite one (AnnotationToolCommand.CompareAngles).
    Crossing
}
