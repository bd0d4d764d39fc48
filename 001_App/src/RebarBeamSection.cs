/*
 * Models a concrete beam section with top and bottom rebar, and estimates its moment capacity. The
 * third constructor reads the rebar layout from the CSi API through GetRebarBeam. It then looks up
 * two MaterialData entries in data.Properties by name and builds the CacheKey, Signature and Id
 * strings from the result. ComputeMoment copies scaled section values into a CapacityEvaluator. It
 * then either uses a closed form or runs a MathNet root search over CapacityEvaluator.Evaluate to
 * find the depth that balances the section.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed partial class RebarBeamSection : FrameSectionData
{
    /// <summary>
    /// Stores the four arguments in order into TopRebarArea, TopRebarDepth, BottomRebarArea and
    /// BottomRebarDepth, and sets none of the key fields or Id.
    /// </summary>
    public RebarBeamSection(double sectionWidth, double sectionHeight, double sectionConcreteCover, double fc)
    {
        this.TopRebarArea = sectionWidth;
        this.TopRebarDepth = sectionHeight;
        this.BottomRebarArea = sectionConcreteCover;
        this.BottomRebarDepth = fc;
    }

    /// <summary>
    /// topBarArea, bottomBarArea, topBarCount and bottomBarCount are never assigned here, so the
    /// key below carries their default 0 values.
    /// </summary>
    public RebarBeamSection(EtabsData2 fm, double sectionWidth, double sectionHeight, CalculatedColumn fC, OperatorKind rLongMainBar, OperatorKind rLongSecondaryBar, double VLong, double negMLong, NamedItem3 props = null) : base(fm, (props == null) ? string.Empty : props.ReadName(), CSiAPIv1.eFramePropType.ConcreteBox, sectionWidth, sectionHeight, 0.0, 0.0, 0.0, 0.0, fC.ReadName(), 0, string.Empty, string.Empty, string.Empty, CSiAPIv1.eFramePropType.General, props)
    {
        this.LayoutName = rLongMainBar.ReadName();
        this.StirrupName = rLongSecondaryBar.ReadName();
        this.StirrupSpacing = VLong;
        this.CoverDepth = negMLong;
        // The first field comes from GetWidth and the second from GetDepth. Signature is this key without
        // the last two fields, so it stays the same when only StirrupSpacing or CoverDepth differ.
        this.CacheKey = base.GetWidth().ToString() + "|" + base.GetDepth().ToString() + "|" + this.LayoutName.ToString() + "|" + fC.ReadName().ToString() + "|" + rLongMainBar.ReadName().ToString() + "|" + rLongSecondaryBar.ReadName().ToString() + "|" + this.topBarArea.ToString() + "|" + this.bottomBarArea.ToString() + "|" + this.topBarCount.ToString() + "|" + this.bottomBarCount.ToString() + "|" + VLong.ToString() + "|" + negMLong.ToString();
        this.Signature = base.GetWidth().ToString() + "|" + base.GetDepth().ToString() + "|" + this.LayoutName.ToString() + "|" + fC.ReadName().ToString() + "|" + rLongMainBar.ReadName().ToString() + "|" + rLongSecondaryBar.ReadName().ToString() + "|" + this.topBarArea.ToString() + "|" + this.bottomBarArea.ToString() + "|" + this.topBarCount.ToString() + "|" + this.bottomBarCount.ToString();
        this.Id = this.CacheKey.GetHashCode();
    }

    /// <summary>
    /// GetRebarBeam must run before the LayoutName lookup, because MatchesLayoutName reads
    /// Owner.LayoutName at call time and only GetRebarBeam fills it.
    /// </summary>
    internal RebarBeamSection(EtabsData2 data, CSiAPIv1.cSapModel sapModel, string name, CSiAPIv1.eFramePropType propType, double dimension1, double dimension2, double dimension3, double dimension4, double dimension5, double dimension6, string materialName, int color, string text1, string text2, string text3, CSiAPIv1.eFramePropType secondaryType, NamedItem3 props = null) : base(data, name, propType, dimension1, dimension2, dimension3, dimension4, dimension5, dimension6, materialName, color, text1, text2, text3, secondaryType, props)
    {
        RebarBeamSection.LookupContext context = new RebarBeamSection.LookupContext();
        context.Name = materialName;
        context.Owner = this;
        // A nonzero return code from GetRebarBeam aborts construction. On success the eight ref
        // arguments overwrite this object's fields directly.
        if (sapModel.PropFrame.GetRebarBeam(name, ref this.LayoutName, ref this.StirrupName, ref this.StirrupSpacing, ref this.CoverDepth, ref this.topBarArea, ref this.bottomBarArea, ref this.topBarCount, ref this.bottomBarCount) != 0)
        {
            throw new Exception("Memory error while reading MainBar");
        }
        // When no key matches, FirstOrDefault yields a default pair whose Value is null, so the
        // material fields stay unset.
        MaterialData material = data.Properties.FirstOrDefault(context.MatchesName).Value;
        if (material != null)
        {
            this.TopRebarArea = material.Toughness;
            this.TopRebarDepth = material.Density;
        }
        MaterialData layoutMaterial = data.Properties.FirstOrDefault(context.MatchesLayoutName).Value;
        if (layoutMaterial != null)
        {
            this.BottomRebarArea = layoutMaterial.DampingRatio;
            this.BottomRebarDepth = layoutMaterial.Density;
        }
        // The key has the same field order as in the second constructor, except that the fourth
        // slot holds materialName and the fifth repeats LayoutName.
        this.CacheKey = string.Concat(new string[]
        {
            base.GetWidth().ToString(),
            "|",
            base.GetDepth().ToString(),
            "|",
            this.LayoutName.ToString(),
            "|",
            context.Name.ToString(),
            "|",
            this.LayoutName.ToString(),
            "|",
            this.StirrupName.ToString(),
            "|",
            this.topBarArea.ToString(),
            "|",
            this.bottomBarArea.ToString(),
            "|",
            this.topBarCount.ToString(),
            "|",
            this.bottomBarCount.ToString(),
            "|",
            this.StirrupSpacing.ToString(),
            "|",
            this.CoverDepth.ToString()
        });
        this.Signature = string.Concat(new string[]
        {
            base.GetWidth().ToString(),
            "|",
            base.GetDepth().ToString(),
            "|",
            this.LayoutName.ToString(),
            "|",
            context.Name.ToString(),
            "|",
            this.LayoutName.ToString(),
            "|",
            this.StirrupName.ToString(),
            "|",
            this.topBarArea.ToString(),
            "|",
            this.bottomBarArea.ToString(),
            "|",
            this.topBarCount.ToString(),
            "|",
            this.bottomBarCount.ToString()
        });
        // Id is the string hash of CacheKey, so equal keys give equal Id values, while different
        // keys can still collide.
        this.Id = this.CacheKey.GetHashCode();
    }

    public double GetStirrupSpacing()
    {
        return this.StirrupSpacing;
    }

    /// <summary>
    /// The setters on this and the following fields do not rebuild CacheKey, Signature or Id, so
    /// those stay as they were at construction.
    /// </summary>
    public void SetStirrupSpacing(double value)
    {
        this.StirrupSpacing = value;
    }

    public double GetCoverDepth()
    {
        return this.CoverDepth;
    }

    public void SetCoverDepth(double value)
    {
        this.CoverDepth = value;
    }

    public double GetTopBarArea()
    {
        return this.topBarArea;
    }

    public void SetTopBarArea(double value)
    {
        this.topBarArea = value;
    }

    public double GetBottomBarArea()
    {
        return this.bottomBarArea;
    }

    public void SetBottomBarArea(double value)
    {
        this.bottomBarArea = value;
    }

    public double GetTopBarCount()
    {
        return this.topBarCount;
    }

    public void SetTopBarCount(double value)
    {
        this.topBarCount = value;
    }

    public double GetBottomBarCount()
    {
        return this.bottomBarCount;
    }

    public void SetBottomBarCount(double value)
    {
        this.bottomBarCount = value;
    }

    /// <summary>
    /// Pu and Mu are multiplied by 100, and the material values are scaled by 0.0980665 before use.
    /// Vu scales only TensionArea.
    /// </summary>
    internal double ComputeMoment(double Pu, double Mu, double Vu)
    {
        RebarBeamSection.CapacityEvaluator @class = new RebarBeamSection.CapacityEvaluator();
        @class.AppliedMoment = Pu;
        @class.DemandMoment = Mu;
        @class.AppliedMoment *= 100.0;
        @class.DemandMoment *= 100.0;
        double num = 0.0980665;
        @class.ConcreteStrength = num * this.TopRebarArea;
        @class.TensionArea = num * this.BottomRebarArea * Vu;
        @class.CompressionArea = num * this.BottomRebarDepth;
        @class.StrengthReductionFactor = 0.85;
        @class.BetaFactor = 0.85;
        // At or below 28 both factors stay at 0.85. For example, ConcreteStrength 35 gives
        // BetaFactor 0.85 - 0.05*7/7 = 0.80.
        if (@class.ConcreteStrength > 28.0 && @class.ConcreteStrength <= 55.0)
        {
            @class.StrengthReductionFactor = 0.85;
            @class.BetaFactor = Math.Max(0.65, 0.85 - 0.05 * (@class.ConcreteStrength - 28.0) / 7.0);
        }
        else if (@class.ConcreteStrength > 55.0)
        {
            @class.StrengthReductionFactor = Math.Max(0.7, 0.85 - 0.022 * (@class.ConcreteStrength - 55.0) / 7.0);
            @class.BetaFactor = Math.Max(0.65, 0.85 - 0.05 * (@class.ConcreteStrength - 28.0) / 7.0);
        }
        double num5 = @class.TensionArea / @class.CompressionArea;
        base.GetDepth();
        // Width times 10 becomes EffectiveDepth, and depth minus CoverDepth times 10 becomes d.
        @class.EffectiveDepth = 10.0 * base.GetWidth();
        double d = 10.0 * (base.GetDepth() - this.CoverDepth);
        @class.NeutralAxisEstimate = 10.0 * this.StirrupSpacing;
        // An exact zero Pu skips the root search. It returns DemandMoment*TensionArea times the
        // lever arm d - x/2.
        if (@class.AppliedMoment == 0.0)
        {
            double x = @class.DemandMoment * @class.TensionArea / (@class.StrengthReductionFactor * @class.ConcreteStrength * @class.EffectiveDepth);
            return @class.DemandMoment * @class.TensionArea * (d - x / 2.0);
        }
        // num3 is the upper end of the search bracket. It requires num5, the
        // TensionArea/CompressionArea ratio, to differ from 0.003.
        double num3 = 0.003 * @class.NeutralAxisEstimate / (0.003 - num5);
        double num7 = (d - num3) * 0.003 / num3;
        double num8 = (num7 >= num5) ? @class.TensionArea : (@class.CompressionArea * num7);
        // IsYielding is decided once, here, and both Evaluate and num10 below use that same
        // choice.
        double num9 = @class.StrengthReductionFactor * @class.BetaFactor * @class.ConcreteStrength * @class.EffectiveDepth * num3 / num8 + @class.AppliedMoment * @class.TensionArea / num8;
        @class.IsYielding = num9 < @class.DemandMoment;
        // The search looks for a root of Evaluate between NeutralAxisEstimate and num3, with
        // accuracy 0.1 and at most 10000 iterations.
        double num2 = MathNet.Numerics.FindRoots.OfFunction(new Func<double, double>(@class.Evaluate), @class.NeutralAxisEstimate, num3, 0.1, 10000);
        double num11 = 1.0;
        double num10 = @class.IsYielding ? @class.TensionArea : (@class.CompressionArea * 0.003 * (num2 - @class.NeutralAxisEstimate) / num2);
        // The result combines the concrete force at lever arm d - BetaFactor*root/2 with the steel
        // term at lever arm d - NeutralAxisEstimate. num11 is a multiplier of 1.
        return num11 * (@class.StrengthReductionFactor * @class.ConcreteStrength * @class.BetaFactor * num2 * @class.EffectiveDepth * (d - @class.BetaFactor * num2 / 2.0) + num10 * @class.AppliedMoment * (d - @class.NeutralAxisEstimate));
    }

    /// <summary>
    /// Filled from the name-matched material's Toughness, or from sectionWidth in the first
    /// constructor. ComputeMoment uses it as the basis of ConcreteStrength.
    /// </summary>
    internal double TopRebarArea;

    internal double TopRebarDepth;

    /// <summary>
    /// Filled from the layout material's DampingRatio. ComputeMoment scales it by Vu into
    /// TensionArea.
    /// </summary>
    internal double BottomRebarArea;

    /// <summary>
    /// Filled from the layout material's Density. ComputeMoment uses it for CompressionArea.
    /// </summary>
    internal double BottomRebarDepth;

    /// <summary>
    /// Used as the key when the layout material is looked up in data.Properties.
    /// </summary>
    internal string LayoutName;

    internal string StirrupName;

    /// <summary>
    /// ComputeMoment multiplies it by 10 to set NeutralAxisEstimate.
    /// </summary>
    internal double StirrupSpacing;

    /// <summary>
    /// ComputeMoment subtracts it from the section depth before scaling, to get d.
    /// </summary>
    internal double CoverDepth;

    /// <summary>
    /// These four values are set only by GetRebarBeam or the setters, and they appear in CacheKey
    /// and Signature.
    /// </summary>
    private double topBarArea;

    private double bottomBarArea;

    private double topBarCount;

    private double bottomBarCount;

    /// <summary>
    /// Holds the material name and owning section, so both lookups can be passed to FirstOrDefault
    /// as method-group predicates.
    /// </summary>
    private sealed class LookupContext
    {
        public LookupContext()
        {
        }

        internal bool MatchesName(KeyValuePair<string, MaterialData> kvp)
        {
            return kvp.Key == this.Name;
        }

        internal bool MatchesLayoutName(KeyValuePair<string, MaterialData> kvp)
        {
            return kvp.Key == this.Owner.LayoutName;
        }

        public string Name;

        public RebarBeamSection Owner;
    }

    private sealed class CapacityEvaluator
    {
        public CapacityEvaluator()
        {
        }

        /// <summary>
        /// Returns the force balance at trial depth x, which is zero at the solution. When
        /// IsYielding is false, x must be nonzero because the steel term divides by x.
        /// </summary>
        internal double Evaluate(double x)
        {
            return this.StrengthReductionFactor * this.BetaFactor * this.ConcreteStrength * x * this.EffectiveDepth + this.AppliedMoment * (this.IsYielding ? this.TensionArea : (this.CompressionArea * 0.003 * (x - this.NeutralAxisEstimate) / x)) - this.TensionArea * this.DemandMoment;
        }

        public double StrengthReductionFactor;

        public double BetaFactor;

        public double ConcreteStrength;

        public double EffectiveDepth;

        public double AppliedMoment;

        public double TensionArea;

        public double CompressionArea;

        public double NeutralAxisEstimate;

        public double DemandMoment;

        public bool IsYielding;
    }
}
