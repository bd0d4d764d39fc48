/*
 * Holds an owner record, a display label and a nested sequence of rows, each a name and an
 * argument array. The row sequence is kept as passed, without being copied.
 */
using System.Collections.Generic;

internal sealed class ParameterSequence {
    private EntityRecord owner;
    private string label;
    private IEnumerable<IEnumerable<(string, object[])>> rows;

    internal ParameterSequence(EntityRecord owner, IEnumerable<IEnumerable<(string, object[])>> rows, string label = "") {
        this.owner = owner;
        // When there is an owner, the label argument is ignored and the owner's name is used. A
        // later SetOwner leaves the label unchanged.
        if (owner == null) {
            this.label = label;
        } else {
            this.label = owner.GetName();
        }
        this.rows = rows;
    }

    internal IEnumerable<IEnumerable<(string, object[])>> Rows {
        get {
            return rows;
        }
        set {
            rows = value;
        }
    }

    internal string GetLabel() {
        return label;
    }

    internal void SetLabel(string value) {
        label = value;
    }

    internal EntityRecord GetOwner() {
        return owner;
    }

    internal void SetOwner(EntityRecord value) {
        owner = value;
    }
}
