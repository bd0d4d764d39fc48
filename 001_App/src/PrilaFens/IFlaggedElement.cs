/*
 * Defines a serializable scene element whose outline is a list of CornerPoint children, with its
 * other settings stored as calculator literals under static property keys. The constructor writes
 * those literals, builds the corners from deduplicated weighted entries when not building a copy,
 * and then applies command bindings. Moving, turning and projecting each turn the corners into new
 * entries, call a factory method by runtime binding to make a new element, and then merge this
 * element's keyed settings onto it. Outline equality ignores the starting corner and the
 * direction, and the property panel is built from one item per key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using devDept.Geometry;
using Microsoft.CSharp.RuntimeBinder;

namespace PrilaFens
{
    [System.Serializable]
    internal class IFlaggedElement : EntityRelation
    {
        /// <summary>
        /// Assigned only when isCopy is false; a copy leaves it unassigned here, while
        /// GetChildObjects, IsUniform, the Calculate methods and MatchesOther all read it.
        /// </summary>
        internal System.Collections.Generic.List<CornerPoint> Elements;

        internal IFlaggedElement(ModelNode owner, BuildingElement element, ElementContext context, RequestHandlerBase startPoint, ArgSet endPoint, double rotation, bool isCopy = false, params WeightedEntry[] entries) :
            base(owner, false, element, context, isCopy)
        {
            // Duplicates are dropped by WeightedEntryComparer before the count check, so four
            // entries with one repeat leave three and pass, while three entries with one repeat
            // leave two and throw below.
            entries = entries.Distinct(new WeightedEntryComparer()).ToArray();
            SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994645835));
            SetCalcerLiteral(SceneObject.ParentProperty, false, null);
            SetCalcerLiteral(ActiveDescriptor, false, false);
            SetCalcerLiteral(EntityRelation.RotationProperty, false, rotation);
            SetCalcerLiteral(EntityRelation.OffsetXProperty, false, 0.0);
            SetCalcerLiteral(EntityRelation.OffsetYProperty, false, 0.0);
            SetCalcerLiteral(StartPointDescriptor, false, startPoint);
            // The resolver is given StartPointDescriptor as its dependency but is not stored, so
            // any effect comes from its constructor; it is created after the start point literal
            // is written.
            new WrappedValueResolver(GetCalcerNode(EntityRelation.ActionRawType, false), EntityRelation.ActionRawType, this, StringDecoder.GetString(994820992), new PropertyKey[] { StartPointDescriptor });
            SetCalcerLiteral(EndPointDescriptor, false, endPoint);
            // The weight starts at 100.0 on every element built here, copies included.
            SetCalcerLiteral(WeightDescriptor, false, 100.0);
            if (!isCopy)
            {
                if (entries.Length < 3) throw new Exception(StringDecoder.GetString(994645860));
                Elements = new List<CornerPoint>();
                for (int y = 0; y < entries.Length; y++)
                {
                    // Corners keep the order of the deduplicated entries, and MatchesOther treats
                    // that order as the outline order.
                    Elements.Add(new CornerPoint(this, GetCommand(), null, entries[y].GetAmount(), entries[y].GetWeight(), entries[y].GetCategory(), entries[y].GetIndex(), false, true, false, null, false, false, 0.0));
                }
            }
            // Bindings are applied last, after the corners exist, and on copies as well.
            GetCommand().ApplyBindings(WinMain.MBuilding, new SceneObject[] { this });
        }

        /// <summary>
        /// Each key pairs a CalcerDescriptor with the type of value stored under it: a
        /// RequestHandlerBase here, an ArgSet for the end point and a bool for the active flag.
        /// </summary>
        internal static readonly PropertyKey StartPointDescriptor = new PropertyKey(typeof(IFlaggedElement),
         new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994645771)), StringDecoder.GetString(994645820), StringDecoder.GetString(994645960), StringDecoder.GetString(994645991), default),
              typeof(RequestHandlerBase), null, false, false);
        internal static readonly PropertyKey EndPointDescriptor = new PropertyKey(typeof(IFlaggedElement),
         new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994645904)), StringDecoder.GetString(994656748), StringDecoder.GetString(994645573), StringDecoder.GetString(994644596), default),
              typeof(ArgSet), null, false, false);
        internal static readonly PropertyKey ActiveDescriptor = new PropertyKey(typeof(IFlaggedElement),
         new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994645602)), StringDecoder.GetString(994645527), StringDecoder.GetString(994645560), StringDecoder.GetString(994645753), default),
              typeof(bool), null, false, false);
        /// <summary>
        /// Unlike the other keys, the weight key is a TypedValueNode built from
        /// AnnotationToolCommand.Standard3 instead of a value type.
        /// </summary>
        internal static readonly TypedValueNode WeightDescriptor = new TypedValueNode(typeof(IFlaggedElement),
         new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994645662)), StringDecoder.GetString(994645683), StringDecoder.GetString(994646365), StringDecoder.GetString(994645753), default),
              AnnotationToolCommand.Standard3, null, null);
        internal static readonly PropertyKey AngleDescriptor = new PropertyKey(typeof(IFlaggedElement),
         new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994646390)), StringDecoder.GetString(994646315), StringDecoder.GetString(994646478), StringDecoder.GetString(994645753), default),
              typeof(NamedItem3), null, false, false);
        internal static readonly PropertyKey ShearDescriptor = new PropertyKey(typeof(IFlaggedElement),
         new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994646497)), StringDecoder.GetString(994648440), StringDecoder.GetString(994648342), StringDecoder.GetString(994645753), default),
               typeof(CommandDescriptor), null, false, false);
        internal static readonly PropertyKey LengthDescriptor = new PropertyKey(typeof(IFlaggedElement),
         new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994646426)), StringDecoder.GetString(994646095), StringDecoder.GetString(994646122), StringDecoder.GetString(994645991), default),
               typeof(BeamEntity), null, false, false);

        // The names other files read these keys by: the area's cover, its beam and its profile.
        internal static PropertyKey ArgSetKey => EndPointDescriptor;
        internal static PropertyKey BeamKey => LengthDescriptor;
        internal static PropertyKey ProfileKey => AngleDescriptor;
        /// <summary>
        /// SectionKey and ProfileKey return the same key, so a value set through one is read back
        /// through the other.
        /// </summary>
        internal static PropertyKey SectionKey => AngleDescriptor;

        /// <summary>
        /// Builds the panel item for LengthDescriptor with its choices from
        /// BeamEntity.GetAvailable(); RegisterDescriptors adds it last.
        /// </summary>
        internal CalcItem<BeamEntity> BuildLengthItem()
        {
            return CalcItem<BeamEntity>.GetOrCreate(false, LengthDescriptor, LengthDescriptor, 
              this, false, true, 
              BeamEntity.GetAvailable(), ColumnMode.Full, false, false, 
              false, false, true, GetContext(), 
              CaseTextSource, true, StringDecoder.GetString(994646139), ButtonStyle.Hidden, null, 
              false, null);
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override System.Collections.Generic.IEnumerable<object> GetChildObjects()
        {
            // Returns the list itself, not a copy, so a caller that changes it changes the
            // outline.
            return Elements;
        }

        internal bool IsUniform()
        {
            // Returns false only when every corner shares one cached head and one cached level;
            // any difference gives true, and so does an empty list, because its distinct head
            // count is 0.
            if (Elements.Select(b => b.GetCachedHead()).Distinct().Count() == 1) return Elements.Select(b => b.GetCachedLevel()).Distinct().Count() != 1;
            return true;
        }

        internal override void ResetLiterals()
        {
            base.ResetLiterals();
            // Only OffsetXProperty is checked; when it is absent both offsets are set to 0.0
            // together, and when it is present OffsetY stays as the base reset left it.
            if (!HasItem(EntityRelation.OffsetXProperty))
            {
                SetCalcerLiteral(EntityRelation.OffsetXProperty, false, 0.0);
                SetCalcerLiteral(EntityRelation.OffsetYProperty, false, 0.0);
            }
        }

        public override string ToString()
        {
            if (compactMode) return GetName();
            // Subtracting int.MinValue shows an instanceNumber of int.MinValue as 0 and
            // int.MinValue + 1 as 1.
            return StringDecoder.GetString(994646036) + (instanceNumber - int.MinValue).ToString() + StringDecoder.GetString(994836406);
        }

        internal override SceneObject Calculate(double dx, double dy, 
          BuildingElement factory)
        {
            // Every corner is shifted by (dx, dy) and keeps its cached head and level; a corner at
            // (2, 3) with dx 5 and dy -1 becomes (7, 2).
            WeightedEntry[] points = Elements
                .Select(corner => new WeightedEntry(corner.GetX() + dx, corner.GetY() + dy, corner.GetCachedHead(), corner.GetCachedLevel()))
                .ToArray();
            // The new element gets this element's start point, end point and rotation through
            // InvokeFactory, and MergeFrom then copies the other keyed settings onto it.
            IFlaggedElement copy = InvokeFactory(factory, 994646072, points);
            // MergeFrom is skipped when the factory returns null or this same instance.
            if (copy != null && (object)this != copy) MergeFrom(copy);
            return copy;
        }

        internal override SceneObject CalculateAt(Point2D center, 
          double angle, BuildingElement factory)
        {
            // Each corner is turned about center by angle through
            // AnnotationToolCommand.OffsetPoint, keeping its cached head and level.
            WeightedEntry[] points = Elements
                .Select(corner => (corner, AnnotationToolCommand.OffsetPoint(corner.GetX(), corner.GetY(), center, angle)))
                .Select(pair => new WeightedEntry(pair.Item2.X, pair.Item2.Y, pair.Item1.GetCachedHead(), pair.Item1.GetCachedLevel()))
                .ToArray();
            IFlaggedElement copy = InvokeFactory(factory, 994646221, points);
            if (copy != null && (object)this != copy) MergeFrom(copy);
            // The stored rotation is read as dynamic and converted to double, so a value that is
            // not numeric fails here at run time.
            double rotation = (dynamic)GetCalcerValue(EntityRelation.RotationProperty);
            // angle is in radians and rotation in degrees; each check adds or subtracts 180 once,
            // so 30 plus a quarter turn gives 120, which becomes -60, and -90 becomes 90.
            rotation += angle * 180 / Math.PI;
            if (rotation > 90) rotation -= 180;
            if (rotation <= -90) rotation += 180;
            // Written after MergeFrom, so this turned angle is the value left on the copy.
            if (copy != null) copy.SetCalcerLiteral(EntityRelation.RotationProperty, false, rotation);
            return copy;
        }

        internal override SceneObject CalculateOnSegment(Segment2D segment, BuildingElement factory)
        {
            // Each corner is mirrored across the segment and keeps its cached head and level.
            WeightedEntry[] points = Elements
                .Select(corner => (corner, AnnotationToolCommand.ProjectOntoSegment(corner.GetX(), corner.GetY(), segment)))
                .Select(pair => new WeightedEntry(pair.Item2.X, pair.Item2.Y, pair.Item1.GetCachedHead(), pair.Item1.GetCachedLevel()))
                .ToArray();
            // Same flow as Calculate, with a third factory method name and no rotation written
            // afterwards.
            IFlaggedElement copy = InvokeFactory(factory, 994646214, points);
            if (copy != null && (object)this != copy) MergeFrom(copy);
            return copy;
        }

        /// <summary>
        /// Calls a factory method, named by the string for methodNameId, with the current start
        /// point, end point and rotation, two fixed flags, an empty string and the new corner
        /// entries.
        /// </summary>
        private IFlaggedElement InvokeFactory(BuildingElement factory, int methodNameId, WeightedEntry[] points)
        {
            // The eight flags line up with the receiver and seven arguments: the two booleans and
            // the empty string are marked constant, and the receiver and points keep their
            // compile-time types.
            CSharpArgumentInfo[] arguments =
            {
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
            };
            // A new call site is created on every call, so the method is bound afresh against the
            // runtime type of factory each time.
            CallSite<Func<CallSite, BuildingElement, object, object, bool, object, bool, string, WeightedEntry[], object>> site =
                CallSite<Func<CallSite, BuildingElement, object, object, bool, object, bool, string, WeightedEntry[], object>>.Create(
                    Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(CSharpBinderFlags.None, StringDecoder.GetString(methodNameId), null, typeof(IFlaggedElement), arguments));
            object created = site.Target(site, factory, GetCalcerValue(StartPointDescriptor), GetCalcerValue(EndPointDescriptor), false, GetCalcerValue(EntityRelation.RotationProperty), true, string.Empty, points);
            // A null result passes through the cast and callers check for it; a result of any
            // other type throws InvalidCastException.
            return (IFlaggedElement)created;
        }

        internal override void MergeFrom(SceneObject target)
        {
            if (target == null) return;
            base.MergeFrom(target);
            // base.MergeFrom runs for any non-null target, but the keys below are written only
            // when the target is also an IFlaggedElement.
            if (!(target is IFlaggedElement))
            {
                return;
            }
            // For each key, a FilterContext found by FindValue writes itself to the target, and
            // without one CopyLiteral pushes the plain value; the order is end point, active,
            // shear, weight, angle, start point, then length through CopyValueTo.
            FilterContext endPointFilter = FindValue(EndPointDescriptor);
            if (endPointFilter != null) endPointFilter.WriteTo(target, EndPointDescriptor);
            else CopyLiteral(target, EndPointDescriptor, 994646235);
            FilterContext activeFilter = FindValue(ActiveDescriptor);
            if (activeFilter != null) activeFilter.WriteTo(target, ActiveDescriptor);
            else CopyLiteral(target, ActiveDescriptor, 994646252);
            FilterContext shearFilter = FindValue(ShearDescriptor);
            if (shearFilter != null) shearFilter.WriteTo(target, ShearDescriptor);
            else CopyLiteral(target, ShearDescriptor, 994646241);
            FilterContext weightFilter = FindValue(WeightDescriptor);
            if (weightFilter != null) weightFilter.WriteTo(target, WeightDescriptor);
            else CopyLiteral(target, WeightDescriptor, 994646266);
            FilterContext angleFilter = FindValue(AngleDescriptor);
            if (angleFilter != null) angleFilter.WriteTo(target, AngleDescriptor);
            else CopyLiteral(target, AngleDescriptor, 994646159);
            FilterContext startPointFilter = FindValue(StartPointDescriptor);
            if (startPointFilter != null) startPointFilter.WriteTo(target, StartPointDescriptor);
            else CopyLiteral(target, StartPointDescriptor, 994646144);
            CopyValueTo(LengthDescriptor, target);
        }

        /// <summary>
        /// A null value is not copied, so the target keeps what it had for that key; otherwise the
        /// method named by setterNameId is invoked on target with key, false and the value, as the
        /// constructor calls SetCalcerLiteral.
        /// </summary>
        private void CopyLiteral<TKey>(SceneObject target, TKey key, int setterNameId) where TKey : PropertyKey
        {
            object value = GetCalcerValue(key);
            if (value == null)
            {
                return;
            }
            CSharpArgumentInfo[] arguments =
            {
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
            };
            // The call is bound with ResultDiscarded, so any return value of the setter is
            // ignored.
            CallSite<Action<CallSite, SceneObject, TKey, bool, object>> site =
                CallSite<Action<CallSite, SceneObject, TKey, bool, object>>.Create(
                    Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(setterNameId), null, typeof(IFlaggedElement), arguments));
            site.Target(site, target, key, false, value);
        }

        protected override void RegisterDescriptors(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> b)
        {
            // Nine items are added after the base ones, in this order; b itself is only passed to
            // the base.
            base.RegisterDescriptors(b);
            AddPropertyItem(BuildAttributeView());
            AddPropertyItem(BuildPropertyView());
            AddPropertyItem(CreateChildCollection());
            AddPropertyItem(CreateParentLink());
            AddPropertyItem(BuildGridItem());
            AddPropertyItem(BuildLinkItem());
            AddPropertyItem(BuildHistoryView());
            AddPropertyItem(BuildMatrixView());
            AddPropertyItem(BuildLengthItem());
        }

        internal CalcItem<RequestHandlerBase> BuildAttributeView()
        {
            // This item alone is requested with a key-and-type pair as its second argument, and
            // its choices come from CreateFirstCaseTable.
            return CalcItem<RequestHandlerBase>.GetOrCreate(false, (StartPointDescriptor, typeof(IFlaggedElement)), StartPointDescriptor, this, false, true, GetCommand().CreateFirstCaseTable(), ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
        }

        internal CalcItem<ArgSet> BuildPropertyView()
        {
            return CalcItem<ArgSet>.GetOrCreate(false, EndPointDescriptor, EndPointDescriptor, this, false, true, GetCommand().CreateArgSetTable(), ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, true, StringDecoder.GetString(994656357), ButtonStyle.Hidden, null, false, null);
        }

        internal AlignmentProperty BuildGridItem()
        {
            // The active flag is shown as a left-aligned item with no choice list.
            return AlignmentProperty.GetOrCreate(ActiveDescriptor, ActiveDescriptor, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
        }

        internal DoublePropertyItem BuildLinkItem()
        {
            return DoublePropertyItem.GetOrCreate(WeightDescriptor, WeightDescriptor, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
        }

        internal CalcItem<CommandDescriptor> BuildHistoryView()
        {
            // Shear choices come from GetShearWallCodeItems; the three flags right after
            // ColumnMode.Full and the one before the last null are set the other way round from
            // those in BuildMatrixView.
            return CalcItem<CommandDescriptor>.GetOrCreate(false, ShearDescriptor, ShearDescriptor, this, false, true, GetCommand().GetShearWallCodeItems(), ColumnMode.Full, true, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, true, null);
        }

        internal CalcItem<NamedItem3> BuildMatrixView()
        {
            // This is the only item given a RowQueryBuilder over the command, as its last
            // argument.
            return CalcItem<NamedItem3>.GetOrCreate(false, AngleDescriptor, AngleDescriptor, this, false, true, GetCommand().ResultColumnsByCode(), ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, new AnnotationToolCommand.RowQueryBuilder(GetCommand()));
        }

        internal override bool MatchesOther(SceneObject b)
        {
            if (!(b is IFlaggedElement other))
                return false;

            // Outlines with different corner counts never match; two empty outlines fall through
            // both loops and give false.
            if (Elements.Count != other.Elements.Count) return false;
            bool matches;
            int count = Elements.Count;
            // Tries every cyclic start in the same direction: A,B,C,D matches C,D,A,B at shift 2.
            for (int shift = 0; shift < count; shift++)
            {
                matches = true;
                for (int index = 0; index < count; index++)
                {
                    if (!Elements[index].IsSameGeometry(other.Elements[WrapIndex(index + shift, count)]))
                    {
                        matches = false;
                        break;
                    }
                }
                if (matches) return true;
            }
            // Tries every cyclic start with this outline read backwards, so A,B,C,D matches
            // D,C,B,A at shift 0.
            for (int shift = 0; shift < count; shift++)
            {
                matches = true;
                for (int index = 0; index < count; index++)
                {
                    if (!Elements[count - 1 - index].IsSameGeometry(other.Elements[WrapIndex(index + shift, count)]))
                    {
                        matches = false;
                        break;
                    }
                }
                if (matches) return true;
            }
            return false;
        }

        /// <summary>
        /// Valid because callers pass a below 2 × b; with b 4, a 5 gives 1.
        /// </summary>
        private int WrapIndex(int a, int b)
        {
            return a < b ? a : a - b;
        }

        /// <summary>
        /// Left empty, so build options change nothing on this element.
        /// </summary>
        internal override void ApplyContext(BuildOptions b)
        {
        }
    }
}
