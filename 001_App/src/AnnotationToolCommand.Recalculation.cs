/*
 * Validates this command and recalculates placement and stress state for every frame analysis that
 * a RegionBuilder2 supplies. Validate2 runs the base checks, then the calc rules, the element
 * rules and the item linking, with a flag that blocks re-entry. RecalculateAll can rebuild steps,
 * paths, grids and processors in a fixed order, then runs each analysis in parallel and refreshes
 * every point's level and current state. ApplyBindings does the same refresh for chosen objects
 * only, and it queues them while a BeginBatch/EndBatch bracket is open. Element rules are applied
 * through cached dynamic call sites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;

internal sealed partial class AnnotationToolCommand : EntityBase
{
    /// <summary>
    /// Created on first use by ApplyRuleToElement and then reused for every call; one site per
    /// decoded member name.
    /// </summary>
    private static CallSite<Action<CallSite, CalcerKeys2, CalcerKey, bool, object>> storedValueSite;
    private static CallSite<Action<CallSite, CalcerKeys2, CalcerKey, bool, object>> defaultValueSite;

    private void ReportIfAnyFlagged(BuildOptions options)
    {
        // Checks 24 members; evaluation stops at the first that reports verified, so the error is
        // added once however many are flagged.
        if (inventoryC.IsVerified() || frameRule.IsVerified() || beamRule.IsVerified() || columnRule.IsVerified() || wallRule.IsVerified()
            || slabRule.IsVerified() || braceRule.IsVerified() || loadCaseRule.IsVerified() || pierRule.IsVerified() || spanRule.IsVerified()
            || nodeSet.IsVerified() || jointSet.IsVerified() || areaSet.IsVerified() || frameSet.IsVerified()
            || highGradeSet.IsVerified() || materialRule.IsVerified() || engineHost.IsVerified()
            || tendonRule.IsVerified() || cableRule.IsVerified() || primaryFlag.IsVerified() || gridRule.IsVerified()
            || primaryChoice.IsVerified() || hingeRule.IsVerified() || supportRule.IsVerified())
        {
            options.GetErrors().Add(StringDecoder.GetString(994724964));
            options.SetHasErrors(true);
        }
    }

    private void PreValidate(BuildOptions options)
    {
    }

    private void PostValidate(BuildOptions options)
    {
    }

    private void NotifyProcessors(BuildOptions options)
    {
        // Runs in the stored order of Processors, not the dependency order that RecalculateAll
        // sorts into.
        foreach (GroupCalcerBase processor in Processors)
        {
            processor.ApplyExtras(options);
        }
    }

    public static IEnumerable<IEnumerable<T>> ChunkSequence<T>(IEnumerable<T> items, int size)
    {
        ChunkState<T> state = new ChunkState<T>();
        state.Items = items;
        state.ChunkSize = size;
        // A zero size returns one empty chunk instead of calling GetChunkAt.
        if (state.ChunkSize != 0)
        {
            // SelectMany hands each element and its index to GetChunkAt and flattens whatever
            // chunks it returns.
            return state.Items.SelectMany(new Func<T, int, IEnumerable<IEnumerable<T>>>(state.GetChunkAt));
        }
        return new T[][] { new T[0] };
    }

    private void CheckItemCount(string name, IEnumerable<object> items, BuildOptions options, int min, int max)
    {
        // Both bounds are inclusive: with min 1 and max 3, a count of 0 or 4 adds the error and a
        // count of 2 passes.
        if (items.Count() < min || items.Count() > max)
        {
            options.GetErrors().Add(StringDecoder.GetString(994724871) + name + StringDecoder.GetString(994724886));
            options.SetHasErrors(true);
        }
    }

    internal override void Validate2(BuildOptions options)
    {
        // Re-entry guard: a nested Validate2 call made while the steps below run returns at once,
        // so each step runs only once per outer call.
        if (isDirty)
        {
            return;
        }
        isDirty = true;
        base.Validate2(options);
        ApplyCalcRules(options);
        ValidateElementRules(options);
        LinkRelatedItems(options);
        isDirty = false;
    }

    internal void BeginBatch()
    {
        // While set, ApplyBindings only queues its objects, and EndBatch applies them.
        isBusy = true;
    }

    internal void EndBatch(RegionBuilder2 builder)
    {
        isBusy = false;
        // Clears the flag first so that this call does the work instead of queuing again; ToArray
        // takes a snapshot before the list is replaced.
        ApplyBindings(builder, pendingDependencies.ToArray());
        pendingDependencies = new List<SceneObject>();
    }

    internal void ApplyBindings(RegionBuilder2 builder, IEnumerable<SceneObject> objects)
    {
        if (pendingDependencies == null)
        {
            pendingDependencies = new List<SceneObject>();
        }
        if (isBusy)
        {
            foreach (SceneObject item in objects)
            {
                pendingDependencies.Add(item);
            }
            return;
        }

        foreach (FrameAnalysis analysis in builder.GetItems())
        {
            object[] targets = analysis.Spec.GetChildrenCache();
            for (int index = 0; index < targets.Length; index++)
            {
                // A new filter for each target, so the predicate cached in it serves only this
                // Where.
                ElementFilter filter = new ElementFilter();
                filter.target = (BuildingElement)targets[index];
                // An object that matches several targets has its nodes placed once for each match.
                foreach (SceneObject item in objects.Where(filter.predicate ?? (filter.predicate = new Func<SceneObject, bool>(filter.IsTarget))))
                {
                    foreach (PlacementCalcer point in item.GetNodes())
                    {
                        ApplyLevel(analysis, point);
                    }
                }
            }
        }
        // Binding sources are placed in every analysis, whether or not any object matched.
        foreach (ArgumentInfo source in BindingSources)
        {
            foreach (FrameAnalysis analysis in builder.GetItems())
            {
                foreach (PlacementCalcer point in source.GetNodes())
                {
                    ApplyLevel(analysis, point);
                }
            }
        }
        // Current states are refreshed only after every point has its level, because
        // UpdateCurrentState reads each key's level through GetCachedHead.
        foreach (FrameAnalysis analysis in builder.GetItems())
        {
            foreach (KeyValuePair<PlacementCalcer, SpatialPoint> entry in analysis.BaseStates)
            {
                UpdateCurrentState(analysis, entry);
            }
        }
    }

    internal void RecalculateAll(RegionBuilder2 builder, bool rebuild, bool force)
    {
        // Without force, nothing is recalculated while the main window is in a sub-dialog, unless
        // that sub-dialog is the grid or the dwg one.
        if (!force && PrilaFens.WinMain.IsInSubDialogs && !PrilaFens.WinMain.IsInSubDialogOfGrid && !PrilaFens.WinMain.IsInSubDialogOfDwg)
        {
            return;
        }

        if (rebuild)
        {
            // Sorts a copy, so OrderedSteps keeps its own order.
            List<ColumnDrawingBase> steps = new List<ColumnDrawingBase>(OrderedSteps);
            steps.Sort(new SortableItemComparer());
            foreach (ColumnDrawingBase step in steps)
            {
                // Child layout runs before closed paths, final steps and grids are built, and each
                // phase works on the results of the one before it.
                step.LayoutChildren(builder);
            }
            foreach (FrameAnalysis analysis in builder.GetItems())
            {
                foreach (List<ContourPath> paths in analysis.SampleGroups.Values)
                {
                    foreach (ContourPath path in paths)
                    {
                        path.BuildClosedPaths();
                    }
                }
            }
            foreach (BlockSource step in FinalSteps)
            {
                step.UpdateLayout(builder);
            }
            foreach (FrameAnalysis analysis in builder.GetItems())
            {
                analysis.BuildGrids();
            }

            List<GroupCalcerBase> processors = new List<GroupCalcerBase>(Processors);
            processors.Sort(new DependencyComparer());
            // Every processor refreshes its children before any processor lays out regions.
            foreach (GroupCalcerBase processor in processors)
            {
                processor.RefreshChildren();
            }
            foreach (GroupCalcerBase processor in processors)
            {
                processor.LayoutRegions(builder);
                foreach (FrameAnalysis analysis in builder.GetItems())
                {
                    // Keys are compared by reference with the processor, so only points hosted by
                    // this processor are refreshed right after its layout.
                    foreach (KeyValuePair<PlacementCalcer, SpatialPoint> entry in analysis.BaseStates.Where(pair => (object)pair.Key.GetHost() == (object)processor))
                    {
                        UpdateCurrentState(analysis, entry);
                    }
                }
            }
        }

        foreach (BuildingElement container in Containers)
        {
            foreach (SceneObject item in container.GetChildren())
            {
                // The cast throws if a node is not a PlacementCalcer.
                foreach (object point in item.GetNodes())
                {
                    ((PlacementCalcer)point).NoOpHook();
                }
            }
        }
        foreach (ArgumentInfo source in BindingSources)
        {
            foreach (object point in source.GetNodes())
            {
                ((PlacementCalcer)point).NoOpHook();
            }
        }

        // The delegate is stored in a static field on first use, and the analyses are processed at
        // the same time on worker threads.
        Parallel.ForEach(builder.GetItems(), DelegateCache.ActionOnTarget ?? (DelegateCache.ActionOnTarget = new Action<FrameAnalysis>(DelegateCache.Instance.ProcessChildren)));

        // These levels and the states below are set only after Parallel.ForEach returns, so they
        // see the finished parallel work.
        foreach (ArgumentInfo source in BindingSources)
        {
            foreach (FrameAnalysis analysis in builder.GetItems())
            {
                foreach (PlacementCalcer point in source.GetNodes())
                {
                    ApplyLevel(analysis, point);
                }
            }
        }
        foreach (FrameAnalysis analysis in builder.GetItems())
        {
            foreach (KeyValuePair<PlacementCalcer, SpatialPoint> entry in analysis.BaseStates)
            {
                UpdateCurrentState(analysis, entry);
            }
        }
    }

    private static void ApplyLevel(FrameAnalysis analysis, PlacementCalcer point)
    {
        // The point's cached level offset is turned by the analysis into a level and a second
        // value, and both go to ComputeLayout with the level's Context.
        int offset = point.GetCachedLevel();
        var located = analysis.OffsetToLevel(offset);
        point.ComputeLayout(analysis, located.Item1, located.Item1.Context, located.Item2);
    }

    private static void UpdateCurrentState(FrameAnalysis analysis, KeyValuePair<PlacementCalcer, SpatialPoint> entry)
    {
        // Owner, Start and End are carried over from the base state; the stress state is solved
        // again by End at the point's current head level and coordinates.
        BuildingLevel level = entry.Key.GetCachedHead();
        SpatialPoint state = entry.Value;
        // Only the CurrentStates entry is replaced; BaseStates is left unchanged, so repeated
        // calls always start from the same base.
        analysis.CurrentStates[entry.Key] = new SpatialPoint(state.Owner, state.End.SolveStressState(level, state.X, state.Y, state.Z), level, entry.Key.GetCachedLevel(), entry.Key.GetHost(), state.Start, state.End);
    }

    private void ValidateElementRules(BuildOptions options)
    {
        // ElementRules are applied to the calc cells of both the primary key's rule groups and its
        // owner groups.
        foreach (FilterContext context in GetPrimaryKey().GetRuleGroups())
        {
            foreach (StoryInfo rule in ElementRules)
            {
                ApplyRuleToElement(rule, context.GetCalcCell());
            }
        }
        foreach (FilterContext context in GetPrimaryKey().GetOwnerGroups())
        {
            foreach (StoryInfo rule in ElementRules)
            {
                ApplyRuleToElement(rule, context.GetCalcCell());
            }
        }
        // ElementChecks use this object's own rule groups, and only checks whose
        // dje_zAJR4CMYNNAM2DF2_ejd is null are applied.
        foreach (FilterContext context in GetRuleGroups())
        {
            foreach (CheckTarget check in ElementChecks)
            {
                if (check.dje_zAJR4CMYNNAM2DF2_ejd == null)
                {
                    ApplyRuleToElement(check, context.GetCalcCell());
                }
            }
        }
    }

    private void ApplyRuleToElement(CalcerKeys2 rule, CalcerKey element)
    {
        // Nothing is invoked for an element the rule reports as empty.
        if (rule.IsEmpty(element))
        {
            return;
        }
        object value;
        // A value the rule already holds is passed on; otherwise the element's DefaultValue is used
        // as the default.
        if (rule.TryGetValue2(element, out value))
        {
            if (storedValueSite == null)
            {
                storedValueSite = CreateInvokeSite(StringDecoder.GetString(994724899));
            }
            // The bool argument is always the constant false; the member to call is chosen at run
            // time from the runtime type of value.
            storedValueSite.Target(storedValueSite, rule, element, false, value);
            return;
        }
        if (defaultValueSite == null)
        {
            defaultValueSite = CreateInvokeSite(StringDecoder.GetString(994724916));
        }
        defaultValueSite.Target(defaultValueSite, rule, element, false, element.DefaultValue);
    }

    private static CallSite<Action<CallSite, CalcerKeys2, CalcerKey, bool, object>> CreateInvokeSite(string memberName)
    {
        // One entry for each argument after the call site: rule and element bind by their static
        // types, the bool is a compile-time constant, and value binds by its runtime type.
        CSharpArgumentInfo[] arguments = new CSharpArgumentInfo[]
        {
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
        };
        // The result is discarded, no generic type arguments are given, and member access is
        // checked as if called from AnnotationToolCommand.
        return CallSite<Action<CallSite, CalcerKeys2, CalcerKey, bool, object>>.Create(
            Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, memberName, null, typeof(AnnotationToolCommand), arguments));
    }
}
