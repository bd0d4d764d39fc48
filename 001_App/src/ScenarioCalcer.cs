/*
 * Persists eight user settings through RegistryStore, all under one shared section key: two
 * doubles, two string lists, two BucketItem slots, a RunContext mode and a ChoiceValue level. The
 * constructor reads each stored value, falling back to a default, and seeds it into the base
 * entity with SetCalcerLiteral. From then on the calcer literal holds the live value:
 * RegisterNodes builds one editor node per setting over it, and the Read* accessors return it.
 * ApplyCalcerValues writes the current literals back under the same key pairs the constructor
 * read, so the next construction restores what was saved.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
internal sealed class ScenarioCalcer : EntityBase
{
    private AnnotationToolCommand owner;
    /// <summary>
    /// Neither default array is assigned in the constructor, so each stays null until its setter
    /// runs; the page-name and tag-name nodes receive whatever the field holds at the moment they
    /// are created.
    /// </summary>
    private string[] pageNamesDefault;
    private string[] tagNamesDefault;

    /// <summary>
    /// The base entity is built from the command's allies, a fresh CalcerOptions and an empty host
    /// array; the loaded settings are stored only after the base constructor has finished.
    /// </summary>
    internal ScenarioCalcer(AnnotationToolCommand b) :
            base(b.allies, new CalcerOptions(), System.Array.Empty<Dialogs.ICalcerHost>())
    {
        owner = b;

        // Each read names the same section and its own value key, and falls back to the given
        // default when nothing is stored, here 0 for both numbers.
        double firstNumber = RegistryStore.ReadDouble(StringDecoder.GetString(994812280), StringDecoder.GetString(994812173), 0d);
        double secondNumber = RegistryStore.ReadDouble(StringDecoder.GetString(994812280), StringDecoder.GetString(994812187), 0d);
        // The two name lists are stored as one comma-joined string, the same separator
        // ApplyCalcerValues writes with; a missing value yields an empty array.
        string[] pageNames = RegistryStore.ReadArray(StringDecoder.GetString(994812280), StringDecoder.GetString(994812193), new string[0], ',', true);
        string[] tagNames = RegistryStore.ReadArray(StringDecoder.GetString(994812280), StringDecoder.GetString(994812212), new string[0], ',', true);
        // The stored slot value passes through ToString and int.Parse, so anything that is not
        // integer text makes int.Parse throw a FormatException; 17 is the fallback when no value
        // exists, and ApplyCalcerValues writes the slot back through ToNumber().
        BucketItem firstSlot = new BucketItem(int.Parse(RegistryStore.ReadValue(StringDecoder.GetString(994812280), StringDecoder.GetString(994812363), 17).ToString()));
        BucketItem secondSlot = new BucketItem(int.Parse(RegistryStore.ReadValue(StringDecoder.GetString(994812280), StringDecoder.GetString(994812378), 17).ToString()));
        // The stored mode is cast to DriftOrigin, with Auto as the default, and wrapped in a
        // RunContext; the level is built the same way from ChoiceKind with Third as the default.
        // Both are written back as plain ints.
        RunContext mode = new RunContext((DriftOrigin)RegistryStore.ReadValue(StringDecoder.GetString(994812280), StringDecoder.GetString(994812389), DriftOrigin.Auto));
        ChoiceValue level = new ChoiceValue((ChoiceKind)RegistryStore.ReadValue(StringDecoder.GetString(994812280), StringDecoder.GetString(994812405), ChoiceKind.Third));

        // Referencing the static nodes here forces their initializers to run first, so the keys
        // already exist when the loaded values are attached to them.
        SetCalcerLiteral(FirstNumber, false, firstNumber);
        SetCalcerLiteral(SecondNumber, false, secondNumber);
        SetCalcerLiteral(StoryDriftTable.StoryNamesLiteral, false, pageNames);
        SetCalcerLiteral(StoryDriftTable.LoadNamesLiteral, false, tagNames);
        SetCalcerLiteral(FirstSlot, false, firstSlot);
        SetCalcerLiteral(SecondSlot, false, secondSlot);
        SetCalcerLiteral(StoryDriftTable.ModeLiteral, false, mode);
        SetCalcerLiteral(StoryLevelTable.LevelLiteral, false, level);
    }

    /// <summary>
    /// Both number nodes share one descriptor shape (resource category 12, the same final string,
    /// AnnotationToolCommand.Literal) and differ only in their name strings, so changing one
    /// usually means changing the other the same way.
    /// </summary>
    internal static readonly TypedValueNode FirstNumber = new TypedValueNode(typeof(ScenarioCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994812290)), StringDecoder.GetString(994812343), StringDecoder.GetString(994811985), StringDecoder.GetString(994811950), default(System.ValueTuple<bool, byte, byte, byte, byte>?)), AnnotationToolCommand.Literal,
            null, null);

    internal static readonly TypedValueNode SecondNumber = new TypedValueNode(typeof(ScenarioCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994812127)), StringDecoder.GetString(994812144), StringDecoder.GetString(994812050), StringDecoder.GetString(994811950), default(System.ValueTuple<bool, byte, byte, byte, byte>?)), AnnotationToolCommand.Literal,
            null, null);

    /// <summary>
    /// The slot nodes are list nodes whose element type is BucketItem, which is how a single stored
    /// integer becomes a choice among BucketCatalog items.
    /// </summary>
    internal static readonly TypedListNode FirstSlot = new TypedListNode(typeof(ScenarioCalcer), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994812753)), StringDecoder.GetString(994812682), StringDecoder.GetString(994812695), StringDecoder.GetString(994812874), default(System.ValueTuple<bool, byte, byte, byte, byte>?)), typeof(BucketItem), null, false, false);

    internal static readonly TypedListNode SecondSlot = new TypedListNode(typeof(ScenarioCalcer), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994812813)), StringDecoder.GetString(994812838), StringDecoder.GetString(994812851), StringDecoder.GetString(994812874), default(System.ValueTuple<bool, byte, byte, byte, byte>?)), typeof(BucketItem), null, false, false);

    /// <summary>
    /// Reads each live literal with a hard cast, so the stored types must match those the
    /// constructor set; a literal replaced by another type throws InvalidCastException here before
    /// anything is written.
    /// </summary>
    internal void ApplyCalcerValues()
    {
        object[] pageNames = (object[])GetCalcerValue(StoryDriftTable.StoryNamesLiteral);
        object[] tagNames = (object[])GetCalcerValue(StoryDriftTable.LoadNamesLiteral);
        double firstNumber = (double)GetCalcerValue(FirstNumber);
        double secondNumber = (double)GetCalcerValue(SecondNumber);
        BucketItem firstSlot = (BucketItem)GetCalcerValue(FirstSlot);
        BucketItem secondSlot = (BucketItem)GetCalcerValue(SecondSlot);
        RunContext mode = (RunContext)GetCalcerValue(StoryDriftTable.ModeLiteral);
        ChoiceValue level = (ChoiceValue)GetCalcerValue(StoryLevelTable.LevelLiteral);

        RegistryStore.WriteValue(StringDecoder.GetString(994812280), StringDecoder.GetString(994812173), firstNumber);
        RegistryStore.WriteValue(StringDecoder.GetString(994812280), StringDecoder.GetString(994812187), secondNumber);
        // Each list element is converted with ToString and the results are joined with commas,
        // mirroring the split in the constructor.
        RegistryStore.WriteArray(StringDecoder.GetString(994812280), StringDecoder.GetString(994812193), pageNames.Select(x => x.ToString()).ToArray(), ',');
        RegistryStore.WriteArray(StringDecoder.GetString(994812280), StringDecoder.GetString(994812212), tagNames.Select(x => x.ToString()).ToArray(), ',');
        RegistryStore.WriteValue(StringDecoder.GetString(994812280), StringDecoder.GetString(994812363), firstSlot.ToNumber());
        RegistryStore.WriteValue(StringDecoder.GetString(994812280), StringDecoder.GetString(994812378), secondSlot.ToNumber());
        // The mode and level are stored as the int values of their enums, matching the casts used
        // when they are read back.
        RegistryStore.WriteValue(StringDecoder.GetString(994812280), StringDecoder.GetString(994812389), (int)mode.Origin);
        RegistryStore.WriteValue(StringDecoder.GetString(994812280), StringDecoder.GetString(994812405), (int)level.Kind);
    }

    /// <summary>
    /// Base registration runs first; then exactly one node is added for each of the eight settings,
    /// with the level node placed before the two slot nodes and the mode node last.
    /// </summary>
    protected override void RegisterNodes(Dictionary<object, Dialogs.IPropertyItem> b)
    {
        base.RegisterNodes(b);

        AddNode(CreateFirstNumberNode());
        AddNode(CreateSecondNumberNode());
        AddNode(CreatePageNamesNode());
        AddNode(CreateTagNamesNode());
        AddNode(CreateLevelNode());
        AddNode(CreateFirstSlotNode());
        AddNode(CreateSecondSlotNode());
        AddNode(CreateModeNode());
    }

    internal DoublePropertyItem CreateFirstNumberNode()
    {
        return DoublePropertyItem.GetOrCreate(FirstNumber, FirstNumber, this, false, true, ColumnMode.Wide, true, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Small, null, true, null);
    }

    internal DoublePropertyItem CreateSecondNumberNode()
    {
        return DoublePropertyItem.GetOrCreate(SecondNumber, SecondNumber, this, false, true, ColumnMode.Wide, true, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Small, null, true, null);
    }

    internal CalcItem<string> CreatePageNamesNode()
    {
        // Unlike the slot, level and mode nodes, the two name-list nodes pass true as their first
        // argument and take the nullable default arrays as their choice source.
        return CalcItem<string>.GetOrCreate(true, StoryDriftTable.StoryNamesLiteral, StoryDriftTable.StoryNamesLiteral, this, false, true, pageNamesDefault, ColumnMode.Wide, false, false, false, true, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Small, null, false, null);
    }

    internal CalcItem<string> CreateTagNamesNode()
    {
        return CalcItem<string>.GetOrCreate(true, StoryDriftTable.LoadNamesLiteral, StoryDriftTable.LoadNamesLiteral, this, false, true, tagNamesDefault, ColumnMode.Wide, false, false, false, true, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Small, null, false, null);
    }

    internal CalcItem<BucketItem> CreateFirstSlotNode()
    {
        // Both slot nodes offer the full BucketCatalog item list as their choices, asked for again
        // each time a node is created.
        return CalcItem<BucketItem>.GetOrCreate(false, FirstSlot, FirstSlot, this, false, true, BucketCatalog.GetItems(), ColumnMode.Wide, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Small, null, false, null);
    }

    internal CalcItem<BucketItem> CreateSecondSlotNode()
    {
        return CalcItem<BucketItem>.GetOrCreate(false, SecondSlot, SecondSlot, this, false, true, BucketCatalog.GetItems(), ColumnMode.Wide, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Small, null, false, null);
    }

    internal CalcItem<ChoiceValue> CreateLevelNode()
    {
        return CalcItem<ChoiceValue>.GetOrCreate(false, StoryLevelTable.LevelLiteral, StoryLevelTable.LevelLiteral, this, false, true, ChoiceValue.GetChoices(), ColumnMode.Wide, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Small, null, false, null);
    }

    internal string[] GetPageNamesDefault()
    {
        // Returns the reference itself, so changes to the array are visible to node creation later
        // on.
        return pageNamesDefault;
    }

    internal void SetPageNamesDefault(string[] b)
    {
        pageNamesDefault = b;
    }

    internal string[] GetTagNamesDefault()
    {
        return tagNamesDefault;
    }

    internal void SetTagNamesDefault(string[] b)
    {
        tagNamesDefault = b;
    }

    internal double ReadFirstNumber()
    {
        // The typed Read* accessors return the live literal, which reflects edits not yet saved by
        // ApplyCalcerValues.
        return GetCalcerValue(FirstNumber);
    }

    internal double ReadSecondNumber()
    {
        return GetCalcerValue(SecondNumber);
    }

    internal string[] ReadPageNames()
    {
        System.Collections.IList cln = GetCalcerValue(StoryDriftTable.StoryNamesLiteral);
        List<string> res = new List<string>();
        // The foreach casts each element to string, so a non-string entry throws
        // InvalidCastException; an empty list yields an empty array.
        foreach (string cl in cln)
        {
            res.Add(cl);
        }
        return res.ToArray();
    }

    internal string[] ReadTagNames()
    {
        System.Collections.IList cln = GetCalcerValue(StoryDriftTable.LoadNamesLiteral);
        List<string> res = new List<string>();
        foreach (string cl in cln)
        {
            res.Add(cl);
        }
        return res.ToArray();
    }

    internal BucketItem ReadFirstSlot()
    {
        return GetCalcerValue(FirstSlot);
    }

    internal BucketItem ReadSecondSlot()
    {
        return GetCalcerValue(SecondSlot);
    }

    internal RunContext ReadMode()
    {
        return GetCalcerValue(StoryDriftTable.ModeLiteral);
    }

    internal ChoiceValue ReadLevel()
    {
        return GetCalcerValue(StoryLevelTable.LevelLiteral);
    }

    internal CalcItem<RunContext> CreateModeNode()
    {
        // The mode node differs from the level and slot nodes only in its tenth argument, which is
        // true here.
        return CalcItem<RunContext>.GetOrCreate(false, StoryDriftTable.ModeLiteral, StoryDriftTable.ModeLiteral, this, false, true, RunContext.GetChoices(), ColumnMode.Wide, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Small, null, false, null);
    }
}
