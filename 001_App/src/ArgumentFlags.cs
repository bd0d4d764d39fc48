/*
 * Keeps one set of keyed settings on a CalcerContainer and builds the property-grid items that
 * edit them: three ConvertTarget values, an EntityState, a numeric limit, a tolerance, five
 * booleans, a count string and twenty-seven LoadCaseElement slots. The constructor and
 * PropagateChange seed the same defaults for six of these keys. Initialize fills the case slots
 * from the command's GetPinNN accessors, sets the flags and tolerance, and creates Invocation.
 * References and Reset then work on the slots and on Invocation's children, and RegisterItems adds
 * the editors, including Invocation's tree view. Initialize must run before References, Reset or
 * RegisterItems, because only Initialize assigns Invocation.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal sealed partial class ArgumentFlags : CalcerContainer
{
    /// <summary>
    /// Child invocation whose Children are scanned by References, cleared by Reset and shown
    /// through CreateTreeView in RegisterItems. It is null until Initialize assigns it, and each
    /// further Initialize call replaces it with a new object.
    /// </summary>
    internal BinderBase Invocation;

    /// <summary>
    /// Set to true as the very first step of Initialize, before any slot is written, so it already
    /// reads true if a later step in Initialize throws.
    /// </summary>
    internal bool IsInitialized;

    /// <summary>
    /// Hands b and e to the base container, stores i as the item count, and seeds defaults for the
    /// three targets, the state, the limit and the fourth flag. The case slots, the other flags and
    /// the tolerance get no value here; they are first set in Initialize.
    /// </summary>
    internal ArgumentFlags(
        CalcerNode b,
        AnnotationToolCommand e,
        string i)
        : base(b, e)
    {
        // ItemCountKey is the only key here that comes from CalcerKeys2 and not from this class;
        // CreateCountItem builds the editor bound to it.
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, i);
        // These six defaults are repeated word for word in PropagateChange, so a change to one
        // default must be made in both places or a re-seeded key will differ from a freshly built
        // one.
        SetCalcerLiteral(
            FirstTargetKey,
            false,
            new ConvertTarget(Amount.Default)
        );
        SetCalcerLiteral(
            SecondTargetKey,
            false,
            new ConvertTarget(Amount.Default)
        );
        SetCalcerLiteral(
            ThirdTargetKey,
            false,
            new ConvertTarget(Amount.Default)
        );
        SetCalcerLiteral(
            StateKey,
            false,
            new EntityState(StateKind.Default)
        );
        // Stored as the double 50.0 and not an int, because LimitKey is edited through a
        // DoublePropertyItem in CreateLimitItem.
        SetCalcerLiteral(LimitKey, false, 50.0);
        // The fourth flag is the only boolean with a value from construction on; Initialize later
        // writes false to it again.
        SetCalcerLiteral(FourthFlagKey, false, false);
    }

    /// <summary>
    /// PropertyKey whose owner type is AxisKind and whose value type is ConvertTarget; StateKey and
    /// the other two target keys use the same owner. The owner type is followed by a descriptor
    /// built from decoded strings, then a null and two false arguments that every PropertyKey in
    /// this class shares.
    /// </summary>
    internal static readonly PropertyKey FirstTargetKey = new PropertyKey(
        typeof(AxisKind),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995041225)),
            StringDecoder.GetString(995041250),
            StringDecoder.GetString(995041191),
            StringDecoder.GetString(995041201),
            null
        ),
        typeof(ConvertTarget),
        null,
        false,
        false
    );

    /// <summary>
    /// Same shape and the same first and fourth descriptor strings as FirstTargetKey; only the
    /// second and third strings differ.
    /// </summary>
    internal static readonly PropertyKey SecondTargetKey = new PropertyKey(
        typeof(AxisKind),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995041225)),
            StringDecoder.GetString(995040876),
            StringDecoder.GetString(995040793),
            StringDecoder.GetString(995041201),
            null
        ),
        typeof(ConvertTarget),
        null,
        false,
        false
    );

    /// <summary>
    /// Third key of the target set, built like the other two; PropagateChange re-seeds all three
    /// with the same ConvertTarget(Amount.Default).
    /// </summary>
    internal static readonly PropertyKey ThirdTargetKey = new PropertyKey(
        typeof(AxisKind),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995041225)),
            StringDecoder.GetString(995040808),
            StringDecoder.GetString(995040983),
            StringDecoder.GetString(995041201),
            null
        ),
        typeof(ConvertTarget),
        null,
        false,
        false
    );

    /// <summary>
    /// First of twenty-seven LoadCaseElement keys owned by ArgumentFlags. CaseKey01 through
    /// CaseKey13 pass the same fourth descriptor string, and each has its own resource string and
    /// second and third strings.
    /// </summary>
    internal static readonly PropertyKey CaseKey01 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995040998)),
            StringDecoder.GetString(994823954),
            StringDecoder.GetString(995040923),
            StringDecoder.GetString(995040954),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    /// <summary>
    /// Initialize fills this slot from GetPin02, the same source it uses for CaseKey04.
    /// </summary>
    internal static readonly PropertyKey CaseKey02 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995025261)),
            StringDecoder.GetString(995025158),
            StringDecoder.GetString(995025199),
            StringDecoder.GetString(995040954),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    /// <summary>
    /// Initialize fills this slot from GetPin01, so it starts with the same element as CaseKey01.
    /// </summary>
    internal static readonly PropertyKey CaseKey03 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995025374)),
            StringDecoder.GetString(995025395),
            StringDecoder.GetString(995025283),
            StringDecoder.GetString(995040954),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    internal static readonly PropertyKey CaseKey04 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995024990)),
            StringDecoder.GetString(995025011),
            StringDecoder.GetString(995024926),
            StringDecoder.GetString(995040954),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    /// <summary>
    /// Initialize fills this slot from GetPin08, even though it sits between CaseKey04 and
    /// CaseKey06, which use GetPin02 and GetPin03.
    /// </summary>
    internal static readonly PropertyKey CaseKey05 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995025095)),
            StringDecoder.GetString(995025144),
            StringDecoder.GetString(995025031),
            StringDecoder.GetString(995040954),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    internal static readonly PropertyKey CaseKey06 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995025740)),
            StringDecoder.GetString(994824067),
            StringDecoder.GetString(995025761),
            StringDecoder.GetString(995040954),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    internal static readonly PropertyKey CaseKey07 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995025664)),
            StringDecoder.GetString(995025717),
            StringDecoder.GetString(995025866),
            StringDecoder.GetString(995040954),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    /// <summary>
    /// This slot and CaseKey09 are both filled from GetPin05 in Initialize.
    /// </summary>
    internal static readonly PropertyKey CaseKey08 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995025805)),
            StringDecoder.GetString(994586530),
            StringDecoder.GetString(995025830),
            StringDecoder.GetString(995040954),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    internal static readonly PropertyKey CaseKey09 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995025517)),
            StringDecoder.GetString(995025414),
            StringDecoder.GetString(995025449),
            StringDecoder.GetString(995040954),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    internal static readonly PropertyKey CaseKey10 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995025660)),
            StringDecoder.GetString(995025553),
            StringDecoder.GetString(995025569),
            StringDecoder.GetString(995040954),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    internal static readonly PropertyKey CaseKey11 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995026264)),
            StringDecoder.GetString(994823791),
            StringDecoder.GetString(995026189),
            StringDecoder.GetString(995040954),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    /// <summary>
    /// Initialize fills this slot from GetPin20, not from a pin near its own number.
    /// </summary>
    internal static readonly PropertyKey CaseKey12 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995026194)),
            StringDecoder.GetString(994753645),
            StringDecoder.GetString(995026375),
            StringDecoder.GetString(995040954),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    internal static readonly PropertyKey CaseKey13 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995026426)),
            StringDecoder.GetString(994753942),
            StringDecoder.GetString(995026351),
            StringDecoder.GetString(995040954),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    /// <summary>
    /// CaseKey14 through CaseKey17 share one fourth descriptor string that differs from the one
    /// used by CaseKey01 to CaseKey13.
    /// </summary>
    internal static readonly PropertyKey CaseKey14 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995025986)),
            StringDecoder.GetString(995026039),
            StringDecoder.GetString(995025925),
            StringDecoder.GetString(995026136),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    internal static readonly PropertyKey CaseKey15 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995026095)),
            StringDecoder.GetString(995026752),
            StringDecoder.GetString(995026774),
            StringDecoder.GetString(995026136),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    internal static readonly PropertyKey CaseKey16 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995026725)),
            StringDecoder.GetString(995026910),
            StringDecoder.GetString(995026924),
            StringDecoder.GetString(995026136),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    internal static readonly PropertyKey CaseKey17 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995026851)),
            StringDecoder.GetString(995026516),
            StringDecoder.GetString(995026538),
            StringDecoder.GetString(995026136),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    /// <summary>
    /// CaseKey18 through CaseKey21 share another fourth descriptor string; Initialize fills them
    /// from GetPin21 to GetPin24 in order.
    /// </summary>
    internal static readonly PropertyKey CaseKey18 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995026489)),
            StringDecoder.GetString(995026642),
            StringDecoder.GetString(995026659),
            StringDecoder.GetString(995026608),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    internal static readonly PropertyKey CaseKey19 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995027207)),
            StringDecoder.GetString(995027256),
            StringDecoder.GetString(995027401),
            StringDecoder.GetString(995026608),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    internal static readonly PropertyKey CaseKey20 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995027358)),
            StringDecoder.GetString(995027379),
            StringDecoder.GetString(995027008),
            StringDecoder.GetString(995026608),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    internal static readonly PropertyKey CaseKey21 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995026961)),
            StringDecoder.GetString(995027146),
            StringDecoder.GetString(995027163),
            StringDecoder.GetString(995026608),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    /// <summary>
    /// CaseKey22 through CaseKey27 share one more fourth descriptor string. In RegisterItems their
    /// editors come after the include-children flag and the invocation tree view, not next to
    /// CaseKey21.
    /// </summary>
    internal static readonly PropertyKey CaseKey22 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995027112)),
            StringDecoder.GetString(994753603),
            StringDecoder.GetString(995027805),
            StringDecoder.GetString(995027738),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    internal static readonly PropertyKey CaseKey23 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995027959)),
            StringDecoder.GetString(995027880),
            StringDecoder.GetString(995027897),
            StringDecoder.GetString(995027738),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    /// <summary>
    /// Passes the same third descriptor string as CaseKey23, and only its resource and second
    /// strings differ.
    /// </summary>
    internal static readonly PropertyKey CaseKey24 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995027578)),
            StringDecoder.GetString(995027503),
            StringDecoder.GetString(995027897),
            StringDecoder.GetString(995027738),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    internal static readonly PropertyKey CaseKey25 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995027516)),
            StringDecoder.GetString(994753626),
            StringDecoder.GetString(995027665),
            StringDecoder.GetString(995027738),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    internal static readonly PropertyKey CaseKey26 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995027630)),
            StringDecoder.GetString(995028291),
            StringDecoder.GetString(995028304),
            StringDecoder.GetString(995027738),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    /// <summary>
    /// Passes the same third descriptor string as CaseKey26.
    /// </summary>
    internal static readonly PropertyKey CaseKey27 = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995028269)),
            StringDecoder.GetString(995028422),
            StringDecoder.GetString(995028304),
            StringDecoder.GetString(995027738),
            null
        ),
        typeof(LoadCaseElement),
        null,
        false,
        false
    );

    /// <summary>
    /// Public TypedValueNode, not a PropertyKey, built with AnnotationToolCommand.Precise, where
    /// LimitKey uses Standard. It is first given a value in Initialize, as the double 0.0005, and
    /// CreateToleranceItem builds its editor.
    /// </summary>
    public static readonly TypedValueNode ToleranceKey = new TypedValueNode(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995028439)),
            StringDecoder.GetString(995028360),
            StringDecoder.GetString(995028394),
            StringDecoder.GetString(995027983),
            null
        ),
        AnnotationToolCommand.Precise,
        null,
        null
    );

    /// <summary>
    /// Boolean key that Initialize sets to false. It shares its fourth descriptor string with
    /// StateKey and LimitKey.
    /// </summary>
    internal static readonly PropertyKey FirstFlagKey = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995028124)),
            StringDecoder.GetString(995028145),
            StringDecoder.GetString(995028820),
            StringDecoder.GetString(995028797),
            null
        ),
        typeof(bool),
        null,
        false,
        false
    );

    /// <summary>
    /// Owner type is AxisKind, like the three target keys, and the value type is EntityState. The
    /// constructor and PropagateChange seed it with StateKind.Default.
    /// </summary>
    internal static readonly PropertyKey StateKey = new PropertyKey(
        typeof(AxisKind),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995028988)),
            StringDecoder.GetString(995028881),
            StringDecoder.GetString(995028912),
            StringDecoder.GetString(995028797),
            null
        ),
        typeof(EntityState),
        null,
        false,
        false
    );

    /// <summary>
    /// Public TypedValueNode built with AnnotationToolCommand.Standard. It holds a double, 50.0 by
    /// default, and is edited through CreateLimitItem.
    /// </summary>
    public static readonly TypedValueNode LimitKey = new TypedValueNode(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995028531)),
            StringDecoder.GetString(995028708),
            StringDecoder.GetString(995028722),
            StringDecoder.GetString(995028797),
            null
        ),
        AnnotationToolCommand.Standard,
        null,
        null
    );

    /// <summary>
    /// Of the five flags, this is the only one Initialize sets to true. It shares its fourth
    /// descriptor string with ThirdFlagKey and FourthFlagKey.
    /// </summary>
    internal static readonly PropertyKey SecondFlagKey = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995029341)),
            StringDecoder.GetString(995029366),
            StringDecoder.GetString(995029279),
            StringDecoder.GetString(995036005),
            null
        ),
        typeof(bool),
        null,
        false,
        false
    );

    /// <summary>
    /// Set to false in Initialize; its editor, CreateThirdFlagItem, passes true as the eighth
    /// argument where the first, second and fourth flag editors pass false.
    /// </summary>
    internal static readonly PropertyKey ThirdFlagKey = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995029428)),
            StringDecoder.GetString(995029097),
            StringDecoder.GetString(995029109),
            StringDecoder.GetString(995036005),
            null
        ),
        typeof(bool),
        null,
        false,
        false
    );

    /// <summary>
    /// Uses the same resource string as SecondFlagKey but different second and third strings. It is
    /// the only flag seeded in the constructor and in PropagateChange as well as in Initialize.
    /// </summary>
    internal static readonly PropertyKey FourthFlagKey = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995029341)),
            StringDecoder.GetString(995029054),
            StringDecoder.GetString(995029215),
            StringDecoder.GetString(995036005),
            null
        ),
        typeof(bool),
        null,
        false,
        false
    );

    /// <summary>
    /// When this flag reads true, References also checks each child of Invocation. Initialize sets
    /// it to false, so by default only the twenty-seven slots are checked.
    /// </summary>
    internal static readonly PropertyKey IncludeChildrenKey = new PropertyKey(
        typeof(ArgumentFlags),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString(995029152)),
            StringDecoder.GetString(995029845),
            StringDecoder.GetString(995029878),
            StringDecoder.GetString(995030015),
            null
        ),
        typeof(bool),
        null,
        false,
        false
    );

    /// <summary>
    /// Builds the editor for FirstTargetKey, passing the key twice, this container, the context and
    /// ItemTable, with ConvertTarget.GetValues() as the list of choices. The three target creators
    /// differ only in the key they pass.
    /// </summary>
    internal CalcItem<ConvertTarget> CreateFirstTargetItem()
    {
        return CalcItem<ConvertTarget>.GetOrCreate(
            false,
            FirstTargetKey,
            FirstTargetKey,
            this,
            false,
            true,
            ConvertTarget.GetValues(),
            ColumnMode.Fill,
            false,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            false,
            StringDecoder.GetString(994812518),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Same argument list as CreateFirstTargetItem, bound to SecondTargetKey.
    /// </summary>
    internal CalcItem<ConvertTarget> CreateSecondTargetItem()
    {
        return CalcItem<ConvertTarget>.GetOrCreate(
            false,
            SecondTargetKey,
            SecondTargetKey,
            this,
            false,
            true,
            ConvertTarget.GetValues(),
            ColumnMode.Fill,
            false,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            false,
            StringDecoder.GetString(994812518),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Same argument list as CreateFirstTargetItem, bound to ThirdTargetKey.
    /// </summary>
    internal CalcItem<ConvertTarget> CreateThirdTargetItem()
    {
        return CalcItem<ConvertTarget>.GetOrCreate(
            false,
            ThirdTargetKey,
            ThirdTargetKey,
            this,
            false,
            true,
            ConvertTarget.GetValues(),
            ColumnMode.Fill,
            false,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            false,
            StringDecoder.GetString(994812518),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Runs the base propagation and then writes a default only for keys that report no item.
    /// Values already present, including ones the user picked, stay as they are. Only the six keys
    /// seeded in the constructor are covered; the case slots, the other flags and the tolerance are
    /// never re-seeded here.
    /// </summary>
    internal override void PropagateChange()
    {
        // The base call runs first, so the missing-key checks below see the state the base
        // propagation leaves behind.
        base.PropagateChange();
        // When FirstTargetKey has no item, it gets a fresh ConvertTarget(Amount.Default), the same
        // value the constructor used.
        if (!HasItem(FirstTargetKey))
        {
            SetCalcerLiteral(
                FirstTargetKey,
                false,
                new ConvertTarget(Amount.Default)
            );
        }

        if (!HasItem(SecondTargetKey))
        {
            SetCalcerLiteral(
                SecondTargetKey,
                false,
                new ConvertTarget(Amount.Default)
            );
        }

        if (!HasItem(ThirdTargetKey))
        {
            SetCalcerLiteral(
                ThirdTargetKey,
                false,
                new ConvertTarget(Amount.Default)
            );
        }

        // The state falls back to a new EntityState(StateKind.Default), matching the constructor.
        if (!HasItem(StateKey))
        {
            SetCalcerLiteral(
                StateKey,
                false,
                new EntityState(StateKind.Default)
            );
        }

        // The limit falls back to the double 50.0, matching the constructor.
        if (!HasItem(LimitKey))
        {
            SetCalcerLiteral(LimitKey, false, 50.0);
        }

        // The fourth flag falls back to false, the value Initialize also writes.
        if (!HasItem(FourthFlagKey))
        {
            SetCalcerLiteral(FourthFlagKey, false, false);
        }
    }

    /// <summary>
    /// Fills every case slot from an accessor on GetCommand(), then sets the five flags and the
    /// tolerance, and finally creates Invocation. The mapping from slot to accessor is not one to
    /// one: some accessors feed two slots, and the higher slots use pins out of numeric order.
    /// GetCommand() is called again for each assignment.
    /// </summary>
    internal void Initialize()
    {
        IsInitialized = true;
        // Example of the mapping: CaseKey01 and CaseKey03 both receive GetPin01(), so one element
        // passed to References matches at CaseKey01 before CaseKey03 is reached.
        SetCalcerLiteral(CaseKey01, false, GetCommand().GetPin01());
        SetCalcerLiteral(CaseKey02, false, GetCommand().GetPin02());
        SetCalcerLiteral(CaseKey03, false, GetCommand().GetPin01());
        // CaseKey02 and CaseKey04 both receive GetPin02().
        SetCalcerLiteral(CaseKey04, false, GetCommand().GetPin02());
        SetCalcerLiteral(CaseKey05, false, GetCommand().GetPin08());
        SetCalcerLiteral(CaseKey06, false, GetCommand().GetPin03());
        SetCalcerLiteral(CaseKey07, false, GetCommand().GetPin04());
        // CaseKey08 and CaseKey09 both receive GetPin05().
        SetCalcerLiteral(CaseKey08, false, GetCommand().GetPin05());
        SetCalcerLiteral(CaseKey09, false, GetCommand().GetPin05());
        SetCalcerLiteral(CaseKey10, false, GetCommand().GetPin07());
        SetCalcerLiteral(CaseKey11, false, GetCommand().GetPin09());
        SetCalcerLiteral(CaseKey12, false, GetCommand().GetPin20());
        SetCalcerLiteral(CaseKey13, false, GetCommand().GetPin13());
        // Slots 22 to 27 are written here, before slots 14 to 21. Each of the twenty-seven slots
        // still receives exactly one value.
        SetCalcerLiteral(CaseKey22, false, GetCommand().GetPin18());
        SetCalcerLiteral(CaseKey23, false, GetCommand().GetPin14());
        SetCalcerLiteral(CaseKey24, false, GetCommand().GetPin15());
        SetCalcerLiteral(CaseKey25, false, GetCommand().GetPin19());
        SetCalcerLiteral(CaseKey26, false, GetCommand().GetPin16());
        SetCalcerLiteral(CaseKey27, false, GetCommand().GetPin17());
        // Slots 14 to 17 take GetPin25 to GetPin28 and slots 18 to 21 take GetPin21 to GetPin24,
        // so their pins are not in slot order.
        SetCalcerLiteral(CaseKey14, false, GetCommand().GetPin25());
        SetCalcerLiteral(CaseKey15, false, GetCommand().GetPin26());
        SetCalcerLiteral(CaseKey16, false, GetCommand().GetPin27());
        SetCalcerLiteral(CaseKey17, false, GetCommand().GetPin28());
        SetCalcerLiteral(CaseKey18, false, GetCommand().GetPin21());
        SetCalcerLiteral(CaseKey19, false, GetCommand().GetPin22());
        SetCalcerLiteral(CaseKey20, false, GetCommand().GetPin23());
        SetCalcerLiteral(CaseKey21, false, GetCommand().GetPin24());
        // Flag defaults: only SecondFlagKey starts true. FourthFlagKey is written false again
        // here, replacing whatever value the constructor or PropagateChange left.
        SetCalcerLiteral(FirstFlagKey, false, false);
        SetCalcerLiteral(SecondFlagKey, false, true);
        SetCalcerLiteral(FourthFlagKey, false, false);
        SetCalcerLiteral(ThirdFlagKey, false, false);
        // IncludeChildrenKey is first given a value here. Until then the (bool) read in References
        // has no flag value to unbox.
        SetCalcerLiteral(IncludeChildrenKey, false, false);
        // The tolerance is stored as a double so that it matches CreateToleranceItem's
        // DoublePropertyItem.
        SetCalcerLiteral(ToleranceKey, false, 0.0005);
        // Created last, with this container, the command, two false flags, a descriptor whose
        // ResourceKey uses 7 where the property keys use 11, and an empty host array. It replaces
        // any earlier Invocation, so children added to a previous one are no longer reached by
        // References, Reset or RegisterItems.
        Invocation = new ParameterizedInvocation(
            this,
            GetCommand(),
            false,
            false,
            new CalcerDescriptor(
                new ResourceKey(7, StringDecoder.GetString(995029614)),
                StringDecoder.GetString(995029507),
                StringDecoder.GetString(995029544),
                StringDecoder.GetString(995029733),
                null
            ),
            System.Array.Empty<Dialogs.ICalcerHost>()
        );
    }

    /// <summary>
    /// Checks the twenty-seven slots in key order, CaseKey01 to CaseKey27, with ==, and returns
    /// true at the first match. If IncludeChildrenKey is true, it then checks each child's
    /// SecondValueSeries value. A null b matches any slot whose value reads back as null, such as
    /// every slot after Reset.
    /// </summary>
    internal bool References(ModelElement b)
    {
        // Example: if Initialize stored GetPin02() in CaseKey02 and CaseKey04 and b is that
        // element, the method returns true here at CaseKey02 without reading the rest.
        if (GetValue(CaseKey01) == b)
        {
            return true;
        }

        if (GetValue(CaseKey02) == b)
        {
            return true;
        }

        if (GetValue(CaseKey03) == b)
        {
            return true;
        }

        if (GetValue(CaseKey04) == b)
        {
            return true;
        }

        if (GetValue(CaseKey05) == b)
        {
            return true;
        }

        if (GetValue(CaseKey06) == b)
        {
            return true;
        }

        if (GetValue(CaseKey07) == b)
        {
            return true;
        }

        if (GetValue(CaseKey08) == b)
        {
            return true;
        }

        if (GetValue(CaseKey09) == b)
        {
            return true;
        }

        if (GetValue(CaseKey10) == b)
        {
            return true;
        }

        if (GetValue(CaseKey11) == b)
        {
            return true;
        }

        if (GetValue(CaseKey12) == b)
        {
            return true;
        }

        if (GetValue(CaseKey13) == b)
        {
            return true;
        }

        if (GetValue(CaseKey14) == b)
        {
            return true;
        }

        if (GetValue(CaseKey15) == b)
        {
            return true;
        }

        if (GetValue(CaseKey16) == b)
        {
            return true;
        }

        if (GetValue(CaseKey17) == b)
        {
            return true;
        }

        if (GetValue(CaseKey18) == b)
        {
            return true;
        }

        if (GetValue(CaseKey19) == b)
        {
            return true;
        }

        if (GetValue(CaseKey20) == b)
        {
            return true;
        }

        if (GetValue(CaseKey21) == b)
        {
            return true;
        }

        if (GetValue(CaseKey22) == b)
        {
            return true;
        }

        if (GetValue(CaseKey23) == b)
        {
            return true;
        }

        if (GetValue(CaseKey24) == b)
        {
            return true;
        }

        if (GetValue(CaseKey25) == b)
        {
            return true;
        }

        if (GetValue(CaseKey26) == b)
        {
            return true;
        }

        if (GetValue(CaseKey27) == b)
        {
            return true;
        }

        // The explicit (bool) unboxing expects IncludeChildrenKey to hold a bool, which is only
        // guaranteed after Initialize. When the flag is true, Invocation must be non-null for the
        // loop below.
        if ((bool)GetValue(IncludeChildrenKey))
        {
            // Only the direct children of Invocation are visited. Nothing here descends into the
            // children's own children.
            foreach (BaseNode i in Invocation.Children)
            {
                // The explicit cast to ModelElement throws InvalidCastException if a child's
                // SecondValueSeries holds any other non-null type; a null value casts to null and
                // is then compared with b.
                if ((ModelElement)i.GetValue(ParameterizedCall.SecondValueSeries) == b)
                {
                    return true;
                }
            }
        }

        // Reached only when no slot matched and either IncludeChildrenKey is false or no child's
        // SecondValueSeries equals b.
        return false;
    }

    /// <summary>
    /// Empties Invocation's children and then sets all twenty-seven case slots to null in key
    /// order. The targets, state, limit, tolerance and flags keep their values, and Invocation
    /// itself is kept. Invocation is used without a null check, so Initialize must run first.
    /// </summary>
    internal void Reset()
    {
        // Children are cleared before the slots, so References finds nothing in the children even
        // if IncludeChildrenKey is still true.
        Invocation
            .Children
            .Clear();
        SetCalcerLiteral(CaseKey01, false, null);
        SetCalcerLiteral(CaseKey02, false, null);
        SetCalcerLiteral(CaseKey03, false, null);
        SetCalcerLiteral(CaseKey04, false, null);
        SetCalcerLiteral(CaseKey05, false, null);
        SetCalcerLiteral(CaseKey06, false, null);
        SetCalcerLiteral(CaseKey07, false, null);
        SetCalcerLiteral(CaseKey08, false, null);
        SetCalcerLiteral(CaseKey09, false, null);
        SetCalcerLiteral(CaseKey10, false, null);
        SetCalcerLiteral(CaseKey11, false, null);
        SetCalcerLiteral(CaseKey12, false, null);
        SetCalcerLiteral(CaseKey13, false, null);
        SetCalcerLiteral(CaseKey14, false, null);
        SetCalcerLiteral(CaseKey15, false, null);
        SetCalcerLiteral(CaseKey16, false, null);
        SetCalcerLiteral(CaseKey17, false, null);
        SetCalcerLiteral(CaseKey18, false, null);
        SetCalcerLiteral(CaseKey19, false, null);
        SetCalcerLiteral(CaseKey20, false, null);
        SetCalcerLiteral(CaseKey21, false, null);
        SetCalcerLiteral(CaseKey22, false, null);
        SetCalcerLiteral(CaseKey23, false, null);
        SetCalcerLiteral(CaseKey24, false, null);
        SetCalcerLiteral(CaseKey25, false, null);
        SetCalcerLiteral(CaseKey26, false, null);
        SetCalcerLiteral(CaseKey27, false, null);
    }

    /// <summary>
    /// Calls the base registration with the dictionary b and then adds the editors one at a time in
    /// this sequence: the flags, state and limit, the three targets, case items 1 to 21, the
    /// include-children flag, Invocation's tree view, and case items 22 to 27.
    /// Invocation.CreateTreeView requires Initialize to have run.
    /// </summary>
    protected override void RegisterItems(
        Dictionary<object, Dialogs.IPropertyItem> b)
    {
        base.RegisterItems(b);
        // The flag editors are added as FirstFlag, State, Limit, ThirdFlag, SecondFlag and
        // FourthFlag, which does not follow the numbering of the keys.
        AddItem(CreateFirstFlagItem());
        AddItem(CreateStateItem());
        AddItem(CreateLimitItem());
        AddItem(CreateThirdFlagItem());
        AddItem(CreateSecondFlagItem());
        AddItem(CreateFourthFlagItem());
        AddItem(CreateFirstTargetItem());
        AddItem(CreateSecondTargetItem());
        AddItem(CreateThirdTargetItem());
        AddItem(CreateCaseItem01());
        AddItem(CreateCaseItem02());
        AddItem(CreateCaseItem03());
        AddItem(CreateCaseItem04());
        AddItem(CreateCaseItem05());
        AddItem(CreateCaseItem06());
        AddItem(CreateCaseItem07());
        AddItem(CreateCaseItem08());
        AddItem(CreateCaseItem09());
        AddItem(CreateCaseItem10());
        AddItem(CreateCaseItem11());
        AddItem(CreateCaseItem12());
        AddItem(CreateCaseItem13());
        AddItem(CreateCaseItem14());
        AddItem(CreateCaseItem15());
        AddItem(CreateCaseItem16());
        AddItem(CreateCaseItem17());
        AddItem(CreateCaseItem18());
        AddItem(CreateCaseItem19());
        AddItem(CreateCaseItem20());
        AddItem(CreateCaseItem21());
        // The include-children flag is added just before the invocation tree view whose children
        // References scans when the flag is true.
        AddItem(CreateIncludeChildrenItem());
        // The tree view comes from Invocation itself; on a container where Initialize has not run,
        // Invocation is null at this point.
        AddItem(Invocation.CreateTreeView());
        AddItem(CreateCaseItem22());
        AddItem(CreateCaseItem23());
        AddItem(CreateCaseItem24());
        AddItem(CreateCaseItem25());
        AddItem(CreateCaseItem26());
        AddItem(CreateCaseItem27());
    }

    /// <summary>
    /// Editor for the count string stored from the constructor's i. It uses ColumnMode.None and
    /// passes false as the eleventh argument, where the flag editors pass ColumnMode.Fill and true.
    /// It shares their Ellipsis button style and left alignment.
    /// </summary>
    internal AlignmentProperty CreateCountItem()
    {
        return AlignmentProperty.GetOrCreate(
            CalcerKeys2.ItemCountKey,
            CalcerKeys2.ItemCountKey,
            this,
            false,
            true,
            ColumnMode.None,
            false,
            false,
            false,
            false,
            false,
            GetContext(),
            ItemTable,
            ButtonStyle.Ellipsis,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left
        );
    }

    /// <summary>
    /// Editor for CaseKey01. The choices come from GetCommand().Columns, read again on each call,
    /// unlike the fixed GetValues() lists of the target and state editors. The ninth and sixteenth
    /// arguments are true here, false in the target editors, and a different decoded string is
    /// passed. All twenty-seven case editors are identical apart from their key.
    /// </summary>
    internal CalcItem<LoadCaseElement> CreateCaseItem01()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey01,
            CaseKey01,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Same arguments as CreateCaseItem01, bound to CaseKey02.
    /// </summary>
    internal CalcItem<LoadCaseElement> CreateCaseItem02()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey02,
            CaseKey02,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Same arguments as CreateCaseItem01, bound to CaseKey03.
    /// </summary>
    internal CalcItem<LoadCaseElement> CreateCaseItem03()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey03,
            CaseKey03,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    internal CalcItem<LoadCaseElement> CreateCaseItem04()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey04,
            CaseKey04,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Same arguments as CreateCaseItem01, bound to CaseKey05.
    /// </summary>
    internal CalcItem<LoadCaseElement> CreateCaseItem05()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey05,
            CaseKey05,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    internal CalcItem<LoadCaseElement> CreateCaseItem06()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey06,
            CaseKey06,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    internal CalcItem<LoadCaseElement> CreateCaseItem07()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey07,
            CaseKey07,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Same arguments as CreateCaseItem01, bound to CaseKey08.
    /// </summary>
    internal CalcItem<LoadCaseElement> CreateCaseItem08()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey08,
            CaseKey08,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    internal CalcItem<LoadCaseElement> CreateCaseItem09()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey09,
            CaseKey09,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    internal CalcItem<LoadCaseElement> CreateCaseItem10()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey10,
            CaseKey10,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    internal CalcItem<LoadCaseElement> CreateCaseItem11()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey11,
            CaseKey11,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    internal CalcItem<LoadCaseElement> CreateCaseItem12()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey12,
            CaseKey12,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    internal CalcItem<LoadCaseElement> CreateCaseItem13()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey13,
            CaseKey13,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Same arguments as CreateCaseItem01, bound to CaseKey14, the first of the group that shares a
    /// different fourth descriptor string.
    /// </summary>
    internal CalcItem<LoadCaseElement> CreateCaseItem14()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey14,
            CaseKey14,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    internal CalcItem<LoadCaseElement> CreateCaseItem15()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey15,
            CaseKey15,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    internal CalcItem<LoadCaseElement> CreateCaseItem16()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey16,
            CaseKey16,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    internal CalcItem<LoadCaseElement> CreateCaseItem17()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey17,
            CaseKey17,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Same arguments as CreateCaseItem01, bound to CaseKey18.
    /// </summary>
    internal CalcItem<LoadCaseElement> CreateCaseItem18()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey18,
            CaseKey18,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    internal CalcItem<LoadCaseElement> CreateCaseItem19()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey19,
            CaseKey19,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    internal CalcItem<LoadCaseElement> CreateCaseItem20()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey20,
            CaseKey20,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    internal CalcItem<LoadCaseElement> CreateCaseItem21()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey21,
            CaseKey21,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Same arguments as CreateCaseItem01, bound to CaseKey22. RegisterItems adds this editor after
    /// the invocation tree view.
    /// </summary>
    internal CalcItem<LoadCaseElement> CreateCaseItem22()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey22,
            CaseKey22,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    internal CalcItem<LoadCaseElement> CreateCaseItem23()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey23,
            CaseKey23,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    internal CalcItem<LoadCaseElement> CreateCaseItem24()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey24,
            CaseKey24,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    internal CalcItem<LoadCaseElement> CreateCaseItem25()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey25,
            CaseKey25,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    internal CalcItem<LoadCaseElement> CreateCaseItem26()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey26,
            CaseKey26,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Same arguments as CreateCaseItem01, bound to CaseKey27, the last slot that References checks
    /// and Reset clears.
    /// </summary>
    internal CalcItem<LoadCaseElement> CreateCaseItem27()
    {
        return CalcItem<LoadCaseElement>.GetOrCreate(
            false,
            CaseKey27,
            CaseKey27,
            this,
            false,
            true,
            GetCommand().Columns,
            ColumnMode.Fill,
            true,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            true,
            StringDecoder.GetString(995029648),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Double editor for the tolerance, which Initialize sets to 0.0005. Its argument list is the
    /// same as CreateLimitItem's apart from the key.
    /// </summary>
    internal DoublePropertyItem CreateToleranceItem()
    {
        return DoublePropertyItem.GetOrCreate(
            ToleranceKey,
            ToleranceKey,
            this,
            false,
            true,
            ColumnMode.Fill,
            false,
            true,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Boolean editor for FirstFlagKey, built as an AlignmentProperty with left horizontal
    /// alignment. It uses the same arguments as the second and fourth flag editors.
    /// </summary>
    internal AlignmentProperty CreateFirstFlagItem()
    {
        return AlignmentProperty.GetOrCreate(
            FirstFlagKey,
            FirstFlagKey,
            this,
            false,
            true,
            ColumnMode.Fill,
            false,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            ButtonStyle.Ellipsis,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left
        );
    }

    /// <summary>
    /// Editor for StateKey, with the choices from EntityState.GetValues(). Apart from the key,
    /// value type and choice list, it uses the same arguments as the three target editors.
    /// </summary>
    internal CalcItem<EntityState> CreateStateItem()
    {
        return CalcItem<EntityState>.GetOrCreate(
            false,
            StateKey,
            StateKey,
            this,
            false,
            true,
            EntityState.GetValues(),
            ColumnMode.Fill,
            false,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            false,
            StringDecoder.GetString(994812518),
            ButtonStyle.Ellipsis,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Double editor for LimitKey, which holds 50.0 unless it was changed. It is written on one
    /// line but matches CreateToleranceItem argument for argument, apart from the key.
    /// </summary>
    internal DoublePropertyItem CreateLimitItem()
    {
        return DoublePropertyItem.GetOrCreate(LimitKey, LimitKey, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), ItemTable, ButtonStyle.Ellipsis, null, false, null);
    }

    /// <summary>
    /// Boolean editor for SecondFlagKey, the flag that Initialize sets to true.
    /// </summary>
    internal AlignmentProperty CreateSecondFlagItem()
    {
        return AlignmentProperty.GetOrCreate(
            SecondFlagKey,
            SecondFlagKey,
            this,
            false,
            true,
            ColumnMode.Fill,
            false,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            ButtonStyle.Ellipsis,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left
        );
    }

    /// <summary>
    /// Boolean editor for ThirdFlagKey. It passes true as the eighth argument, as
    /// CreateIncludeChildrenItem does, where the other three flag editors pass false.
    /// </summary>
    internal AlignmentProperty CreateThirdFlagItem()
    {
        return AlignmentProperty.GetOrCreate(
            ThirdFlagKey,
            ThirdFlagKey,
            this,
            false,
            true,
            ColumnMode.Fill,
            false,
            true,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            ButtonStyle.Ellipsis,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left
        );
    }

    /// <summary>
    /// Boolean editor for FourthFlagKey, with the same arguments as the first and second flag
    /// editors.
    /// </summary>
    internal AlignmentProperty CreateFourthFlagItem()
    {
        return AlignmentProperty.GetOrCreate(
            FourthFlagKey,
            FourthFlagKey,
            this,
            false,
            true,
            ColumnMode.Fill,
            false,
            false,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            ButtonStyle.Ellipsis,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left
        );
    }

    /// <summary>
    /// Boolean editor for IncludeChildrenKey, the flag that makes References also check
    /// Invocation's children; it is built with the same arguments as CreateThirdFlagItem.
    /// </summary>
    internal AlignmentProperty CreateIncludeChildrenItem()
    {
        return AlignmentProperty.GetOrCreate(
            IncludeChildrenKey,
            IncludeChildrenKey,
            this,
            false,
            true,
            ColumnMode.Fill,
            false,
            true,
            false,
            false,
            true,
            GetContext(),
            ItemTable,
            ButtonStyle.Ellipsis,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left
        );
    }
}
