/// <summary>
/// What a drawn entity was built for (a structural member, a contour path ...): hit entities of
/// the plan view carry it, so the view can tell which model object a pick belongs to.
/// </summary>
internal interface BuildContext2
{
}
