/*
 * Holds the same two switches for a move operation, with both auto align and delete origin on by
 * default.
 */
using Dialogs;

internal sealed class MoveSettings: ItemBase {
    internal bool autoAlignEnabled;
    internal bool deleteOriginEnabled;

    internal MoveSettings(): base(true, true) {
        autoAlignEnabled = true;
        deleteOriginEnabled = true;
    }

    public bool AutoAlign {
        get {
            return autoAlignEnabled;
        }
        set {
            // A notification is raised only when the value really changes; assigning the current
            // value raises nothing.
            if (autoAlignEnabled != value) {
                autoAlignEnabled = value;
                RaisePropertyChanged("AutoAlign");
            }
        }
    }

    public bool DeleteOrigin {
        get {
            return deleteOriginEnabled;
        }
        set {
            if (deleteOriginEnabled != value) {
                deleteOriginEnabled = value;
                RaisePropertyChanged("DeleteOrigin");
            }
        }
    }
}
