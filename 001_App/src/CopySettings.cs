/*
 * Holds two switches for a copy operation: auto align is on and delete origin is off by default.
 * Each change is reported through RaisePropertyChanged.
 */
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;
using Dialogs;

internal sealed class CopySettings: ItemBase {
    internal bool autoAlignEnabled;
    internal bool deleteOriginEnabled;

    internal CopySettings(): base(true, true) {
        autoAlignEnabled = true;
        deleteOriginEnabled = false;
    }

    public bool AutoAlign {
        get {
            return autoAlignEnabled;
        }
        set {
            // Only an actual change raises the notification, so setting the same value again
            // raises nothing.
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
