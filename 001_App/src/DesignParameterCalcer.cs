/*
 * Keeps a set of design parameters on a two-section layer, each held under a static key: a result
 * set, a check set, an optional count record, two dimension selections and sixteen numeric
 * settings. The constructor seeds values; with useLiterals it writes the shape, both dimensions
 * and the numeric defaults, otherwise it writes the count record and builds child calcers and
 * templates for the primary and secondary sections. EnsureDefaults later refills the result and
 * check sets when absent and writes the 72/33 pair at most once per flag reset. BuildDescriptors
 * turns every key into an editable property item through the Build methods, and the two Load
 * overrides each add one more child to their section before updating the context.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

[Serializable]
internal sealed partial class DesignParameterCalcer : DualSectionLayer
{
    /// <summary>
    /// Assigned only in the constructor's non-literal branch, so it stays null when useLiterals was
    /// true; LoadPrimarySections passes it as the sole host of each child it adds.
    /// </summary>
    private readonly ChildCalcer primaryChild;

    /// <summary>
    /// Same rule as primaryChild: set only when useLiterals is false, and handed by
    /// LoadSecondarySections as the host of each new template.
    /// </summary>
    private readonly DefaultCalcerTemplate secondaryTemplate;
    /// <summary>
    /// The constructor sets this to true on every path, so the guarded block in EnsureDefaults runs
    /// only for an instance whose flag is false by some other route, and then once, since that
    /// block sets it back to true.
    /// </summary>
    private bool literalDefaultsApplied;

    /// <summary>
    /// Base runs first with the caller's hosts, so the key lookups and child creation below see a
    /// fully built layer.
    /// </summary>
    internal DesignParameterCalcer(CalcerNode parent, AnnotationToolCommand command, string caption, bool useLiterals, Dimension dimension, params Dialogs.ICalcerHost[] hosts) : base(parent, command, caption, hosts)
    {
      literalDefaultsApplied = true;
      // The builder is not kept; only what its own constructor does with the layer fetched under
      // DimensionLayer.LayerKey has any effect.
      new EtabsReportBuilder(GetLayer(DimensionLayer.LayerKey, false), DimensionLayer.LayerKey);
      // Result and check sets are seeded on both paths with the same values EnsureDefaults uses
      // when they are missing.
      SetCalcerLiteral(ZeroIndex, false, new DesignResultSet(AnalysisMode.Static));
      SetCalcerLiteral(OneIndex, false, new CheckSet(OneKind.Standard));
      // ScaleIndex gets a value only in the non-literal case; EnsureDefaults never refills it,
      // although BuildScaleCalcer still offers it in both cases.
      if (!useLiterals)
      {
        SetCalcerLiteral(ScaleIndex, false, new CountRecord(IndexOrigin.OneBased));
      }
      if (useLiterals)
      {
        // The shape is stored under DimensionLayer's key, not under a key declared in this class.
        SetCalcerLiteral(DimensionLayer.ShapeKey, false, new ShapeWrapper(ShapeKind.Rectangle));
        // One dimension argument feeds both dimension settings; it is stored as given, even though
        // the pickers built later list only dimensions whose primary item is Concrete.
        SetCalcerLiteral(FlagSetting, false, dimension);
        SetCalcerLiteral(SecondFlagSetting, false, dimension);
        // Each of the sixteen numeric settings is a TypedValueNode that a DoublePropertyItem edits
        // later, so every default here is written as a double.
        SetCalcerLiteral(FactorSettingA, false, (object)1.0);
        SetCalcerLiteral(FactorSettingB, false, (object)1.05);
        SetCalcerLiteral(FactorSettingC, false, (object)1.0);
        SetCalcerLiteral(FactorSettingD, false, (object)5.5);
        SetCalcerLiteral(ReductionSettingA, false, (object)0.9);
        SetCalcerLiteral(ReductionSettingB, false, (object)0.65);
        SetCalcerLiteral(ReductionSettingC, false, (object)0.75);
        SetCalcerLiteral(ReductionSettingD, false, (object)0.6);
        SetCalcerLiteral(DecaySetting, false, (object)0.8);
        // 72 and 33 are double literals, so they are stored as boxed doubles, like the other numeric
        // settings. RefreshDefaults writes the same two doubles.
        SetCalcerLiteral(LiteralSettingA, false, 72.0);
        SetCalcerLiteral(LiteralSettingB, false, 33.0);
        SetCalcerLiteral(RatioSettingA, false, (object)0.06);
        SetCalcerLiteral(RatioSettingB, false, (object)0.04);
        SetCalcerLiteral(RatioSettingC, false, (object)0.04);
        SetCalcerLiteral(RatioSettingD, false, (object)0.0025);
        SetCalcerLiteral(WeightSetting, false, (object)1.0);
      }
      else
      {
        // Both branches of the pair use the same two caption strings: the first child hangs off
        // this layer and is kept, the second goes into PrimarySections with that first child as
        // its only host.
        primaryChild = new ChildCalcer(this, GetCommand(), StringDecoder.GetString(994688190), this, true, Array.Empty<Dialogs.ICalcerHost>());
        new ChildCalcer(PrimarySections, GetCommand(), StringDecoder.GetString(994692388), this, false, new Dialogs.ICalcerHost[]{primaryChild});
        // Mirrors the two lines above for the secondary side, with templates in place of child
        // calcers.
        secondaryTemplate = new DefaultCalcerTemplate(this, GetCommand(), StringDecoder.GetString(994688190), this, true, Array.Empty<Dialogs.ICalcerHost>());
        new DefaultCalcerTemplate(SecondarySections, GetCommand(), StringDecoder.GetString(994692388), this, false, new Dialogs.ICalcerHost[]{secondaryTemplate});
      }
    }

    /// <summary>
    /// Static initializers run before any instance constructor, so every key exists by the time the
    /// constructor writes values. The last argument names the value type stored under the key, and
    /// it matches the DesignResultSet written in the constructor and in EnsureDefaults.
    /// </summary>
    internal static readonly CalcerKey ZeroIndex = new CalcerKey(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994688836)), StringDecoder.GetString(994688889), StringDecoder.GetString(994688776), StringDecoder.GetString(994688831)), typeof(DesignResultSet));

    internal static readonly CalcerKey OneIndex = new CalcerKey(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994689006)), StringDecoder.GetString(994688899), StringDecoder.GetString(994688940), StringDecoder.GetString(994688831)), typeof(CheckSet));

    /// <summary>
    /// Unlike its neighbours, this descriptor repeats one string for its second and third
    /// arguments.
    /// </summary>
    internal static readonly CalcerKey ScaleIndex = new CalcerKey(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994688617)), StringDecoder.GetString(994695681), StringDecoder.GetString(994695681), StringDecoder.GetString(994688514)), typeof(CountRecord));

    /// <summary>
    /// The two dimension keys leave the third descriptor argument empty and differ only in their
    /// strings, as BuildFilteredCalcerA and B differ only in which of them they bind.
    /// </summary>
    internal static readonly CalcerKey FlagSetting = new CalcerKey(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994688739)), StringDecoder.GetString(994688660), string.Empty, StringDecoder.GetString(994688514)), typeof(Dimension));

    internal static readonly CalcerKey SecondFlagSetting = new CalcerKey(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994688675)), StringDecoder.GetString(994672980), string.Empty, StringDecoder.GetString(994688514)), typeof(Dimension));

    /// <summary>
    /// The numeric settings all use AnnotationToolCommand.Standard2, except LiteralSettingA and B,
    /// which use Literal.
    /// </summary>
    internal static readonly TypedValueNode FactorSettingA = new TypedValueNode(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994673017)), StringDecoder.GetString(994683094), string.Empty, StringDecoder.GetString(994688514)), AnnotationToolCommand.Standard2);

    internal static readonly TypedValueNode FactorSettingB = new TypedValueNode(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994672914)), StringDecoder.GetString(994683027), string.Empty, StringDecoder.GetString(994688514)), AnnotationToolCommand.Standard2);

    internal static readonly TypedValueNode FactorSettingC = new TypedValueNode(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994673095)), StringDecoder.GetString(994673144), string.Empty, StringDecoder.GetString(994688514)), AnnotationToolCommand.Standard2);

    internal static readonly TypedValueNode FactorSettingD = new TypedValueNode(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994673024)), StringDecoder.GetString(994673077), string.Empty, StringDecoder.GetString(994688514)), AnnotationToolCommand.Standard2);

    internal static readonly TypedValueNode ReductionSettingA = new TypedValueNode(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994672709)), StringDecoder.GetString(994683685), string.Empty, StringDecoder.GetString(994688514)), AnnotationToolCommand.Standard2);

    internal static readonly TypedValueNode ReductionSettingB = new TypedValueNode(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994672766)), StringDecoder.GetString(994672659), string.Empty, StringDecoder.GetString(994688514)), AnnotationToolCommand.Standard2);

    internal static readonly TypedValueNode ReductionSettingC = new TypedValueNode(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994672844)), StringDecoder.GetString(994683415), string.Empty, StringDecoder.GetString(994688514)), AnnotationToolCommand.Standard2);

    internal static readonly TypedValueNode ReductionSettingD = new TypedValueNode(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994672865)), StringDecoder.GetString(994683627), string.Empty, StringDecoder.GetString(994688514)), AnnotationToolCommand.Standard2);

    internal static readonly TypedValueNode DecaySetting = new TypedValueNode(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994672794)), StringDecoder.GetString(994673487), string.Empty, StringDecoder.GetString(994688514)), AnnotationToolCommand.Standard2);

    /// <summary>
    /// This key and LiteralSettingB are the only numeric settings that EnsureDefaults rewrites.
    /// </summary>
    internal static readonly TypedValueNode LiteralSettingA = new TypedValueNode(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994673497)), StringDecoder.GetString(994682419), string.Empty, StringDecoder.GetString(994688514)), AnnotationToolCommand.Literal);

    internal static readonly TypedValueNode LiteralSettingB = new TypedValueNode(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994673522)), StringDecoder.GetString(994682497), string.Empty, StringDecoder.GetString(994688514)), AnnotationToolCommand.Literal);

    internal static readonly TypedValueNode RatioSettingA = new TypedValueNode(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994673447)), StringDecoder.GetString(994673624), string.Empty, StringDecoder.GetString(994688514)), AnnotationToolCommand.Standard2);

    internal static readonly TypedValueNode RatioSettingB = new TypedValueNode(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994673635)), StringDecoder.GetString(994673556), string.Empty, StringDecoder.GetString(994688514)), AnnotationToolCommand.Standard2);

    internal static readonly TypedValueNode RatioSettingC = new TypedValueNode(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994673599)), StringDecoder.GetString(994673232), string.Empty, StringDecoder.GetString(994688514)), AnnotationToolCommand.Standard2);

    internal static readonly TypedValueNode RatioSettingD = new TypedValueNode(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994673268)), StringDecoder.GetString(994673193), string.Empty, StringDecoder.GetString(994688514)), AnnotationToolCommand.Standard2);

    internal static readonly TypedValueNode WeightSetting = new TypedValueNode(typeof(DesignParameterCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994673357)), StringDecoder.GetString(994684180), string.Empty, StringDecoder.GetString(994688514)), AnnotationToolCommand.Standard2);

    /// <summary>
    /// Runs base first, then fills only what is missing, so values already set are kept. (EnsureDefaults, as the frame
    /// code's twin in DesignCodeKind refills its keys and writes its 72/33 pair once.)
    /// </summary>
    internal override void EnsureDefaults()
    {
      // Base defaults are applied before this class fills its own keys.
      base.EnsureDefaults();
      // HasItem decides whether a default is needed, so a result or check set already present,
      // whether loaded or edited, is left alone.
      if (!HasItem(ZeroIndex))
      {
        SetCalcerLiteral(ZeroIndex, false, new DesignResultSet(AnalysisMode.Static));
      }
      if (!HasItem(OneIndex))
      {
        SetCalcerLiteral(OneIndex, false, new CheckSet(OneKind.Standard));
      }
      // Only LiteralSettingA is tested, but both values are written. Trace: flag false and
      // LiteralSettingA present gives 72 and 33 and sets the flag; a later call skips the block
      // even if a user has changed either value since.
      if (!literalDefaultsApplied && ContainsItem(LiteralSettingA))
      {
        // These values must match the constructor's defaults and stay double literals, as they are
        // there.
        SetCalcerLiteral(LiteralSettingA, false, 72.0);
        SetCalcerLiteral(LiteralSettingB, false, 33.0);
        literalDefaultsApplied = true;
      }
    }

    /// <summary>
    /// The items argument is not read. One ChildCalcer is added to PrimarySections, hosted by
    /// primaryChild and captioned through BuildCaption; the status text is set before Refresh is
    /// called.
    /// </summary>
    protected override void LoadPrimarySections(System.Collections.IEnumerable items)
    {
      new ChildCalcer(PrimarySections, GetCommand(), AnnotationToolCommand.BuildCaption(PrimarySections, StringDecoder.GetString(994694120), 1, false, true, string.Empty), this, false, new Dialogs.ICalcerHost[]{primaryChild});
      GetContext().SetStatusText(StringDecoder.GetString(994694141));
      GetContext().Refresh();
    }

    /// <summary>
    /// Same sequence as LoadPrimarySections, but adds a DefaultCalcerTemplate hosted by
    /// secondaryTemplate to SecondarySections.
    /// </summary>
    protected override void LoadSecondarySections(System.Collections.IEnumerable items)
    {
      new DefaultCalcerTemplate(SecondarySections, GetCommand(), AnnotationToolCommand.BuildCaption(SecondarySections, StringDecoder.GetString(994694120), 1, false, true, string.Empty), this, false, new Dialogs.ICalcerHost[]{secondaryTemplate});
      GetContext().SetStatusText(StringDecoder.GetString(994694141));
      GetContext().Refresh();
    }

    protected override void BuildDescriptors(Dictionary<object, Dialogs.IPropertyItem> descriptors)
    {
      // After base, 21 descriptors are added in a fixed order: the result set, check set and count
      // record, then the two dimension pickers, then the sixteen numeric slots from the factors
      // through the weight.
      base.BuildDescriptors(descriptors);
      AddDescriptor(BuildZeroCalcer());
      AddDescriptor(BuildOneCalcer());
      // Added whether or not the constructor wrote a ScaleIndex value.
      AddDescriptor(BuildScaleCalcer());
      AddDescriptor(BuildFilteredCalcerA());
      AddDescriptor(BuildFilteredCalcerB());
      AddDescriptor(BuildCalcerSlot01());
      AddDescriptor(BuildCalcerSlot02());
      AddDescriptor(BuildCalcerSlot03());
      AddDescriptor(BuildCalcerSlot04());
      AddDescriptor(BuildCalcerSlot05());
      AddDescriptor(BuildCalcerSlot06());
      AddDescriptor(BuildCalcerSlot07());
      AddDescriptor(BuildCalcerSlot08());
      AddDescriptor(BuildCalcerSlot09());
      AddDescriptor(BuildCalcerSlot10());
      AddDescriptor(BuildCalcerSlot11());
      AddDescriptor(BuildCalcerSlot12());
      AddDescriptor(BuildCalcerSlot13());
      AddDescriptor(BuildCalcerSlot14());
      AddDescriptor(BuildCalcerSlot15());
      AddDescriptor(BuildCalcerSlot16());
    }

    internal CalcItem<DesignResultSet> BuildZeroCalcer()
    {
      // The key is passed twice, and the choices come from DesignResultSet.GetOptions(); the
      // check-set and count-record builders below differ only in type, key and options source.
      return CalcItem<DesignResultSet>.GetOrCreate(false, ZeroIndex, ZeroIndex, this, false, true, DesignResultSet.GetOptions(), ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal CalcItem<CheckSet> BuildOneCalcer()
    {
      return CalcItem<CheckSet>.GetOrCreate(false, OneIndex, OneIndex, this, false, true, CheckSet.GetOptions(), ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal CalcItem<CountRecord> BuildScaleCalcer()
    {
      return CalcItem<CountRecord>.GetOrCreate(false, ScaleIndex, ScaleIndex, this, false, true, CountRecord.GetOptions(), ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal CalcItem<Dimension> BuildFilteredCalcerA()
    {
      // The choices are rebuilt from the command's calc list on every call. The pattern match
      // drops nulls and non-Dimension items, so the Cast cannot fail; for a list of one Concrete
      // dimension, one other dimension and one non-dimension, only the first remains.
      return CalcItem<Dimension>.GetOrCreate(false, FlagSetting, FlagSetting, this, false, true, GetCommand().BuildCalcList().Where(item => item is Dimension dimension && dimension.GetPrimaryItem() == CalcerTypeCodeValue.Concrete).Cast<Dimension>(), ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal CalcItem<Dimension> BuildFilteredCalcerB()
    {
      // Same filter as BuildFilteredCalcerA; only the bound key differs, so both pickers always
      // offer the same choices.
      return CalcItem<Dimension>.GetOrCreate(false, SecondFlagSetting, SecondFlagSetting, this, false, true, GetCommand().BuildCalcList().Where(item => item is Dimension dimension && dimension.GetPrimaryItem() == CalcerTypeCodeValue.Concrete).Cast<Dimension>(), ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildCalcerSlot01()
    {
      // The numeric builders take no option list and repeat one pattern, differing only in the key
      // passed twice; slots 01 to 04 bind the four factors.
      return DoublePropertyItem.GetOrCreate(FactorSettingA, FactorSettingA, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildCalcerSlot02()
    {
      return DoublePropertyItem.GetOrCreate(FactorSettingB, FactorSettingB, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildCalcerSlot03()
    {
      return DoublePropertyItem.GetOrCreate(FactorSettingC, FactorSettingC, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildCalcerSlot04()
    {
      return DoublePropertyItem.GetOrCreate(FactorSettingD, FactorSettingD, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildCalcerSlot05()
    {
      // Slots 05 to 08 bind the four reduction settings, whose constructor defaults run 0.9, 0.65,
      // 0.75 and 0.6.
      return DoublePropertyItem.GetOrCreate(ReductionSettingA, ReductionSettingA, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildCalcerSlot06()
    {
      return DoublePropertyItem.GetOrCreate(ReductionSettingB, ReductionSettingB, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildCalcerSlot07()
    {
      return DoublePropertyItem.GetOrCreate(ReductionSettingC, ReductionSettingC, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildCalcerSlot08()
    {
      return DoublePropertyItem.GetOrCreate(ReductionSettingD, ReductionSettingD, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildCalcerSlot09()
    {
      // Slot 09 binds the decay setting, seeded with 0.8 in literal mode.
      return DoublePropertyItem.GetOrCreate(DecaySetting, DecaySetting, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildCalcerSlot10()
    {
      // Slots 10 and 11 bind the two Literal-command settings, the pair EnsureDefaults may
      // overwrite with 72 and 33.
      return DoublePropertyItem.GetOrCreate(LiteralSettingA, LiteralSettingA, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildCalcerSlot11()
    {
      return DoublePropertyItem.GetOrCreate(LiteralSettingB, LiteralSettingB, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildCalcerSlot12()
    {
      // Slots 12 to 15 bind the four ratio settings, seeded with 0.06, 0.04, 0.04 and 0.0025 in
      // literal mode.
      return DoublePropertyItem.GetOrCreate(RatioSettingA, RatioSettingA, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildCalcerSlot13()
    {
      return DoublePropertyItem.GetOrCreate(RatioSettingB, RatioSettingB, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildCalcerSlot14()
    {
      return DoublePropertyItem.GetOrCreate(RatioSettingC, RatioSettingC, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildCalcerSlot15()
    {
      return DoublePropertyItem.GetOrCreate(RatioSettingD, RatioSettingD, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildCalcerSlot16()
    {
      // The last slot binds the weight setting, seeded with 1.0 in literal mode and added last by
      // BuildDescriptors.
      return DoublePropertyItem.GetOrCreate(WeightSetting, WeightSetting, this, false, true, ColumnMode.Stretch, true, true, false, false, true, GetContext(), ValueLabels, ButtonStyle.Flat, null, false, null);
    }
}
