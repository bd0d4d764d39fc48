/*
 * Defines an abstract group calculator that registers itself in its command's source table when
 * constructed and exposes the placed child calculators it lays out. Derived classes supply the
 * children through EnumerateChildren. DependsOn walks from each child's level, for every story in
 * the command's ElementRules, to the group linked there, and recurses through those groups.
 * WriteAttributes uses that walk to report a group that reaches itself. LayoutRegions hands every
 * child the frame analyses from a builder, each shifted to the child's cached level.
 */
using System;
using System.Collections.Generic;
using System.Windows;

[Serializable]
internal abstract partial class GroupCalcerBase : CalcerBase
    {
        internal static readonly TypedValueNode Descriptor = new TypedValueNode(typeof(GroupCalcerBase), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994612157)), StringDecoder.GetString(994611798), string.Empty, StringDecoder.GetString(994611608), default(ValueTuple<bool, byte, byte, byte, byte>?)), AnnotationToolCommand.Standard3, null, null);
        /// <summary>
        /// Does nothing here; derived groups override it to write extra settings into the build
        /// options.
        /// </summary>
        internal virtual void ApplyExtras(BuildOptions options) { }
        /// <summary>The placed elements this group lays out on each level (null or empty when it has none).</summary>
        internal abstract IEnumerable<Dialogs.ICalcerHost> EnumerateChildren();
        /// <summary>
        /// Passes the command's key as the only host to the base, stores the label under
        /// ItemCountKey, and then adds this group to the command's source table, so every group
        /// built through this constructor is registered.
        /// </summary>
        internal GroupCalcerBase(CalcerNode context, AnnotationToolCommand command, string label) : base(context, command, new Dialogs.ICalcerHost[] { command.GetKey05() })
        {
            SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, label);
            GetCommand().GetSourceTable().DoAddValue(this);
        }
        internal virtual bool DependsOn(GroupCalcerBase other)
        {
            // Each top-level query starts with an empty visited set, so separate calls share no
            // state.
            return DependsOn(other, new HashSet<GroupCalcerBase>());
        }
        /// <summary>
        /// Depth-first search: for each child level and story, the linked group either is the
        /// target or is searched in turn. Example: A links to B and B links to A; A.DependsOn(A)
        /// marks A, finds B, marks B, finds A equal to the target and returns true.
        /// </summary>
        private bool DependsOn(GroupCalcerBase other, HashSet<GroupCalcerBase> visited)
        {
            // Reaching a group a second time ends that branch with false, so the search stops on
            // cyclic links rather than recursing without end.
            if (!visited.Add(this))
            {
                return false;
            }
            if (EnumerateChildren() != null)
            {
                // The typed foreach casts every child, so a child that is not a PlacementCalcer
                // throws InvalidCastException.
                foreach (PlacementCalcer child in EnumerateChildren())
                {
                    BuildingLevel level = child.GetValue(PlacementCalcer.ValueDescriptor);
                    foreach (StoryInfo story in GetCommand().ElementRules)
                    {
                        // The store is keyed by the current story, so the same level can resolve
                        // to a different linked group on each story.
                        KeyedValueStore store = new KeyedValueStore(new (CalcerKey, object)[] { (AnnotationToolCommand.KeyNode1, story) });
                        GroupCalcerBase linked = new ValuePair(store, level).GetValue(BuildingLevel.DynamicOperand);
                        if (linked != null)
                        {
                            if (linked == other || linked.DependsOn(other, visited))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        internal override void WriteAttributes(BuildOptions options)
        {
            base.WriteAttributes(options);
            bool hasCycle = false;
            // A group that depends on itself forms a cycle. The options are flagged, the message
            // is recorded, and Invalidate runs only in that case.
            if (DependsOn(this))
            {
                options.SetHasErrors(true);
                options.GetErrors().Add(StringDecoder.GetString(994607694));
                hasCycle = true;
            }
            if (hasCycle)
            {
                Invalidate();
            }
        }
        protected override void CollectState(Dictionary<object, Dialogs.IPropertyItem> items)
        {
            // Base items are collected first, then the label column is added.
            base.CollectState(items);
            AddPropertyItem(CreateColumn());
        }
        internal virtual void RefreshChildren()
        {
            // A null sequence means no children; otherwise this loop expects items that are all of
            // the child type, and any other item throws InvalidCastException.
            if (EnumerateChildren() == null)
            {
                return;
            }
            foreach (object child in EnumerateChildren())
            {
                ((PlacementCalcer)child).NoOpHook();
            }
        }
        /// <summary>
        /// Returns at once when there are no children; otherwise runs ComputeLayout once per
        /// analysis and child, so 2 analyses and 3 children give 6 calls.
        /// </summary>
        internal virtual void LayoutRegions(RegionBuilder2 builder)
        {
            if (EnumerateChildren() == null)
            {
                return;
            }
            foreach (FrameAnalysis analysis in builder.GetItems())
            {
                foreach (PlacementCalcer child in EnumerateChildren())
                {
                    (FrameAnalysis, double) offset = analysis.OffsetToLevel(child.GetCachedLevel());
                    child.ComputeLayout(analysis, offset.Item1, analysis.Context, offset.Item2);
                }
            }
        }
        internal AlignmentProperty CreateColumn()
        {
            // Binds the column to ItemCountKey, the same key the constructor used to store the
            // label.
            return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, (ColumnMode)0, false, false, false, false, false, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null, false, HorizontalAlignment.Left);
        }
    }
