/*
 * Declares a group of fourteen numeric default settings, and a rule that reports whether one size
 * read from a host is exactly zero. RoundingSettings defines each default as a static
 * TypedValueNode key. Its constructor sets a starting literal for each key, and RegisterChildren
 * turns each key into a spin-button numeric property item through a factory method of the same
 * shape. RuleEvaluator reads a section state, an operator and four sizes from the host by key,
 * keeping a success flag that any failed read clears. For the section kinds x, y and xy it then
 * runs three table look-ups on the first size and answers true when the third size read is exactly
 * zero.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Settings group built on KeyNames. The fourteen keys are static and shared by every instance,
/// while their starting literals are set through this instance's SetCalcerLiteral calls in the
/// constructor.
/// </summary>
[Serializable]
internal sealed class RoundingSettings : KeyNames
{
    /// <summary>
    /// Passes owner, command and name to the base unchanged, then sets one literal for each of the
    /// fourteen keys, in the order the keys are declared.
    /// </summary>
    internal RoundingSettings(CalcerOwner owner, AnnotationToolCommand command, string name) : base(owner, command, name)
    {
        // Both limit keys start at 15. These integer literals are boxed as Int32, while the two
        // rates further down are boxed as Double.
        SetCalcerLiteral(DefaultLimitA, false, (object)15);
        SetCalcerLiteral(DefaultLimitB, false, (object)15);
        // Both cap keys start at 100, again boxed as Int32.
        SetCalcerLiteral(DefaultCapA, false, (object)100);
        SetCalcerLiteral(DefaultCapB, false, (object)100);
        // The eight zero keys, A through H, all start at 0.
        SetCalcerLiteral(DefaultZeroA, false, (object)0);
        SetCalcerLiteral(DefaultZeroB, false, (object)0);
        SetCalcerLiteral(DefaultZeroC, false, (object)0);
        SetCalcerLiteral(DefaultZeroD, false, (object)0);
        SetCalcerLiteral(DefaultZeroE, false, (object)0);
        SetCalcerLiteral(DefaultZeroF, false, (object)0);
        SetCalcerLiteral(DefaultZeroG, false, (object)0);
        SetCalcerLiteral(DefaultZeroH, false, (object)0);
        // The two rate keys start at 0.06 and 0.04, so the high rate begins 0.02 above the low
        // one.
        SetCalcerLiteral(DefaultRateHigh, false, (object)0.06);
        SetCalcerLiteral(DefaultRateLow, false, (object)0.04);
    }

    /// <summary>
    /// Key for the first limit. Its CalcerDescriptor pairs the byte 12 with a string from
    /// StringDecoder in a ResourceKey, adds a second looked-up string and an empty third argument,
    /// and uses as its fourth argument the same looked-up string that every key in this class
    /// shares. It is registered under AnnotationToolCommand.Standard.
    /// </summary>
    internal static readonly TypedValueNode DefaultLimitA =
                            new TypedValueNode(
                                   typeof(RoundingSettings),
                                   new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994675574)),
                                         StringDecoder.GetString(994675499),
                                         string.Empty,
                                         StringDecoder.GetString(994764356),
                                         null),
                                   AnnotationToolCommand.Standard,
                                   null,
                                   null);


    /// <summary>
    /// Key for the second limit. It has the same layout as DefaultLimitA and differs only in its
    /// two own looked-up strings; its starting value is 15 as well.
    /// </summary>
    internal static readonly TypedValueNode DefaultLimitB =
                            new TypedValueNode(
                                   typeof(RoundingSettings),
                                   new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994675515)),
                                         StringDecoder.GetString(994675692),
                                         string.Empty,
                                         StringDecoder.GetString(994764356),
                                         null),
                                   AnnotationToolCommand.Standard,
                                   null,
                                   null);


    /// <summary>
    /// Key for the first cap. It is built like the limit keys under the Standard command, and the
    /// constructor starts it at 100.
    /// </summary>
    internal static readonly TypedValueNode DefaultCapA =
                            new TypedValueNode(
                                   typeof(RoundingSettings),
                                   new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994675705)),
                                         StringDecoder.GetString(994675602),
                                         string.Empty,
                                         StringDecoder.GetString(994764356),
                                         null),
                                   AnnotationToolCommand.Standard,
                                   null,
                                   null);


    /// <summary>
    /// Key for the second cap, shaped like DefaultCapA and also starting at 100.
    /// </summary>
    internal static readonly TypedValueNode DefaultCapB =
                            new TypedValueNode(
                                   typeof(RoundingSettings),
                                   new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994675645)),
                                         StringDecoder.GetString(994675286),
                                         string.Empty,
                                         StringDecoder.GetString(994764356),
                                         null),
                                   AnnotationToolCommand.Standard,
                                   null,
                                   null);


    /// <summary>
    /// First of the eight zero-seeded keys. They share the byte 12, the shared fourth string and
    /// the Standard command, and each differs only in its two own strings.
    /// </summary>
    internal static readonly TypedValueNode DefaultZeroA =
                            new TypedValueNode(
                                   typeof(RoundingSettings),
                                   new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994675298)),
                                         StringDecoder.GetString(994675223),
                                         string.Empty,
                                         StringDecoder.GetString(994764356),
                                         null),
                                   AnnotationToolCommand.Standard,
                                   null,
                                   null);


    /// <summary>
    /// Second zero-seeded key, laid out like DefaultZeroA.
    /// </summary>
    internal static readonly TypedValueNode DefaultZeroB =
                            new TypedValueNode(
                                   typeof(RoundingSettings),
                                   new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994675232)),
                                         StringDecoder.GetString(994675413),
                                         string.Empty,
                                         StringDecoder.GetString(994764356),
                                         null),
                                   AnnotationToolCommand.Standard,
                                   null,
                                   null);


    /// <summary>
    /// Third zero-seeded key; only its two looked-up strings set it apart.
    /// </summary>
    internal static readonly TypedValueNode DefaultZeroC =
                            new TypedValueNode(
                                   typeof(RoundingSettings),
                                   new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994675430)),
                                         StringDecoder.GetString(994675355),
                                         string.Empty,
                                         StringDecoder.GetString(994764356),
                                         null),
                                   AnnotationToolCommand.Standard,
                                   null,
                                   null);


    /// <summary>
    /// Fourth zero-seeded key, with the same descriptor shape as the others.
    /// </summary>
    internal static readonly TypedValueNode DefaultZeroD =
                            new TypedValueNode(
                                   typeof(RoundingSettings),
                                   new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994675367)),
                                         StringDecoder.GetString(994676056),
                                         string.Empty,
                                         StringDecoder.GetString(994764356),
                                         null),
                                   AnnotationToolCommand.Standard,
                                   null,
                                   null);


    /// <summary>
    /// Fifth zero-seeded key.
    /// </summary>
    internal static readonly TypedValueNode DefaultZeroE =
                            new TypedValueNode(
                                   typeof(RoundingSettings),
                                   new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994676068)),
                                         StringDecoder.GetString(994675993),
                                         string.Empty,
                                         StringDecoder.GetString(994764356),
                                         null),
                                   AnnotationToolCommand.Standard,
                                   null,
                                   null);


    /// <summary>
    /// Sixth zero-seeded key.
    /// </summary>
    internal static readonly TypedValueNode DefaultZeroF =
                            new TypedValueNode(
                                   typeof(RoundingSettings),
                                   new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994676007)),
                                         StringDecoder.GetString(994676184),
                                         string.Empty,
                                         StringDecoder.GetString(994764356),
                                         null),
                                   AnnotationToolCommand.Standard,
                                   null,
                                   null);


    /// <summary>
    /// Seventh zero-seeded key.
    /// </summary>
    internal static readonly TypedValueNode DefaultZeroG =
                            new TypedValueNode(
                                   typeof(RoundingSettings),
                                   new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994676198)),
                                         StringDecoder.GetString(994676123),
                                         string.Empty,
                                         StringDecoder.GetString(994764356),
                                         null),
                                   AnnotationToolCommand.Standard,
                                   null,
                                   null);


    /// <summary>
    /// Eighth and last zero-seeded key, still under AnnotationToolCommand.Standard.
    /// </summary>
    internal static readonly TypedValueNode DefaultZeroH =
                            new TypedValueNode(
                                   typeof(RoundingSettings),
                                   new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994676128)),
                                         StringDecoder.GetString(994675797),
                                         string.Empty,
                                         StringDecoder.GetString(994764356),
                                         null),
                                   AnnotationToolCommand.Standard,
                                   null,
                                   null);


    /// <summary>
    /// Key for the high rate. Unlike the twelve keys above, it is registered under
    /// AnnotationToolCommand.Standard2; the constructor starts it at 0.06.
    /// </summary>
    internal static readonly TypedValueNode DefaultRateHigh =
                            new TypedValueNode(
                                   typeof(RoundingSettings),
                                   new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994675810)),
                                         StringDecoder.GetString(994673624),
                                         string.Empty,
                                         StringDecoder.GetString(994764356),
                                         null),
                                   AnnotationToolCommand.Standard2,
                                   null,
                                   null);


    /// <summary>
    /// Key for the low rate. It also uses Standard2 and starts at 0.04.
    /// </summary>
    internal static readonly TypedValueNode DefaultRateLow =
                            new TypedValueNode(
                                   typeof(RoundingSettings),
                                   new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994675735)),
                                         StringDecoder.GetString(994673556),
                                         string.Empty,
                                         StringDecoder.GetString(994764356),
                                         null),
                                   AnnotationToolCommand.Standard2,
                                   null,
                                   null);

    /// <summary>
    /// Registers the base class's items first, then the fourteen numeric items in the order the
    /// keys are declared, and last the result of GetFilteredItems.
    /// </summary>
    protected override void RegisterChildren(Dictionary<object, Dialogs.IPropertyItem> items)
    {
        base.RegisterChildren(items);
        AddCalcer(CreateDefaultLimitACalc());
        AddCalcer(CreateDefaultLimitBCalc());
        AddCalcer(CreateDefaultCapACalc());
        AddCalcer(CreateDefaultCapBCalc());
        AddCalcer(CreateDefaultZeroACalc());
        AddCalcer(CreateDefaultZeroBCalc());
        AddCalcer(CreateDefaultZeroCCalc());
        AddCalcer(CreateDefaultZeroDCalc());
        AddCalcer(CreateDefaultZeroECalc());
        AddCalcer(CreateDefaultZeroFCalc());
        AddCalcer(CreateDefaultZeroGCalc());
        AddCalcer(CreateDefaultZeroHCalc());
        AddCalcer(CreateDefaultRateHighCalc());
        AddCalcer(CreateDefaultRateLowCalc());
        // The item from GetFilteredItems is added after all fourteen numeric items, so it comes
        // last in the registration order.
        AddCalcer(GetFilteredItems());
    }

    /// <summary>
    /// Builds the item for DefaultLimitA, passing the key as both of the first two arguments and
    /// this instance as owner. It asks for a numeric column and a spin button, and passes CaseTexts
    /// and a fresh GetContext() result on each call. Every Create method below passes the same
    /// arguments apart from the key, so a change meant for one setting belongs in that one method.
    /// </summary>
    internal DoublePropertyItem CreateDefaultLimitACalc()
    {
        return DoublePropertyItem.GetOrCreate(DefaultLimitA, DefaultLimitA,
                               this,
                               false,
                               true,
                               ColumnMode.Numeric,
                               false,
                               true,
                               false,
                               false,
                               true,
                               GetContext(),
                               CaseTexts,
                               ButtonStyle.Spin,
                               null,
                               false,
                               null);
    }


    /// <summary>
    /// Same argument list as CreateDefaultLimitACalc, with DefaultLimitB in both key positions.
    /// </summary>
    internal DoublePropertyItem CreateDefaultLimitBCalc()
    {
        return DoublePropertyItem.GetOrCreate(DefaultLimitB, DefaultLimitB,
                               this,
                               false,
                               true,
                               ColumnMode.Numeric,
                               false,
                               true,
                               false,
                               false,
                               true,
                               GetContext(),
                               CaseTexts,
                               ButtonStyle.Spin,
                               null,
                               false,
                               null);
    }


    /// <summary>
    /// Same argument list as CreateDefaultLimitACalc, with DefaultCapA in both key positions.
    /// </summary>
    internal DoublePropertyItem CreateDefaultCapACalc()
    {
        return DoublePropertyItem.GetOrCreate(DefaultCapA, DefaultCapA,
                               this,
                               false,
                               true,
                               ColumnMode.Numeric,
                               false,
                               true,
                               false,
                               false,
                               true,
                               GetContext(),
                               CaseTexts,
                               ButtonStyle.Spin,
                               null,
                               false,
                               null);
    }


    /// <summary>
    /// Same argument list, with DefaultCapB in both key positions.
    /// </summary>
    internal DoublePropertyItem CreateDefaultCapBCalc()
    {
        return DoublePropertyItem.GetOrCreate(DefaultCapB, DefaultCapB,
                               this,
                               false,
                               true,
                               ColumnMode.Numeric,
                               false,
                               true,
                               false,
                               false,
                               true,
                               GetContext(),
                               CaseTexts,
                               ButtonStyle.Spin,
                               null,
                               false,
                               null);
    }


    /// <summary>
    /// Same argument list, with DefaultZeroA in both key positions.
    /// </summary>
    internal DoublePropertyItem CreateDefaultZeroACalc()
    {
        return DoublePropertyItem.GetOrCreate(DefaultZeroA, DefaultZeroA,
                               this,
                               false,
                               true,
                               ColumnMode.Numeric,
                               false,
                               true,
                               false,
                               false,
                               true,
                               GetContext(),
                               CaseTexts,
                               ButtonStyle.Spin,
                               null,
                               false,
                               null);
    }


    /// <summary>
    /// Same argument list, with DefaultZeroB in both key positions.
    /// </summary>
    internal DoublePropertyItem CreateDefaultZeroBCalc()
    {
        return DoublePropertyItem.GetOrCreate(DefaultZeroB, DefaultZeroB,
                               this,
                               false,
                               true,
                               ColumnMode.Numeric,
                               false,
                               true,
                               false,
                               false,
                               true,
                               GetContext(),
                               CaseTexts,
                               ButtonStyle.Spin,
                               null,
                               false,
                               null);
    }


    /// <summary>
    /// Same argument list, with DefaultZeroC in both key positions.
    /// </summary>
    internal DoublePropertyItem CreateDefaultZeroCCalc()
    {
        return DoublePropertyItem.GetOrCreate(DefaultZeroC, DefaultZeroC,
                               this,
                               false,
                               true,
                               ColumnMode.Numeric,
                               false,
                               true,
                               false,
                               false,
                               true,
                               GetContext(),
                               CaseTexts,
                               ButtonStyle.Spin,
                               null,
                               false,
                               null);
    }


    /// <summary>
    /// Same argument list, with DefaultZeroD in both key positions.
    /// </summary>
    internal DoublePropertyItem CreateDefaultZeroDCalc()
    {
        return DoublePropertyItem.GetOrCreate(DefaultZeroD, DefaultZeroD,
                               this,
                               false,
                               true,
                               ColumnMode.Numeric,
                               false,
                               true,
                               false,
                               false,
                               true,
                               GetContext(),
                               CaseTexts,
                               ButtonStyle.Spin,
                               null,
                               false,
                               null);
    }


    /// <summary>
    /// Same argument list, with DefaultZeroE in both key positions.
    /// </summary>
    internal DoublePropertyItem CreateDefaultZeroECalc()
    {
        return DoublePropertyItem.GetOrCreate(DefaultZeroE, DefaultZeroE,
                               this,
                               false,
                               true,
                               ColumnMode.Numeric,
                               false,
                               true,
                               false,
                               false,
                               true,
                               GetContext(),
                               CaseTexts,
                               ButtonStyle.Spin,
                               null,
                               false,
                               null);
    }


    /// <summary>
    /// Same argument list, with DefaultZeroF in both key positions.
    /// </summary>
    internal DoublePropertyItem CreateDefaultZeroFCalc()
    {
        return DoublePropertyItem.GetOrCreate(DefaultZeroF, DefaultZeroF,
                               this,
                               false,
                               true,
                               ColumnMode.Numeric,
                               false,
                               true,
                               false,
                               false,
                               true,
                               GetContext(),
                               CaseTexts,
                               ButtonStyle.Spin,
                               null,
                               false,
                               null);
    }


    /// <summary>
    /// Same argument list, with DefaultZeroG in both key positions.
    /// </summary>
    internal DoublePropertyItem CreateDefaultZeroGCalc()
    {
        return DoublePropertyItem.GetOrCreate(DefaultZeroG, DefaultZeroG,
                               this,
                               false,
                               true,
                               ColumnMode.Numeric,
                               false,
                               true,
                               false,
                               false,
                               true,
                               GetContext(),
                               CaseTexts,
                               ButtonStyle.Spin,
                               null,
                               false,
                               null);
    }


    /// <summary>
    /// Same argument list, with DefaultZeroH in both key positions.
    /// </summary>
    internal DoublePropertyItem CreateDefaultZeroHCalc()
    {
        return DoublePropertyItem.GetOrCreate(DefaultZeroH, DefaultZeroH,
                               this,
                               false,
                               true,
                               ColumnMode.Numeric,
                               false,
                               true,
                               false,
                               false,
                               true,
                               GetContext(),
                               CaseTexts,
                               ButtonStyle.Spin,
                               null,
                               false,
                               null);
    }


    /// <summary>
    /// Same argument list, with DefaultRateHigh in both key positions; the item type is
    /// DoublePropertyItem even though the key uses the Standard2 command.
    /// </summary>
    internal DoublePropertyItem CreateDefaultRateHighCalc()
    {
        return DoublePropertyItem.GetOrCreate(DefaultRateHigh, DefaultRateHigh,
                               this,
                               false,
                               true,
                               ColumnMode.Numeric,
                               false,
                               true,
                               false,
                               false,
                               true,
                               GetContext(),
                               CaseTexts,
                               ButtonStyle.Spin,
                               null,
                               false,
                               null);
    }


    /// <summary>
    /// Same argument list, with DefaultRateLow in both key positions.
    /// </summary>
    internal DoublePropertyItem CreateDefaultRateLowCalc()
    {
        return DoublePropertyItem.GetOrCreate(DefaultRateLow, DefaultRateLow,
                               this,
                               false,
                               true,
                               ColumnMode.Numeric,
                               false,
                               true,
                               false,
                               false,
                               true,
                               GetContext(),
                               CaseTexts,
                               ButtonStyle.Spin,
                               null,
                               false,
                               null);
    }

    /// <summary>
    /// Overrides the base node factory by returning the default value of ValueKind, so this method
    /// builds no node from the fourteen settings.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal override ValueKind CreateValueNode()
    {

        return default(ValueKind);
    }
}

/// <summary>
/// Rule whose boolean answer goes out through result. The return value reports whether every host
/// read succeeded, except on the zero path, which returns true outright.
/// </summary>
[Serializable]
internal sealed class RuleEvaluator : CalcerRuleBase
{
    /// <summary>
    /// Binding-site cache given at construction and kept for the life of the rule.
    /// </summary>
    protected readonly BindingSiteCache Context;
    /// <summary>
    /// Hands owner and key to the base together with false and a string from StringDecoder, then
    /// stores the cache.
    /// </summary>
    internal RuleEvaluator(CalcerOwner owner, CalcerKey key,
        BindingSiteCache context) : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        Context = context;
    }

    /// <summary>
    /// Reads six values from the host by key, converts each from dynamic, and then branches on the
    /// section kind.
    /// </summary>
    internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object result)
    {

        double value;
        // Starts true. Each failed read clears it, but reading goes on, so every key is still
        // tried and the last statement can report any failure.
        bool success = true;

        // The as cast gives null for a host that is not a ValuePair, which skips the First and
        // Second calls.
        ValuePair pair = host as ValuePair;

        if (pair != null)
        {
            pair.First();
            pair.Second();
        }

        SectionState state;
        double flag;
        dynamic stateValue;
        if (!host.TryGetValue2(BindingSiteCache.baseCalcerKey, out stateValue))
        {
            success = false;
        }

        // The dynamic conversion runs whether or not the read above succeeded. If the value left
        // in stateValue cannot convert to SectionState, a runtime binder exception is thrown
        // instead of success simply being cleared.
        state = stateValue;

        dynamic operatorValue;
        if (!host.TryGetValue2(NamedItem3.CalcValueKey, out operatorValue))
        {
            success = false;
        }

        // The operator value goes through the same dynamic conversion, this time to OperatorKind.
        OperatorKind operatorKind = operatorValue;

        // BindingSiteCache's four sizes in the order its ArithmeticSiteGroup reads them (first named size, spacing, cover, count):
        // the profile size (the table look-ups), the spacing, the cover that this "Covered" key tests for zero, and the count.
        dynamic rawValue;
        if (!host.TryGetValue2(BindingSiteCache.depthKey, out rawValue))
        {
            success = false;
        }

        // This first size is the only value passed to the StepTables look-ups below.
        value = rawValue;

        dynamic rawLimit;
        if (!host.TryGetValue2(BindingSiteCache.flangeThicknessKey, out rawLimit))
        {
            success = false;
        }

        // The second size is converted to double like the others.
        double limit = rawLimit;

        dynamic rawFlag;
        if (!host.TryGetValue2(BindingSiteCache.stemThicknessKey, out rawFlag))
        {
            success = false;
        }

        // The third size is the one the switch cases test with an exact comparison to 0.
        flag = rawFlag;

        dynamic rawRate;
        if (!host.TryGetValue2(BindingSiteCache.topWidthKey, out rawRate))
        {
            success = false;
        }

        // The fourth size is the last read; after it, success reflects all six reads.
        double rate = rawRate;

        // Section kinds other than x, y and xy match no case and go straight to the false result
        // below.
        switch (state.Kind)
        {
            // Kind x runs the look-ups for components w, c and h, in that order, on the first
            // size. An exception from any look-up leaves the method before result is set.
            case SectionKind.x:
                {
                    StepTables.LookupValue(SectionKind.x,
                        ComponentIndex.w,
                        value);
                    StepTables.LookupValue(SectionKind.x,
                        ComponentIndex.c,
                        value);
                    StepTables.LookupValue(SectionKind.x,
                        ComponentIndex.h,
                        value);
                    // Exact comparison: 0.0 and -0.0 pass, while 0.001 does not. For example, with
                    // kind x and a third size of 0, result is true and the method returns true
                    // even if, say, the topWidth read had failed and cleared success.
                    if (flag == 0)
                    {
                        result = true;

                        return true;
                    }
                }
                break;
            // Kind y follows the same steps as x, with SectionKind.y passed to each look-up.
            case SectionKind.y:
                {
                    StepTables.LookupValue(SectionKind.y,
                        ComponentIndex.w,
                        value);
                    StepTables.LookupValue(SectionKind.y,
                        ComponentIndex.c,
                        value);
                    StepTables.LookupValue(SectionKind.y,
                        ComponentIndex.h,
                        value);
                    // The same exact zero test as in case x; a zero third size returns true
                    // whatever success holds.
                    if (flag == 0)
                    {
                        result = true;

                        return true;
                    }
                }
                break;
            // Kind xy again runs the three look-ups and the zero test, with SectionKind.xy.
            case SectionKind.xy:
                {
                    StepTables.LookupValue(SectionKind.xy,
                        ComponentIndex.w,
                        value);
                    StepTables.LookupValue(SectionKind.xy,
                        ComponentIndex.c,
                        value);
                    StepTables.LookupValue(SectionKind.xy,
                        ComponentIndex.h,
                        value);
                    if (flag == 0)
                    {
                        result = true;

                        return true;
                    }
                }
                break;
        }

        // Reached for a nonzero third size or any other section kind. For example, kind y with a
        // third size of 12 gives result false, and the method returns true if all six reads
        // succeeded or false if any failed.
        result = false;

        return success;
    }
}
