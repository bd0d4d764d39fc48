/// <summary>
/// Exposes a CalcerDescriptor as a property item with a key, a read-only flag and a profile, all
/// fixed at construction. Title, description and path are read live from the descriptor, with path
/// taken from its category. The key is available through IPropertyItem and the profile through
/// IProfileSource. Kind is always ButtonStyle.Large, and the base is constructed with (true, true).
/// </summary>
internal sealed class TemplateItem : ItemBase, Dialogs.IProfileSource, Dialogs.IPropertyItem {
    private readonly object key;
    private readonly bool isReadOnly;
    private readonly CalcerDescriptor descriptor;
    private ProfileSpec profile;

    object Dialogs.IPropertyItem.Key {
        get {
            return this.key;
        }
    }

    internal CalcerDescriptor GetItem() {
        return this.descriptor;
    }

    internal string GetTitle() {
        return this.descriptor.Title;
    }

    internal string GetDescription() {
        return this.descriptor.Description;
    }

    internal string GetPath() {
        return this.descriptor.GetCategory();
    }

    internal bool GetIsReadOnly() {
        return this.isReadOnly;
    }

    internal ButtonStyle GetKind() {
        return ButtonStyle.Large;
    }

    ProfileSpec Dialogs.IProfileSource.GetProfile() {
        return this.profile;
    }

    internal TemplateItem(object key, CalcerDescriptor descriptor, bool isReadOnly, ProfileSpec profile)
      : base(true, true) {
        this.key = key;
        this.descriptor = descriptor;
        this.isReadOnly = isReadOnly;
        this.profile = profile;
    }
}
