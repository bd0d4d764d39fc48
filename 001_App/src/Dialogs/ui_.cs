/*
 * ArcRecord is a serializable scope that, when built, stores a string under
 * CalcerKeys2.ItemCountKey and a new PointSample under each of six static keys, then builds one
 * column per key when the base asks it to register columns. The PointSample flags grow step by
 * step across the six keys: the first three get all false, the fourth sets the first flag, the
 * fifth the first two, and the sixth adds showExtras for the next two. Every column factory passes
 * on the readOnly flag the constructor was given. ColumnValueResolver is a resolver that reports
 * success on each call and hands back a new empty list of row sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Threading;
namespace Dialogs {
    [Serializable]
    internal sealed class ArcRecord : CalcerBase {
        /// <summary>
        /// Set once in the constructor and passed as the fourth argument of every
        /// AlignmentProperty.GetOrCreate call, so all seven columns share one read-only state.
        /// </summary>
        private bool isReadOnly;

        internal ArcRecord(
            CalcerScope
            owner, AnnotationToolCommand command, string itemCount, bool readOnly, bool showExtras)
            : base(owner, command, new ICalcerHost[] { command.GetKey06() }) {
            isReadOnly = readOnly;
            // itemCount goes under the shared CalcerKeys2 key, not one of this class's own keys;
            // CreateRootColumn builds its column from that same key.
            this.SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, itemCount);
            // Each key gets its own PointSample instance rather than a shared one; the four bool
            // arguments vary per key, and both doubles are zero for all six.
            this.SetCalcerLiteral(IdColumn, false, new PointSample(this, command, false, false, false, false, 0d, 0d));
            this.SetCalcerLiteral(TitleColumn, false, new PointSample(this, command, false, false, false, false, 0d, 0d));
            this.SetCalcerLiteral(DateColumn, false, new PointSample(this, command, false, false, false, false, 0d, 0d));
            // From here the first flag is true; StatusColumn below also sets the second.
            this.SetCalcerLiteral(AmountColumn, false, new PointSample(this, command, true, false, false, false, 0d, 0d));
            this.SetCalcerLiteral(StatusColumn, false, new PointSample(this, command, true, true, false, false, 0d, 0d));
            // Only this sample depends on showExtras, which fills the third and fourth flags; with
            // showExtras false it matches the StatusColumn sample.
            this.SetCalcerLiteral(NotesColumn, false, new PointSample(this, command, true, true, showExtras, showExtras, 0d, 0d));
        }
        /// <summary>
        /// Static initialisers run before any instance constructor, so these keys exist when the
        /// constructor uses them. All six declare ArcRecord as owner, PointSample as value type and
        /// resource group 11, and differ only in their encoded strings.
        /// </summary>
        internal static readonly CalcerPropertyKey IdColumn = new CalcerPropertyKey(typeof(ArcRecord), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994652948)), StringDecoder.GetString(994653129), string.Empty, string.Empty, null), typeof(PointSample), null, false, false);
        internal static readonly CalcerPropertyKey TitleColumn = new CalcerPropertyKey(typeof(ArcRecord), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994653149)), StringDecoder.GetString(994653174), string.Empty, string.Empty, null), typeof(PointSample), null, false, false);
        internal static readonly CalcerPropertyKey DateColumn = new CalcerPropertyKey(typeof(ArcRecord), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994653085)), StringDecoder.GetString(994653110), string.Empty, string.Empty, null), typeof(PointSample), null, false, false);
        internal static readonly CalcerPropertyKey AmountColumn = new CalcerPropertyKey(typeof(ArcRecord), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994652765)), StringDecoder.GetString(994652790), string.Empty, string.Empty, null), typeof(PointSample), null, false, false);
        internal static readonly CalcerPropertyKey StatusColumn = new CalcerPropertyKey(typeof(ArcRecord), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994652676)), StringDecoder.GetString(994652729), string.Empty, string.Empty, null), typeof(PointSample), null, false, false);
        internal static readonly CalcerPropertyKey NotesColumn = new CalcerPropertyKey(typeof(ArcRecord), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994652870)), StringDecoder.GetString(994652923), string.Empty, string.Empty, null), typeof(PointSample), null, false, false);
        // The six end-release columns under the names the frame members read them by.
        internal static CalcerPropertyKey AxialProperty => IdColumn;
        internal static CalcerPropertyKey Shear2Property => TitleColumn;
        internal static CalcerPropertyKey Shear3Property => DateColumn;
        internal static CalcerPropertyKey TorsionProperty => AmountColumn;
        internal static CalcerPropertyKey Moment2Property => StatusColumn;
        internal static CalcerPropertyKey Moment3Property => NotesColumn;
        /// <summary>
        /// The base runs first so its columns come before these, then seven columns are added: the
        /// item-count root column, followed by the six keys in declaration order.
        /// </summary>
        protected override void RegisterColumns(Dictionary<object, CalcerEntry> columns) {
            base.RegisterColumns(columns);
            this.AddColumn(CreateRootColumn());
            this.AddColumn(CreateIdColumn());
            this.AddColumn(CreateTitleColumn());
            this.AddColumn(CreateDateColumn());
            this.AddColumn(CreateAmountColumn());
            this.AddColumn(CreateStatusColumn());
            this.AddColumn(CreateNotesColumn());
        }
        /// <summary>
        /// Differs from the six key columns: it uses default(ColumnMode) instead of ColumnMode.Bar
        /// and passes false where they pass true as the eleventh argument.
        /// </summary>
        internal AlignmentProperty CreateRootColumn() {
            return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, isReadOnly, true, default(ColumnMode), false, false, false, false, false, this.GetContext(), CaseTextSource, ButtonStyle.Pie, null, false, null, false, HorizontalAlignment.Left);
        }
        /// <summary>
        /// Each factory passes its key twice. The six Bar columns differ only in that key; all are
        /// left-aligned and use ButtonStyle.Pie and CaseTextSource.
        /// </summary>
        internal AlignmentProperty CreateIdColumn() {
            return AlignmentProperty.GetOrCreate(IdColumn, IdColumn, this, isReadOnly, true, ColumnMode.Bar, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Pie, null, false, null, false, HorizontalAlignment.Left);
        }
        internal AlignmentProperty CreateTitleColumn() {
            return AlignmentProperty.GetOrCreate(TitleColumn, TitleColumn, this, isReadOnly, true, ColumnMode.Bar, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Pie, null, false, null, false, HorizontalAlignment.Left);
        }
        internal AlignmentProperty CreateDateColumn() {
            return AlignmentProperty.GetOrCreate(DateColumn, DateColumn, this, isReadOnly, true, ColumnMode.Bar, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Pie, null, false, null, false, HorizontalAlignment.Left);
        }
        internal AlignmentProperty CreateAmountColumn() {
            return AlignmentProperty.GetOrCreate(AmountColumn, AmountColumn, this, isReadOnly, true, ColumnMode.Bar, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Pie, null, false, null, false, HorizontalAlignment.Left);
        }
        internal AlignmentProperty CreateStatusColumn() {
            return AlignmentProperty.GetOrCreate(StatusColumn, StatusColumn, this, isReadOnly, true, ColumnMode.Bar, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Pie, null, false, null, false, HorizontalAlignment.Left);
        }
        /// <summary>
        /// The last column registered, matching NotesColumn, the one key whose sample reflects
        /// showExtras.
        /// </summary>
        internal AlignmentProperty CreateNotesColumn() {
            return AlignmentProperty.GetOrCreate(NotesColumn, NotesColumn, this, isReadOnly, true, ColumnMode.Bar, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Pie, null, false, null, false, HorizontalAlignment.Left);
        }
    }
    [Serializable]
    internal sealed class ColumnValueResolver : CalcerResolverBase {
        /// <summary>
        /// Binds the resolver to the given key with false and an encoded string passed to the base.
        /// </summary>
        internal ColumnValueResolver(CalcerScope owner, CalcerPropertyKey key)
            : base(owner, key, false, StringDecoder.GetString(994725065)) {
        }
        /// <summary>
        /// Always returns true, whatever the host, with value set to a new empty list.
        /// </summary>
        internal override bool TryEvaluate(ICalcerHost host, out object value) {
            if (host is ValuePair) (host as ValuePair).First();
            else new EmptyDataSource();
            bool handled = true;
            // Elements would be sequences of (string, object[]) tuples. A fresh list is made per
            // call, so a caller adding to it changes no other result.
            List<IEnumerable<(string, object[])>> rows = new List<IEnumerable<(string, object[])>>();
            value = rows;
            return handled;
        }
    }
}
