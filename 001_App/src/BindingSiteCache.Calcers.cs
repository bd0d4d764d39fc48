/*
 * Builds the editor items that BindingSiteCache exposes for its keys. Each Evaluate or Create
 * method passes a key, this instance, DefaultFlag, the result of GetBindingInfo and CaseTextSource
 * to a GetOrCreate factory and returns what that factory gives back. EvaluateDouble takes its
 * choices from the Kind of the value stored under baseCalcerKey, so that value must be set and
 * convertible to SectionState before it runs. RefreshValues fills calcerList once with fifteen
 * fixed CalcerKeys2 entries. EnumerateChildren hands out that list, or an empty array until
 * RefreshValues has run.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;

internal sealed partial class BindingSiteCache : EvaluatorBase
{
    /// <summary>
    /// Builds the double-valued item bound to depthKey. Its option list comes from
    /// StepTables.SelectFirstColumn applied to the Kind of the current baseCalcerKey value, so the
    /// options depend on that value at the moment of the call.
    /// </summary>
    internal CalcItem<System.Double> EvaluateDouble()
    {
        // The six locals fill the first six GetOrCreate arguments by position. Their names only
        // label those slots, so renaming them changes nothing, but reordering them would.
        bool HiddeIfSourceBindingFaild = false;

        TypedValueNode SourceBinding = depthKey;

        // Source and target are the same key, depthKey.
        TypedValueNode TargetBinding = depthKey;

        BindingSiteCache TargetEntityi = this;

        bool isActive = DefaultFlag;

        bool ResolveMemberExpressionToRightBindingType = true;

        // The value passes through dynamic before the SectionState cast. If GetCalcerValue returns
        // something that cannot become a SectionState, the failure is a runtime exception here
        // rather than a compile error. The arguments from ColumnMode.Auto onward match those in
        // EvaluateTuple, including the same string id.
        return CalcItem<System.Double>.GetOrCreate
        (HiddeIfSourceBindingFaild, SourceBinding, TargetBinding, TargetEntityi
        , isActive, ResolveMemberExpressionToRightBindingType,
        StepTables.SelectFirstColumn(((SectionState)(dynamic)GetCalcerValue(baseCalcerKey)).Kind)
         , ColumnMode.Auto, false, false
        , false, false, false, GetBindingInfo(), CaseTextSource
        , false, StringDecoder.GetString(994812518)
        , ButtonStyle.Compact, null, false, null);
    }

    /// <summary>
    /// Builds the SectionState item whose target is baseCalcerKey. EvaluateDouble reads that same
    /// key to pick its options.
    /// </summary>
    internal CalcItem<SectionState> EvaluateTuple()
    {
        // The source here is a tuple that pairs 1 with baseCalcerKey rather than a single node.
        // The target is baseCalcerKey itself, and the choices come from
        // SectionState.GetOptions.
        return CalcItem<SectionState>.GetOrCreate(
        false,
        new System.ValueTuple<int, CalcerKey>

        (1, baseCalcerKey)

        , baseCalcerKey, this, DefaultFlag, true,
        SectionState.GetOptions()
         , ColumnMode.Auto, false, false
        , false, false, false, GetBindingInfo(), CaseTextSource
        , false, StringDecoder.GetString(994812518)
        , ButtonStyle.Compact, null, false, null);
    }

    /// <summary>
    /// Builds the double property item for flangeThicknessKey, which is both source and target.
    /// CreateSecondCalcer and CreateThirdCalcer pass an identical argument list with only the key
    /// changed, so keep all three in step when changing one.
    /// </summary>
    internal DoublePropertyItem CreateFirstCalcer()
    {
        return DoublePropertyItem.GetOrCreate(flangeThicknessKey, flangeThicknessKey, this, DefaultFlag, true
         , ColumnMode.Auto, false, false
        , false, false, true, GetBindingInfo()
        , CaseTextSource, ButtonStyle.Compact, null, false, null);
    }

    /// <summary>
    /// Same arguments as CreateFirstCalcer, keyed on stemThicknessKey.
    /// </summary>
    internal DoublePropertyItem CreateSecondCalcer()
    {
        return DoublePropertyItem.GetOrCreate(stemThicknessKey,
                          stemThicknessKey,

                          this,

                          DefaultFlag,

                          true,

                          ColumnMode.Auto,

                          false,

                          false,

                          false,

                          false,

                          true,

                          GetBindingInfo(),

                          CaseTextSource,

                          ButtonStyle.Compact,

                          null,

                          false,

                          null);
    }

    /// <summary>
    /// Same arguments as CreateFirstCalcer, keyed on topWidthKey.
    /// </summary>
    internal DoublePropertyItem CreateThirdCalcer()
    {
        return DoublePropertyItem.GetOrCreate(topWidthKey,
                          topWidthKey,

                          this,

                          DefaultFlag,

                          true,

                          ColumnMode.Auto,

                          false,

                          false,

                          false,

                          false,

                          true,

                          GetBindingInfo(),

                          CaseTextSource,

                          ButtonStyle.Compact,

                          null,

                          false,

                          null);
    }

    /// <summary>
    /// Builds an AlignmentProperty for tensionModifierKey. Unlike the three double items, its
    /// eighth and ninth arguments are true rather than false. Two extra arguments follow the shared
    /// list: false and HorizontalAlignment.Left.
    /// </summary>
    internal AlignmentProperty CreateAxisCalcer()
    {
        return AlignmentProperty.GetOrCreate(tensionModifierKey,
                          tensionModifierKey,

                          this,

                          DefaultFlag,

                          true,

                          ColumnMode.Auto,

                          false,

                          true,

                          true,

                          false,

                          true,

                          GetBindingInfo(),

                          CaseTextSource,

                          ButtonStyle.Compact,

                          null,

                          false,

                          null,

                          false,

                          System.Windows.HorizontalAlignment.Left);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Collections.Generic.IEnumerable<Dialogs.ICalcerHost> EnumerateChildren()
    {
        // calcerList stays null until RefreshValues has run.
        if (calcerList is null)
        {
            // Before that, callers get a new empty array on each call instead of null, so they can
            // enumerate without a null check.
            return new Dialogs.ICalcerHost[] { };
        }
        else
        {
            // Returns the stored list itself, so every call after RefreshValues yields the same
            // instance.
            return calcerList;
        }
    }

    /// <summary>
    /// Builds the fifteen child entries on the first call only. Later calls find calcerList set and
    /// do nothing, so the literals set here are never recomputed.
    /// </summary>
    internal override void RefreshValues()
    {
        {
            // This null check is what limits the build to one pass. If calcerList were ever reset
            // to null, the next call would rebuild it with fresh CalcerKeys2 instances.
            if (calcerList == null)
            {
                // This entry is the only one with zero in all three numeric literals: colorKey is 0,
                // and lowLiteral and unitWeightKey are 0d.
                CalcerKeys2 noLabel = new CalcerKeys2
               (this, GetBindingInfo());
                // Each entry's ItemCountKey gets a decoded string, and all fifteen entries use
                // different string ids.
                noLabel.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(994800054));
                noLabel.SetCalcerLiteral(colorKey, true, 0);
                // The numeric values are written as double literals (0d rather than 0), while colorKey
                // takes an int. Changing a literal's type changes the boxed value stored.
                noLabel.SetCalcerLiteral(lowLiteral, true, 0d);
                noLabel.SetCalcerLiteral(unitWeightKey, true, 0d);

                // The six single entries all set colorKey to 1. Between them they cover the six pairs
                // of lowLiteral in {-0.5, 0.5} and unitWeightKey in {0.5, 0, -0.5}. No two share a pair.
                CalcerKeys2 single1 = new CalcerKeys2
              (this, GetBindingInfo());
                // Every entry follows the same pattern: a new CalcerKeys2 over this and a fresh
                // GetBindingInfo() result, then four SetCalcerLiteral calls, each with true as the
                // second argument.
                single1.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995041876));
                single1.SetCalcerLiteral(colorKey, true, 1);
                single1.SetCalcerLiteral(lowLiteral, true, -0.5);
                single1.SetCalcerLiteral(unitWeightKey, true, 0.5);

                CalcerKeys2 single2 = new CalcerKeys2
              (this, GetBindingInfo());
                single2.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995041902));
                single2.SetCalcerLiteral(colorKey, true, 1);
                single2.SetCalcerLiteral(lowLiteral, true, 0.5);
                single2.SetCalcerLiteral(unitWeightKey, true, 0.5);

                CalcerKeys2 single3 = new CalcerKeys2
              (this, GetBindingInfo());
                single3.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995041888));
                single3.SetCalcerLiteral(colorKey, true, 1);
                single3.SetCalcerLiteral(lowLiteral, true, -0.5);
                single3.SetCalcerLiteral(unitWeightKey, true, 0d);

                CalcerKeys2 single4 = new CalcerKeys2
              (this, GetBindingInfo());
                single4.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995041914));
                single4.SetCalcerLiteral(colorKey, true, 1);
                single4.SetCalcerLiteral(lowLiteral, true, 0.5);
                single4.SetCalcerLiteral(unitWeightKey, true, 0d);

                CalcerKeys2 single5 = new CalcerKeys2
              (this, GetBindingInfo());
                single5.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995041804));
                single5.SetCalcerLiteral(colorKey, true, 1);
                single5.SetCalcerLiteral(lowLiteral, true, -0.5);
                single5.SetCalcerLiteral(unitWeightKey, true, -0.5);

                CalcerKeys2 single6 = new CalcerKeys2
              (this, GetBindingInfo());
                single6.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995041798));
                single6.SetCalcerLiteral(colorKey, true, 1);
                single6.SetCalcerLiteral(lowLiteral, true, 0.5);
                single6.SetCalcerLiteral(unitWeightKey, true, -0.5);

                // The eight double entries set colorKey to 2. They cover lowLiteral in {-0.5, 0, 0.5}
                // and unitWeightKey in {0.5, 0, -0.5}. The pair (0, 0) never appears, which leaves eight of
                // the nine combinations.
                CalcerKeys2 double1 = new CalcerKeys2
              (this, GetBindingInfo());
                // Only the double group mixes lowLiteral 0 with a nonzero unitWeightKey. For
                // example, double2 holds (0, 0.5) and double7 holds (0, -0.5), while every single
                // entry uses plus or minus 0.5 for lowLiteral.
                double1.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995041816));
                double1.SetCalcerLiteral(colorKey, true, 2);
                double1.SetCalcerLiteral(lowLiteral, true, -0.5);
                double1.SetCalcerLiteral(unitWeightKey, true, 0.5);

                CalcerKeys2 double2 = new CalcerKeys2
              (this, GetBindingInfo());
                double2.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995041810));
                double2.SetCalcerLiteral(colorKey, true, 2);
                double2.SetCalcerLiteral(lowLiteral, true, 0d);
                double2.SetCalcerLiteral(unitWeightKey, true, 0.5);

                CalcerKeys2 double3 = new CalcerKeys2
              (this, GetBindingInfo());
                double3.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995041828));
                double3.SetCalcerLiteral(colorKey, true, 2);
                double3.SetCalcerLiteral(lowLiteral, true, 0.5);
                double3.SetCalcerLiteral(unitWeightKey, true, 0.5);

                CalcerKeys2 double4 = new CalcerKeys2
              (this, GetBindingInfo());
                double4.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995041854));
                double4.SetCalcerLiteral(colorKey, true, 2);
                double4.SetCalcerLiteral(lowLiteral, true, -0.5);
                double4.SetCalcerLiteral(unitWeightKey, true, 0d);

                CalcerKeys2 double5 = new CalcerKeys2
              (this, GetBindingInfo());
                double5.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995041840));
                double5.SetCalcerLiteral(colorKey, true, 2);
                double5.SetCalcerLiteral(lowLiteral, true, 0.5);
                double5.SetCalcerLiteral(unitWeightKey, true, 0d);

                CalcerKeys2 double6 = new CalcerKeys2
              (this, GetBindingInfo());
                double6.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995041994));
                double6.SetCalcerLiteral(colorKey, true, 2);
                double6.SetCalcerLiteral(lowLiteral, true, -0.5);
                double6.SetCalcerLiteral(unitWeightKey, true, -0.5);

                CalcerKeys2 double7 = new CalcerKeys2
              (this, GetBindingInfo());
                double7.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995042012));
                double7.SetCalcerLiteral(colorKey, true, 2);
                double7.SetCalcerLiteral(lowLiteral, true, 0d);
                double7.SetCalcerLiteral(unitWeightKey, true, -0.5);

                CalcerKeys2 double8 = new CalcerKeys2
       (this, GetBindingInfo());
                double8.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995042006));
                double8.SetCalcerLiteral(colorKey, true, 2);
                double8.SetCalcerLiteral(lowLiteral, true, 0.5);
                double8.SetCalcerLiteral(unitWeightKey, true, -0.5);

                // The array order differs from the order of construction. In both groups, the four
                // entries with both values nonzero come first, as (lowLiteral, unitWeightKey) in
                // the order (-0.5, 0.5), (0.5, 0.5), (0.5, -0.5), (-0.5, -0.5). The entries
                // containing a zero follow: single3 (-0.5, 0) before single4 (0.5, 0), then for
                // doubles double2 (0, 0.5), double7 (0, -0.5), double4 (-0.5, 0) and double5 (0.5,
                // 0). EnumerateChildren yields them in this array order.
                calcerList =
                new CalcerList<Dialogs.ICalcerHost>(this, false, new Dialogs.ICalcerHost[] { noLabel, single1,
               single2, single6, single5, single3, single4, double1, double3, double8, double6,
               double2, double7, double4, double5 });
            }
        }
    }
}
#pragma warning restore 1591
