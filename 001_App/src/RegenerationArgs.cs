/// <summary>
/// The context of one regeneration of a building scene, handed to the scene loader and to each layer
/// the viewport regenerates; one instance may be shared by several layers of the same pass.
/// </summary>
internal sealed class RegenerationArgs
{
}
