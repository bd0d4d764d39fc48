/*
 * Supplies the owning command with small helper objects that build property-grid entries and test
 * scene items. Each nested resolver keeps a reference to the owning command and, when Execute is
 * called with a key, returns the item produced by a GetOrCreate factory. That call combines the
 * key with a list of choices taken from the owner and with the owner's property context. Two
 * further helpers hold state for a group-key comparison and for a reference-identity match against
 * one building element.
 */
using System;

internal sealed partial class AnnotationToolCommand : EntityBase {
    private sealed partial class GroupKeyClosure {
        /// <summary>
        /// Both operands are cast to dynamic, so each equality is bound at run time against
        /// whatever type the key component has. A match needs both coordinates to equal exactly,
        /// with no tolerance, so a point at (1.0, 2.0) fails against a key of (1.0, 2.0000001).
        /// </summary>
        internal bool IsMatch(ValueTuple<double, double> point) {
            return point.Item1 == (dynamic)Group.Key.Item1 && point.Item2 == (dynamic)Group.Key.Item2;
        }
    }

    private sealed class ElementFilter {
        public BuildingElement target;
        public Func<SceneObject, bool> predicate;
        /// <summary>
        /// Matches only when the item's source info is the very same object as target, not one that
        /// merely compares equal; a null target matches items whose source info is null.
        /// </summary>
        internal bool IsTarget(SceneObject item) {
            return ReferenceEquals(item.GetSourceInfo(), target);
        }
    }

    [Serializable]
    internal sealed class RowQueryBuilder : Dialogs.ICalcResolver {
        /// <summary>
        /// The owning command is kept so that every Execute call reads its current column list and
        /// property context rather than a snapshot from construction.
        /// </summary>
        private AnnotationToolCommand owner;
        internal RowQueryBuilder(AnnotationToolCommand v) {
            owner = v;
        }
        /// <summary>
        /// The column list is fetched from the owner on each call, so changes to the owner's
        /// columns show up in the next item returned.
        /// </summary>
        public Dialogs.IPropertyValueItem Execute(CalcerKey v, CalcerKeys2 keys, bool option1, bool option2, bool option3) {
            return CalcItem<NamedItem3>.GetOrCreate(false, v, v, keys, false, true, owner.ResultColumnsByCode(), ColumnMode.Fill, false, option1, option2, option2, true, owner.GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, true, null);
        }
        /// <summary>
        /// Equality depends only on the type, so two builders wrapping different owners still count
        /// as equal.
        /// </summary>
        public override bool Equals(object v) {
            return v is RowQueryBuilder;
        }
    }

    [Serializable]
    internal sealed class AlignmentQueryBuilder : Dialogs.ICalcResolver {
        private AnnotationToolCommand owner;
        internal AlignmentQueryBuilder(AnnotationToolCommand v) {
            owner = v;
        }
        public Dialogs.IPropertyValueItem Execute(CalcerKey v, CalcerKeys2 keys, bool option1, bool option2, bool option3) {
            return AlignmentProperty.GetOrCreate(v, v, keys, false, true, ColumnMode.Fill, false, option1, option2, option3, true, owner.GetPropertyContext(), CaseTextSource, ButtonStyle.Flat, null, true, null, false, System.Windows.HorizontalAlignment.Left);
        }
        public override bool Equals(object v) {
            return v is AlignmentQueryBuilder;
        }
    }

    [Serializable]
    internal sealed class GroupQueryBuilder : Dialogs.ICalcResolver {
        private AnnotationToolCommand owner;
        internal GroupQueryBuilder(AnnotationToolCommand v) {
            owner = v;
        }
        public Dialogs.IPropertyValueItem Execute(CalcerKey v, CalcerKeys2 keys, bool option1, bool option2, bool option3) {
            // Same pattern as the row builder, but the choices come from the owner's case command
            // list.
            return CalcItem<BeamLoad>.GetOrCreate(false, v, v, keys, false, true, owner.CreateCaseCommandList(), ColumnMode.Fill, false, option1, option2, option2, true, owner.GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, true, null);
        }
        public override bool Equals(object v) {
            return v is GroupQueryBuilder;
        }
    }

    [Serializable]
    internal sealed class TimedQueryBuilder : Dialogs.ICalcResolver {
        private AnnotationToolCommand owner;
        internal TimedQueryBuilder(AnnotationToolCommand v) {
            owner = v;
        }
        public Dialogs.IPropertyValueItem Execute(CalcerKey v, CalcerKeys2 keys, bool option1, bool option2, bool option3) {
            // Choices come from the owner's timed list, which is built fresh on each call.
            return CalcItem<GroupCalcerBase>.GetOrCreate(false, v, v, keys, false, true, owner.CreateTimedList(), ColumnMode.Fill, false, option1, option2, option2, true, owner.GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, true, null);
        }
        public override bool Equals(object v) {
            return v is TimedQueryBuilder;
        }
    }

    [Serializable]
    internal sealed class CastQueryBuilder : Dialogs.ICalcResolver {
        private AnnotationToolCommand owner;
        internal CastQueryBuilder(AnnotationToolCommand v) {
            owner = v;
        }
        public Dialogs.IPropertyValueItem Execute(CalcerKey v, CalcerKeys2 keys, bool option1, bool option2, bool option3) {
            // The key is converted through object so that the as test can be applied to it; when
            // the key is not a TypedValueNode the test gives null.
            var node = (object)v as TypedValueNode;
            if (node != null) {
                // The node is passed both as the key and as the value source, and no choice list
                // from the owner is involved.
                return DoublePropertyItem.GetOrCreate(node, node, keys, false, true, ColumnMode.Fill, false, option1, option2, option2, true, owner.GetPropertyContext(), CaseTextSource, ButtonStyle.Flat, null, true, null);
            }
            // Any key that is not a TypedValueNode gets no item, so callers must allow a null
            // result.
            return null;
        }
        public override bool Equals(object v) {
            return v is CastQueryBuilder;
        }
    }

    [Serializable]
    internal sealed class FilterQueryBuilder : Dialogs.ICalcResolver {
        private AnnotationToolCommand owner;
        internal FilterQueryBuilder(AnnotationToolCommand v) {
            owner = v;
        }
        public Dialogs.IPropertyValueItem Execute(CalcerKey v, CalcerKeys2 keys, bool option1, bool option2, bool option3) {
            // Choices come from the owner's action list.
            return CalcItem<RequestHandlerBase>.GetOrCreate(false, v, v, keys, false, true, owner.BuildActionList(), ColumnMode.Fill, false, option1, option2, option2, true, owner.GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, true, null);
        }
        public override bool Equals(object v) {
            return v is FilterQueryBuilder;
        }
    }

    [Serializable]
    internal sealed class CountQueryBuilder : Dialogs.ICalcResolver {
        private AnnotationToolCommand owner;
        internal CountQueryBuilder(AnnotationToolCommand v) {
            owner = v;
        }
        public Dialogs.IPropertyValueItem Execute(CalcerKey v, CalcerKeys2 keys, bool option1, bool option2, bool option3) {
            // Choices come from the owner's calc list, and unlike the other list-based builders
            // this call passes option3 in the final option position.
            return CalcItem<OperatorKind>.GetOrCreate(false, v, v, keys, false, true, owner.BuildCalcList(), ColumnMode.Fill, false, option1, option2, option3, true, owner.GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, true, null);
        }
        /// <summary>
        /// As with the other builders, any two instances of this class compare equal.
        /// </summary>
        public override bool Equals(object v) {
            return v is CountQueryBuilder;
        }
    }
}
