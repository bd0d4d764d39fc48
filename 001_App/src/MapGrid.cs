/*
 * Holds four editable settings (tier, payment mode, risk level, age band) and turns them into one
 * premium multiplier. The constructor seeds each setting with a default, and the static
 * descriptors name those settings. RegisterItems adds one grid column per setting through the
 * Create methods. CalculatePremium reads the settings back from the application's MapGrid and a
 * site choice from its region model. It then multiplies five factors into istar and returns the
 * product with every factor in a PremiumResult.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal sealed class MapGrid : CalcerBase
{
    /// <summary>
    /// Stores i under ItemCountKey, then seeds the defaults Moderate tier, On mode, Medium risk and
    /// RC2 band. With these defaults the only inputs left to CalculatePremium are the site choice,
    /// useFor and freq.
    /// </summary>
    internal MapGrid(CalcerNode b, AnnotationToolCommand e, string i) : base(b, e)
    {
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, i);
        SetCalcerLiteral(TierDescriptor, false, new TierValue(RateBand.Moderate));
        SetCalcerLiteral(PaymentModeDescriptor, false, new PaymentModeValue(BinaryFlag.On));
        SetCalcerLiteral(RiskDescriptor, false, new RiskValue(SeismicFLevel.Medium));
        SetCalcerLiteral(AgeDescriptor, false, new AgeValue(AgeBand.RC2));
    }
    /// <summary>
    /// The same four descriptors serve as keys in the constructor's SetCalcerLiteral calls, the
    /// column factories and CalculatePremium's ApplyConversions calls. Replacing one in only some
    /// of those places would make them read or write different values.
    /// </summary>
    internal static readonly ReadOnlyMemberDecl TierDescriptor = new ReadOnlyMemberDecl(typeof(MapGrid), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995031672)), "RiskLevel", "Seismic Risk Level", StringDecoder.GetString(994736174), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(TierValue), null, false, false);
    internal static readonly ReadOnlyMemberDecl PaymentModeDescriptor = new ReadOnlyMemberDecl(typeof(MapGrid), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995031772)), "SiteClass", "Site Class", StringDecoder.GetString(994736174), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(PaymentModeValue), null, false, false);
    internal static readonly ReadOnlyMemberDecl RiskDescriptor = new ReadOnlyMemberDecl(typeof(MapGrid), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995031716)), "IoModel", "IO Shaking Table Duration", StringDecoder.GetString(994736174), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(RiskValue), null, false, false);
    internal static readonly ReadOnlyMemberDecl AgeDescriptor = new ReadOnlyMemberDecl(typeof(MapGrid), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995032332)), "ImModel", "Is S imulation Based Intl", StringDecoder.GetString(994736174), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(AgeValue), null, false, false);
    /// <summary>
    /// The base registration runs first, then one column factory per setting is added.
    /// </summary>
    protected override void RegisterItems(Dictionary<object, Dialogs.IPropertyItem> b)
    {
        base.RegisterItems(b);
        AddFactory(CreateTierColumn());
        AddFactory(CreatePaymentModeColumn());
        AddFactory(CreateRiskColumn());
        AddFactory(CreateAgeColumn());
    }
    /// <summary>
    /// Uses ItemCountKey for both key arguments, so this item shows the string passed to the
    /// constructor.
    /// </summary>
    internal AlignmentProperty CreateSummaryRow()
    {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal CalcItem<TierValue> CreateTierColumn()
    {
        // Each column passes its descriptor twice and takes its choices from the value type's own
        // implementation-position list.
        return CalcItem<TierValue>.GetOrCreate(false, TierDescriptor, TierDescriptor, this, false, true, TierValue.CalcerImplementationPos(), ColumnMode.Editable, false, false, false, false, true, GetContext(), CaseTextSource, false, "Seismic Risk Level", ButtonStyle.Flat, null, false, null);
    }
    internal CalcItem<PaymentModeValue> CreatePaymentModeColumn()
    {
        return CalcItem<PaymentModeValue>.GetOrCreate(false, PaymentModeDescriptor, PaymentModeDescriptor, this, false, true, PaymentModeValue.SiteImplementationPos(), ColumnMode.Editable, false, false, false, false, true, GetContext(), CaseTextSource, false, "Seismic Risk Level", ButtonStyle.Flat, null, false, null);
    }
    internal CalcItem<RiskValue> CreateRiskColumn()
    {
        return CalcItem<RiskValue>.GetOrCreate(false, RiskDescriptor, RiskDescriptor, this, false, true, RiskValue.IOImplementationPos(), ColumnMode.Editable, false, false, false, false, true, GetContext(), CaseTextSource, false, "Seismic Risk Level", ButtonStyle.Flat, null, false, null);
    }
    internal CalcItem<AgeValue> CreateAgeColumn()
    {
        return CalcItem<AgeValue>.GetOrCreate(false, AgeDescriptor, AgeDescriptor, this, false, true, AgeValue.IMImplementationPos(), ColumnMode.Editable, false, false, false, false, true, GetContext(), CaseTextSource, false, "Seismic Risk Level", ButtonStyle.Flat, null, false, null);
    }
    /// <summary>
    /// btm is only passed through to the result. useFor selects the lower set of peak frequencies,
    /// and freq is compared with that peak to taper the final factor.
    /// </summary>
    public static PremiumResult CalculatePremium(LoadCaseElement btm, RegionBuilder2 appinfo, bool useFor, double freq)
    {
        double istar, reqxans, exans, eyans, gans, freqans;
        RiskValue ansval;
        PaymentModeValue ioval;
        ChoiceValue siteval;
        TierValue risklevel;
        AgeValue siteref;
        InputMap ansguid = appinfo.GetApplicationModel().GetRegion();
        MapGrid ioref = appinfo.GetApplicationModel().GetBrushSet();
        // The site choice comes from the region model, while the four other values come from the
        // MapGrid returned by GetBrushSet.
        siteval = appinfo.ApplyConversions(ansguid, new ReadOnlyMemberDecl[] { ChoiceField.ChoiceKey });
        risklevel = appinfo.ApplyConversions(ioref, new ReadOnlyMemberDecl[] { TierDescriptor });
        ioval = appinfo.ApplyConversions(ioref, new ReadOnlyMemberDecl[] { PaymentModeDescriptor });
        ansval = appinfo.ApplyConversions(ioref, new ReadOnlyMemberDecl[] { RiskDescriptor });
        siteref = appinfo.ApplyConversions(ioref, new ReadOnlyMemberDecl[] { AgeDescriptor });

        siteval.ToString();
        risklevel.ToString();
        ioval.ToString();
        ansval.ToString();
        siteref.ToString();

        // Every factor starts at 1, so an enum value that no branch matches leaves its factor at
        // 1. For the tier this means istar is not scaled down by a rate at all.
        reqxans = 1;
        gans = 1;
        exans = 1;
        eyans = 1;
        freqans = 1;
        istar = 1;

        // The tier gives a base rate from 0.0025 for VeryLow to 0.03 for Extreme. For example,
        // Moderate gives 0.01.
        switch (risklevel.ANM_SeismicRiskLevel)
        {
            case RateBand.VeryLow:
                reqxans *= 0.0025;
                break;
            case RateBand.Low:
                reqxans *= 0.005;
                break;
            case RateBand.Moderate:
                reqxans *= 0.01;
                break;
            case RateBand.High:
                reqxans *= 0.015;
                break;
            case RateBand.VeryHigh:
                reqxans *= 0.02;
                break;
            case RateBand.Extreme:
                reqxans *= 0.03;
                break;
        }
        istar *= reqxans;

        // The site choice scales the rate by 1.2, 1.1, 1 or 0.8, from First2 through Fourth.
        switch (siteval.Kind)
        {
            case ChoiceKind.First2:
                exans *= 1.2;
                break;
            case ChoiceKind.Second:
                exans *= 1.1;
                break;
            case ChoiceKind.Third:
                exans = exans;
                break;
            case ChoiceKind.Fourth:
                exans *= 0.8;
                break;
        }
        istar *= exans;

        // This factor depends on both the risk level and the payment mode. Low gives 0.9 for Off,
        // 1 for On and 1.1 for any other mode. Medium gives 0.8, 0.9 and 1 respectively, and any
        // other level gives 1.
        if (ansval.ANM_ImpS == SeismicFLevel.Low)
        {
            if (ioval.ANM_Model == BinaryFlag.Off)
            {
                eyans *= 0.9;
            }
            else if (ioval.ANM_Model == BinaryFlag.On)
            {
                eyans = eyans;
            }
            else
            {
                eyans *= 1.1;
            }
        }
        else if (ansval.ANM_ImpS == SeismicFLevel.Medium)
        {
            if (ioval.ANM_Model == BinaryFlag.Off)
            {
                eyans *= 0.8;
            }
            else if (ioval.ANM_Model == BinaryFlag.On)
            {
                eyans *= 0.9;
            }
            else
            {
                eyans = eyans;
            }
        }
        istar *= eyans;

        // fpeak stays 0 when the band is unmatched, so the taper below then starts at frequency 0.
        double fpeak = 0;

        // The band factor rises from 1 for RC3 to 1.3 for RC0. The peak is 5, 10, 15 or 15 when
        // useFor is set, and 30, 45, 45 or 45 otherwise.
        switch (siteref.Band)
        {
            case AgeBand.RC3:
                gans = gans;
                if (useFor)
                {
                    fpeak = 5;
                }
                else
                {
                    fpeak = 30;
                }
                break;
            case AgeBand.RC2:
                gans *= 1.1;
                if (useFor)
                {
                    fpeak = 10;
                }
                else
                {
                    fpeak = 45;
                }
                break;
            case AgeBand.RC1:
                gans *= 1.2;
                if (useFor)
                {
                    fpeak = 15;
                }
                else
                {
                    fpeak = 45;
                }
                break;
            case AgeBand.RC0:
                gans *= 1.3;
                if (useFor)
                {
                    fpeak = 15;
                }
                else
                {
                    fpeak = 45;
                }
                break;
        }
        istar *= gans;

        // Below the peak the frequency factor is 1. It then falls linearly to 0 at 70 and stays 0
        // from 70 upward. The largest peak is 45, so the divisor is never zero. For example, RC2
        // without useFor has a peak of 45, and freq 57.5 gives 1 - 12.5/25 = 0.5.
        if (freq < fpeak)
        {
            freqans = freqans;
        }
        else if (freq < 70)
        {
            freqans *= 1 - (freq - fpeak) / (70 - fpeak);
        }
        else
        {
            freqans *= 0;
        }
        istar *= freqans;

        // The result carries the product, each factor and each converted value, so a caller can
        // show how the premium was built. Traced with the defaults, a Third site choice, useFor
        // false and freq 57.5, the factors are 0.01 × 1 × 0.9 × 1.1 × 0.5, giving 0.00495.
        return new PremiumResult("Anm Sub State", btm, istar, null, siteval, risklevel, ioval, ansval, siteref, freq, exans, reqxans, eyans, gans, freqans);

    }
}
