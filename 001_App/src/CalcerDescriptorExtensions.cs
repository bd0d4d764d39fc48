/// <summary>The other names the windows call the members of a descriptor (CalcerDescriptor) by.</summary>
internal static class CalcerDescriptorExtensions
{
    /// <summary>
    /// What a ribbon tab is remembered by between sessions (the main window writes one per open
    /// tab to the enabled-tabs list): the id of the resource the descriptor belongs to, a text
    /// without the list's separator.
    /// </summary>
    internal static System.Guid GetState(this CalcerDescriptor descriptor) => descriptor.GetOwner().GetId();
}
