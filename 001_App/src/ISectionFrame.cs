/*
 * Holds two section segments, each built from its own start, end, level and index, under one frame
 * calculator. The constructor sets a label literal and a title column before building the
 * segments. GetChildren and AddPlotItems both handle the first segment before the second.
 * AddPlotItems appends each segment's detail items after the base items, wrapping any BindableBase
 * item in a named column.
 */
using System;

[System.Serializable()]
internal sealed class ISectionFrame : FrameCalcerBase {
    private readonly SectionSegment firstSegment;
    private readonly SectionSegment secondSegment;
    internal ISectionFrame(CalcerOwner owner, AnnotationToolCommand command, string name, double firstStart, double firstEnd, BuildingLevel firstLevel, int firstIndex, double secondStart, double secondEnd, BuildingLevel secondLevel, int secondIndex, params Dialogs.ICalcerHost[] hosts) 
    : base(owner, command, name) {
        SetCalcerLiteral(
            CalcerKeys2.Label2,
            false,
            StringDecoder.GetString(994612937));
        // The column is not kept in a field; the frame itself is passed as its last argument.
        new TableColumn(
            CreateLabel(FrameCalcerBase.TitleKey, false),
            FrameCalcerBase.TitleKey, this);
        // Both segments get the same trailing flag arguments, so only range, level and index
        // differ between them.
        firstSegment =
            new SectionSegment(
                this, GetCommand(),
                null,
                firstStart,
                firstEnd,
                firstLevel,
                firstIndex,
                false, true, false, null, false, false, 0d);
        secondSegment =
            new SectionSegment(
            this, GetCommand(), null,
            secondStart,
            secondEnd,
                secondLevel,
                secondIndex,
            false, true, false, null, false, false, 0d);
    }
    internal SectionSegment GetFirstSegment() {
        return this.firstSegment;
    }
    internal SectionSegment GetSecondSegment() {
        return this.secondSegment;
    }
    internal override System.Collections.Generic.IEnumerable<object> GetChildren() {
        // A new two-element array is built on each call, ordered first then second.
        return new SectionSegment[] {
            this.firstSegment, 
            this.secondSegment};
    }
    protected override void AddPlotItems(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> b) {
        // Base items are added first, so segment items always follow them.
        base.AddPlotItems(b);
        foreach (Dialogs.IPropertyItem dBFBaseComparable2 in this.firstSegment.BuildDetailItems()) {
            BindableBase acdDBFLine2 = dBFBaseComparable2 as BindableBase;
            // BindableBase items are wrapped with this segment's own pair of strings; any other
            // item is added unchanged.
            if (acdDBFLine2 != null) {
                this.AddItem(new NamedColumn(
                    StringDecoder.GetString(994829646),
                    StringDecoder.GetString(994612946),
                    acdDBFLine2));
            } else {
                this.AddItem(dBFBaseComparable2);
            }
        }
        // Mirrors the first loop, but with a different pair of strings.
        foreach (Dialogs.IPropertyItem dBFBaseComparable3 in this.secondSegment.BuildDetailItems()) {
            BindableBase acdDBFLine3 = dBFBaseComparable3 as BindableBase;
            if (acdDBFLine3 != null) {
                this.AddItem(new NamedColumn(
                    StringDecoder.GetString(994832160),
                    StringDecoder.GetString(994612988),
                    acdDBFLine3));
            } else {
                this.AddItem(dBFBaseComparable3);
            }
        }
    }
}
