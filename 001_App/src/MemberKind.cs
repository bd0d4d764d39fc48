/// <summary>The kind of an analysis member (frame, shell, solid, rigid link, rigid end, rigid body).</summary>
internal enum MemberKind
{
    Frame,
    RigidBody,
    RigidEnd,
    RigidLink,
    Shell,
    Solid
}
