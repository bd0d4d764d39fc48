internal sealed class AddAxisSystemHolder : ItemBase {
    internal AxisSystemViewModel CurrentSystem;
    internal AddAxisSystemHolder(AxisSystemViewModel b) : base(true, true) {
        CurrentSystem = b;
    }
    public AxisSystemViewModel System {
        get {
            return CurrentSystem;
        }
        set {
            if (CurrentSystem != value) {
                CurrentSystem = value;
                // Setting the same system again skips this, so the name is only remembered on
                // a real change; a null value (no system) keeps the last name.
                if (value != null)
                    BuildingDB.Commands.Scenarios.ComAddAxis.AxisNameText = value.GetName();
                OnPropertyChanged(StringDecoder.GetString(994776291));
            }
        }
    }
}
