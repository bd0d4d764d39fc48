/// <summary>
/// Wraps the chosen structural system. Changing it through System copies its index into the
/// grid-to-column scenario and raises a change notice, while writing the internal field directly
/// skips both.
/// </summary>
internal sealed class SystemSelection : ItemBase {
    internal StructuralSystem selectedSystem;

    internal SystemSelection(StructuralSystem system) : base(true, true) {
        selectedSystem = system;
    }

    public StructuralSystem System {
        get {
            return selectedSystem;
        }
        set {
            if (!ReferenceEquals(selectedSystem, value)) {
                selectedSystem = value;
                BuildingDB.Commands.Scenarios.ComUpdateGridToColumn.SelectedSystemIndex = value.GetIndex();
                RaisePropertyChanged(nameof(System));
            }
        }
    }
}
