using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

#region *** Annotation2 ***
[Serializable]
internal sealed partial class Annotation2 : AnnotationBase {
    #region *** Fields ***
    private bool isCopyOrigin;
    private bool isSealed;
    internal EntityCollection<Cell3> Items;
    private List<(double Offset, AnnotationBase Entity)> pairs;
    [NonSerialized] private List<(double Offset, AnnotationBase Entity)> pairsBackup;
    #endregion
    #region *** Constructors ***
    /// <summary>
    /// Copies flags, calcer values and items, but not the stored pairs.
    /// </summary>
    internal Annotation2(Annotation2 source, string name) : base(source.Parent, source.GetTool(), name) {
        isCopyOrigin = source.isCopyOrigin;
        isSealed = source.isSealed;
        // The item count key holds the name here, in both constructors.
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, name);
        SetCalcerLiteral(ValueDescriptor, false, source.GetCalcerValue(ValueDescriptor));
        SetCalcerLiteral(ActiveDescriptor, false, source.GetCalcerValue(ActiveDescriptor));
        SetCalcerLiteral(VisibleDescriptor, false, source.GetCalcerValue(VisibleDescriptor));
        SetCalcerLiteral(EnabledDescriptor, false, source.GetCalcerValue(EnabledDescriptor));
        SetCalcerLiteral(ReadOnlyDescriptor, false, source.GetCalcerValue(ReadOnlyDescriptor));
        Items = new EntityCollection<Cell3>((AnnotationBase)this, true, GetContext());
        // Registration happens after Items exists and before the source items are copied.
        GetTool().GetSourceTable().DoAddValue(this);
        foreach (Cell3 item in source.Items) {
            new Cell3(Items, this, item);
        }
    }

    internal Annotation2(CalcNode parent, AnnotationToolCommand tool, string name, bool active, bool visible, bool enabled, bool readOnly, AnnotationFlags flags = default(AnnotationFlags), bool unused = false, bool copyOrigin = false, bool sealedFlag = false) : base(parent, tool, name) {
        isCopyOrigin = copyOrigin;
        isSealed = sealedFlag;
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, name);
        SetCalcerLiteral(ValueDescriptor, false, new DynamicResult32(flags));
        SetCalcerLiteral(ActiveDescriptor, false, active);
        SetCalcerLiteral(VisibleDescriptor, false, visible);
        SetCalcerLiteral(EnabledDescriptor, false, enabled);
        SetCalcerLiteral(ReadOnlyDescriptor, false, readOnly);
        Items = new EntityCollection<Cell3>((AnnotationBase)this, true, GetContext());
        GetTool().GetSourceTable().DoAddValue(this);
    }
    internal static readonly CalcerProperty ValueDescriptor = new CalcerProperty(typeof(Annotation2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994613765)), StringDecoder.GetString(994613822), StringDecoder.GetString(994613954), StringDecoder.GetString(994613989), default(Nullable<(bool, byte, byte, byte, byte)>)), typeof(DynamicResult32), null, false, false);
    internal static readonly CalcerProperty ActiveDescriptor = new CalcerProperty(typeof(Annotation2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994613900)), StringDecoder.GetString(994613921), StringDecoder.GetString(994701875), StringDecoder.GetString(994614594), default(Nullable<(bool, byte, byte, byte, byte)>)), typeof(bool), null, false, false);
    internal static readonly CalcerProperty VisibleDescriptor = new CalcerProperty(typeof(Annotation2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994614537)), StringDecoder.GetString(994614562), StringDecoder.GetString(994702606), StringDecoder.GetString(994614594), default(Nullable<(bool, byte, byte, byte, byte)>)), typeof(bool), null, false, false);
    internal static readonly CalcerProperty EnabledDescriptor = new CalcerProperty(typeof(Annotation2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994614743)), StringDecoder.GetString(994614664), StringDecoder.GetString(994702770), StringDecoder.GetString(994614594), default(Nullable<(bool, byte, byte, byte, byte)>)), typeof(bool), null, false, false);
    internal static readonly CalcerProperty ReadOnlyDescriptor = new CalcerProperty(typeof(Annotation2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994614719)), StringDecoder.GetString(994614352), StringDecoder.GetString(994702590), StringDecoder.GetString(994614594), default(Nullable<(bool, byte, byte, byte, byte)>)), typeof(bool), null, false, false);
    internal static readonly CalcerProperty SummaryDescriptor = new CalcerProperty(typeof(Annotation2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994614385)), StringDecoder.GetString(994614314), StringDecoder.GetString(994614465), StringDecoder.GetString(994613989), default(Nullable<(bool, byte, byte, byte, byte)>)), typeof(ProviderOptions), null, false, false);
    #endregion
    #region *** Methods ***
    internal PropertyItem CreateSummaryLine() {
        return new PropertyItem(SummaryDescriptor, BuildSummaryText(PrilaFens.WinMain.MBuilding));
    }
    /// <summary>
    /// Returns if the parent is the brace rows of the owning tool.
    /// </summary>
    /// <returns></returns>
    internal bool IsRootOwner() {
        return Parent == GetTool().braceRows;
    }
    internal bool IsCopyOrigin() {
        return isCopyOrigin;
    }
    internal bool IsSealedFlagSet() {
        return isSealed;
    }
    internal override bool IsEditable() {
        return !IsFrozen();
    }
    /// <summary>
    /// Creates a copy whose name is the current name plus a suffix, made unique within the parent
    /// collection. The constructor registers the copy itself, so the result is not kept here. The
    /// parent must be an EntityCollection&lt;Annotation2&gt; for the cast.
    /// </summary>
    internal override void RefreshCalc() {
        // Copies the annotation under a unique name
        new Annotation2(this, AnnotationToolCommand.GetUniqueName((ItemCollection<Annotation2>)Parent, GetName() + StringDecoder.GetString(994823885), 1, false, false, string.Empty));
    }
    internal List<(double Offset, AnnotationBase Entity)> Pairs {
        get {
            return pairs;
        }
    }
    /// <summary>
    /// Runs just before serialization. The full list is parked in pairsBackup, which is itself not
    /// serialized, so only unverified pairs are written. This matches what SelectPairs returns when
    /// frozen.
    /// </summary>
    [OnSerializing]
    private void OnSerializingPairs(StreamingContext context) {
        pairsBackup = pairs;
        // If it has stored pairs
        if (pairs != null) {
            // Leave out the verified entries
            pairs = pairs.Where(x => !x.Entity.Verified).ToList();
        }
    }
    [OnSerialized]
    private void OnSerializedPairs(StreamingContext context) {
        // Restores the unfiltered list once writing is done. Without this, serializing would drop
        // verified pairs from the live object.
        pairs = pairsBackup;
    }
    /// <summary>
    /// Applies a value and freezes the linked entities.
    /// </summary>
    /// <param name="apply">Whether the value is applied.</param>
    /// <param name="value">The builder used to resolve the linked entities.</param>
    /// <returns></returns>
    internal override bool ApplyValue(bool apply, object value) {
        // If it isn't frozen yet
        if (apply && !IsFrozen()) {
            base.ApplyValue(apply, value);
            // Frozen is set before the builder check, so a value that is not a RegionBuilder2
            // still freezes the annotation but stores no pairs.
            SetFrozen(true);
            var builder = value as RegionBuilder2;
            if (builder != null) {
                // If it doesn't have any stored pairs
                if (pairs == null) {
                    pairs = new List<(double Offset, AnnotationBase Entity)>();
                }
                // Store the resolved entity and offset of each item
                foreach (Cell3 item in Items) {
                    var entity = (AnnotationBase)builder.ApplyConversions(item, new[] { Cell3.SourceKey });
                    var offset = (double)builder.ApplyConversions(item, new[] { Cell3.LiteralKey });
                    // Pairs are appended, not replaced, so any pairs already present stay in front
                    // of the new ones.
                    pairs.Add((offset, entity));
                    entity.AddDependency(this);
                }
                // The frozen entity list is keyed by the link column's key, so it appears in the
                // panel through GetFrozenProperties.
                GetFrozenValues()[CreateLinkColumn().GetKey()] = pairs.Select(x => x.Entity).ToList<object>();
                Items.Recalculate();
            }
        }
        return true;
    }
    internal string BuildSummaryText(RegionBuilder2 builder) {
        // Gathers the linked entities with their offsets
        var entries = SelectPairs(builder);
        var text = string.Empty;
        // Linked annotations first
        foreach (var entry in entries.Where(x => x.Entity is Annotation2).OrderBy(x => x.Entity.GetName(), new NaturalOrderComparer<string>())) {
            // If it is defined
            if (entry.Offset != default(double)) {
                // If it is not 1
                if (entry.Offset != 1) {
                    // Add splitter
                    if (entry.Offset > 0 && text != string.Empty) {
                        text += StringDecoder.GetString(994823937);
                    } else {
                        text += StringDecoder.GetString(994823963);
                    }
                    text += entry.Offset;
                } else if (text != string.Empty) { // Add splitter
                    text += StringDecoder.GetString(994823937);
                }
                // Add entity name
                text += StringDecoder.GetString(994829768) + entry.Entity.GetName();
            }
        }
        // Then all other entities
        foreach (var entry in entries.Where(x => x.Entity != null && !(x.Entity is Annotation2)).OrderBy(x => x.Entity.GetName(), new NaturalOrderComparer<string>())) {
            // If it is defined
            if (entry.Offset != default(double)) {
                // If it is not 1
                if (entry.Offset != 1) {
                    // Add splitter
                    if (entry.Offset > 0 && text != string.Empty) {
                        text += StringDecoder.GetString(994823937);
                    } else {
                        text += StringDecoder.GetString(994823963);
                    }
                    text += entry.Offset;
                } else if (text != string.Empty) { // Add splitter
                    text += StringDecoder.GetString(994823937);
                }
                // Add entity name
                text += StringDecoder.GetString(994829768) + entry.Entity.GetName();
            }
        }
        return text;
    }
    internal IEnumerable<(double Offset, AnnotationBase Entity)> SelectPairs(RegionBuilder2 builder) {
        // If it is frozen, use the stored pairs
        if (IsFrozen()) {
            return (pairs ?? Enumerable.Empty<(double Offset, AnnotationBase Entity)>()).Where(x => !x.Entity.Verified);
        } else {
            var result = new List<(double Offset, AnnotationBase Entity)>();
            // Foreach item
            foreach (Cell3 item in Items) {
                // With no builder, the raw target and offset stored on the item are used instead
                // of converted values.
                var entity = (AnnotationBase)(builder == null ? item.GetCalcerValue(Cell3.SourceKey) : builder.ApplyConversions(item, new[] { Cell3.SourceKey }));
                var offset = (double)(builder == null ? item.GetCalcerValue(Cell3.LiteralKey) : builder.ApplyConversions(item, new[] { Cell3.LiteralKey }));
                result.Add((offset, entity));
            }
            return result;
        }
    }
    internal override void ReportDependency(BuildOptions options) {
        // If a linked annotation hides this one
        if (SelectPairs(PrilaFens.WinMain.MBuilding).Any(x => x.Entity is Annotation2 linked && linked.IsHiddenIn(this))) {
            options.GetErrors().Add(StringDecoder.GetString(994614483));
            options.SetHasErrors(true);
        }
    }
    internal override void SyncReadOnlyChildren() {
        base.SyncReadOnlyChildren();
        // Foreach item of the annotation
        foreach (Cell3 item in Items) {
            // Items read from the alternate source exactly when the parent is the tool's brace
            // rows.
            item.UseAlternateSource = IsRootOwner();
        }
    }
    /// <summary>
    /// Adds the relevant annotation properties to the panel.
    /// </summary>
    /// <param name="columns">The final panel contents list to add the properties to.</param>
    protected override void RegisterColumns(Dictionary<object, Dialogs.IPropertyItem> columns) {
        base.RegisterColumns(columns);
        AddColumn(CreateTitleRow());
        // A sealed or copy-origin annotation shows only the title, the summary and the frozen or
        // grid content. Brace-row annotations also lose the visible, enabled and read-only rows.
        if (!IsRootOwner() && !isSealed && !isCopyOrigin) {
            AddColumn(CreateVisibleRow());
        }
        if (!IsRootOwner() && !isSealed && !isCopyOrigin) {
            AddColumn(CreateEnabledRow());
        }
        if (!isSealed && !isCopyOrigin) {
            AddColumn(CreateActiveRow());
        }
        if (!IsRootOwner() && !isSealed && !isCopyOrigin) {
            AddColumn(CreateReadOnlyRow());
        }
        if (!isSealed && !isCopyOrigin) {
            AddColumn(CreateLinkColumn());
        }
        // If it is frozen
        if (IsFrozen()) {
            // Adds the frozen properties
            foreach (var entry in GetFrozenProperties()) {
                AddColumn(new PropertyItem(entry.Key, entry.Value));
            }
            AddColumn(CreateSummaryLine());
        } else {
            AddColumn(CreateSummaryLine());
            AddColumn(CreateItemsGrid());
        }
    }
    /// <summary>
    /// Gets if any linked entity is read-only.
    /// </summary>
    /// <returns></returns>
    internal override bool IsReadOnly() {
        // True if any linked entity is read-only. Null entities are skipped, and no links means
        // false.
        foreach (var entry in SelectPairs(PrilaFens.WinMain.MBuilding)) {
            var entity = entry.Entity;
            if (entity != null && entity.IsReadOnly()) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Creates a new item from the first assignment that no item targets yet.
    /// </summary>
    /// <returns></returns>
    internal Cell3 AttachUnlinkedSource() {
        // Get all assignments of the tool minus those already targeted by an item
        AnnotationBase source = GetTool().BuildMenu().Where((Assignment x) => !Items.Select(item => item.GetTargetValue()).Contains(x)).FirstOrDefault();
        // If there is an applicable assignment
        if (source != null) {
            // Add it as a new item
            return new Cell3(Items, GetTool(), this, source, 1, false, false);
        }
        return null;
    }
    /// <summary>
    /// Create a new item.
    /// </summary>
    /// <param name="target">The entity the item targets.</param>
    /// <param name="offset">The offset of the entity.</param>
    /// <param name="deferred">The first flag of the item.</param>
    /// <param name="cached">The second flag of the item.</param>
    /// <returns></returns>
    internal Cell3 CreateEntry(AnnotationBase target, double offset, bool deferred, bool cached) {
        return new Cell3(Items, GetTool(), this, target, offset, deferred, cached);
    }
    // The combination builders name it AddComponent (a term: load case or combination, factor, flags).
    internal Cell3 AddComponent(AnnotationBase target, double offset, bool deferred, bool cached) => CreateEntry(target, offset, deferred, cached);
    /// <summary>
    /// Gets if the entity is hidden in another.
    /// </summary>
    /// <param name="other">The item to check against.</param>
    /// <returns></returns>
    internal override bool IsHiddenIn(AnnotationBase other) {
        // If it is the same annotation
        if (this == other) {
            return true;
        }
        foreach (var entry in SelectPairs(PrilaFens.WinMain.MBuilding)) {
            var entity = entry.Entity;
            if (entity != null && entity.IsHiddenIn(other)) {
                return true;
            }
        }
        return false;
    }
    internal AlignmentProperty CreateTitleRow() {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Toggle, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateActiveRow() {
        return AlignmentProperty.GetOrCreate(ActiveDescriptor, ActiveDescriptor, this, false, true, ColumnMode.Default, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Toggle, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateVisibleRow() {
        return AlignmentProperty.GetOrCreate(VisibleDescriptor, VisibleDescriptor, this, false, true, ColumnMode.Default, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Toggle, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateEnabledRow() {
        return AlignmentProperty.GetOrCreate(EnabledDescriptor, EnabledDescriptor, this, false, true, ColumnMode.Default, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Toggle, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateReadOnlyRow() {
        return AlignmentProperty.GetOrCreate(ReadOnlyDescriptor, ReadOnlyDescriptor, this, false, true, ColumnMode.Default, true, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Toggle, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal CalcItem<DynamicResult32> CreateLinkColumn() {
        // Its key also indexes the frozen entity list stored in ApplyValue.
        return CalcItem<DynamicResult32>.GetOrCreate(false, ValueDescriptor, ValueDescriptor, this, false, true, DynamicResult32.GetValues(), ColumnMode.Wide, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Toggle, null, false, null);
    }
    /// <summary>
    /// Get the grid of items
    /// </summary>
    /// <returns></returns>
    public SortedObservableList<Cell3> CreateItemsGrid() {
        return SortedObservableList<Cell3>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994614517)), StringDecoder.GetString(994614465), StringDecoder.GetString(994614465), StringDecoder.GetString(994613989), default(Nullable<(bool, byte, byte, byte, byte)>)), Items, true, CaseTextSource, false, false, ViewMode.Table, CreateItemCommands(), null, null, null, false);
    }
    private ItemCommand[] CreateItemCommands() {
        return new ItemCommand[] {
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994614446)), StringDecoder.GetString(994740445), string.Empty, string.Empty, default(Nullable<(bool, byte, byte, byte, byte)>)), new Action<IEnumerable>(AddLocationSet), StringDecoder.GetString(994774351), null, string.Empty),
            new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994615107)), StringDecoder.GetString(994725470), string.Empty, string.Empty, default(Nullable<(bool, byte, byte, byte, byte)>)), new Action<IEnumerable>(FixLocationSets), StringDecoder.GetString(994835995), null, string.Empty)
        };
    }
    private void AddLocationSet(IEnumerable selection) {
        if (IsFrozen()) {
            return;
        }
        Cell3 added = null;
        // Get all assignments of the tool minus those already targeted by an item
        var candidate = GetTool().BuildMenu().Where(new Func<Assignment, bool>(CanAddToItems)).FirstOrDefault();
        if (candidate != null) {
            // Add it as a new item
            added = new Cell3(Items, GetTool(), this, candidate, 1, false, false);
        }
        // If an item is added
        if (added != null) {
            GetContext().RecordChange(StringDecoder.GetString(994615156));
            GetContext().Commit();
        }
    }
    private void FixLocationSets(IEnumerable selection) {
        if (IsFrozen()) {
            return;
        }
        // Any non-empty selection counts as a change, whatever Delete returns. An empty
        // selection records nothing.
        bool changed = false;
        foreach (Cell3 item in selection) {
            item.Delete();
            changed = true;
        }
        // If any item is deleted
        if (changed) {
            GetContext().RecordChange(StringDecoder.GetString(994615069));
            GetContext().Commit();
        }
    }
    internal string GetCaption() {
        return StringDecoder.GetString(994615077);
    }
    internal void SetCaption(string caption) {
    }
    /// <summary>
    /// Ensures the assignment is not targeted by an item yet.
    /// </summary>
    /// <param name="assignment">The assignment to validate.</param>
    /// <returns></returns>
    private bool CanAddToItems(Assignment assignment) {
        // Each check scans all items, so adding costs items × assignments comparisons.
        return !Items.Select(item => item.GetTargetValue()).Contains(assignment);
    }
    #endregion
}
#endregion
