/*
 * Sets up a locked container node with five stored values: four text values that start as "0" and
 * a page-region choice that starts as Footer. It also stores a label, the given path and a section
 * name, then installs its own child container. OnRefresh writes the five defaults again whenever
 * the first column value is missing, and then hands off to the base refresh. RegisterProperties
 * builds an editor for each of the five values and records each one as an extra dependency.
 * OnSettingsFileLoaded walks the children in order and adds one named record to a settings file.
 */
using PrilaFens.DB_SettingsData;
using Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

[Serializable]
internal sealed class ListEntry : ContainerNode
{


    /// <summary>
    /// The base constructor gets null as its third argument, and the hosts are passed through
    /// unchanged.
    /// </summary>
    internal ListEntry(CalcerNode parent, AnnotationToolCommand data, string path, params ICalcerHost[] hosts) : base(parent, data, null, hosts)
    {
        IsLocked = true;

        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994698204));
        // The path argument is stored as given under ItemCountKey.
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, path);

        // FirstOrDefault yields the element type's default (null for reference types) when
        // FinishDesign is empty, and that default is what gets stored.
        SetCalcerLiteral(RenderOptions.SectionName, false, data.FinishDesign.FirstOrDefault());

        // These five starting values match the ones OnRefresh writes, so a new node and a
        // refreshed node that lacked them end up the same.
        SetCalcerLiteral(FirstColumnKey, false, "0");
        SetCalcerLiteral(SecondColumnKey, false, "0");
        SetCalcerLiteral(ThirdColumnKey, false, "0");
        SetCalcerLiteral(FourthColumnKey, false, "0");
        SetCalcerLiteral(ItemsKey, false, new PageRegionChoice(PageRegion.Footer));



        // SidePanelControls of the version this file came from: ContainerNode's child list (ChildItems), a
        // ContainerElement made the same way; this node puts its own in place.
        this.ChildItems = new ContainerElement(this, data, false, true,
       new(new(7, "General_Design_Data"), "Data Summery", "Data Summery", "Refresh Design"),
            Array.Empty<ICalcerHost>());


    }

    /// <summary>
    /// All four column keys belong to ListEntry, share the same first number and last descriptor
    /// string, and declare DefaultOptions as their value type. They differ only in the middle
    /// descriptor text.
    /// </summary>
    internal static readonly CalcerProperty FirstColumnKey = new(typeof(ListEntry), new(new(11, StringDecoder.GetString(994698166)), "1/2 Span", "Mid-Span", StringDecoder.GetString(994697791)), typeof(DefaultOptions), null, false, false);
    internal static readonly CalcerProperty SecondColumnKey = new(typeof(ListEntry), new(new(11, StringDecoder.GetString(994697920)), "1/4 Span", "Quater-Span", StringDecoder.GetString(994697791)), typeof(DefaultOptions), null, false, false);
    internal static readonly CalcerProperty ThirdColumnKey = new(typeof(ListEntry), new(new(11, StringDecoder.GetString(994698571)), "1/2 Corner", "Mid-Corner", StringDecoder.GetString(994697791)), typeof(DefaultOptions), null, false, false);
    internal static readonly CalcerProperty FourthColumnKey = new(typeof(ListEntry), new(new(11, StringDecoder.GetString(994698703)), "1/2 Off Corner", "Mid-Off Corner", StringDecoder.GetString(994697791)), typeof(DefaultOptions), null, false, false);
    /// <summary>
    /// Unlike the four text keys, this key is declared with PageRegionChoice because its stored value
    /// is a PageRegionChoice, not a string.
    /// </summary>
    internal static readonly CalcerProperty ItemsKey = new(typeof(ListEntry), new(new(11, StringDecoder.GetString(994698317)), "Last Moment", StringDecoder.GetString(994698352), StringDecoder.GetString(994697791)), typeof(PageRegionChoice), null, false, false);

    /// <summary>
    /// FirstColumnKey acts as the only marker. If it is absent, all five values are overwritten,
    /// even ones that already exist. If it is present, nothing is restored, so a missing second,
    /// third or fourth key alone stays missing.
    /// </summary>
    internal override void OnRefresh()
    {
        if (!HasItem(FirstColumnKey))
        {
            SetCalcerLiteral(FirstColumnKey, false, "0");
            SetCalcerLiteral(SecondColumnKey, false, "0");
            SetCalcerLiteral(ThirdColumnKey, false, "0");
            SetCalcerLiteral(FourthColumnKey, false, "0");
            SetCalcerLiteral(ItemsKey, false, new PageRegionChoice(PageRegion.Footer));
        }
        base.OnRefresh();
    }

    /// <summary>
    /// The node reports itself as expandable whatever its children are.
    /// </summary>
    public override bool IsExpandable() => true;

    /// <summary>
    /// The base registration runs before the five editors of this node are created and recorded.
    /// </summary>
    protected override void RegisterProperties(Dictionary<object, IPropertyEntry> properties)
    {

        base.RegisterProperties(properties);

        RecordExtraDependencies(CreateFirstColumn());
        RecordExtraDependencies(CreateSecondColumn());
        RecordExtraDependencies(CreateThirdColumn());
        RecordExtraDependencies(CreateFourthColumn());
        RecordExtraDependencies(CreateItemsSelector());


    }

    /// <summary>
    /// The four Create*Column methods differ only in the key. Each passes its key twice and lays
    /// out the editor flat and left-aligned.
    /// </summary>
    internal AlignmentProperty CreateFirstColumn()
    {

        return AlignmentProperty.GetOrCreate(FirstColumnKey, FirstColumnKey, this, false, true, ColumnMode.Ignore, false, false, false, false, false,
            GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);

    }

    internal AlignmentProperty CreateSecondColumn()
    {

        return AlignmentProperty.GetOrCreate(SecondColumnKey, SecondColumnKey, this, false, true, ColumnMode.Ignore, false, false, false, false, false,
            GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);

    }

    internal AlignmentProperty CreateThirdColumn()
    {

        return AlignmentProperty.GetOrCreate(ThirdColumnKey, ThirdColumnKey, this, false, true, ColumnMode.Ignore, false, false, false, false, false,
            GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);

    }

    internal AlignmentProperty CreateFourthColumn()
    {

        return AlignmentProperty.GetOrCreate(FourthColumnKey, FourthColumnKey, this, false, true, ColumnMode.Ignore, false, false, false, false, false,
            GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);

    }

    /// <summary>
    /// Unlike the column editors, this one uses ColumnMode.Dropdown and sets one more flag to true.
    /// </summary>
    internal CalcItem<PageRegionChoice> CreateItemsSelector()
    {

        // The dropdown choices come from PageRegionChoice.GetValues().
        return CalcItem<PageRegionChoice>.CreateItem(false, ItemsKey, ItemsKey, this, false, true, PageRegionChoice.GetValues(),
            ColumnMode.Dropdown, false, false, false, false, true, GetContext(), CaseTextSource,
            false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null
        );

    }

    /// <summary>
    /// A null node returns at once, so the base AttachItems is never called with null.
    /// </summary>
    internal override void AttachItems(BaseNode node)
    {
        if (node is null) return;
        base.AttachItems(node);
    }

    // The base of the version this file came from declared these two as virtual; ContainerNode, its base
    // here, does not, so they are this node's own.
    internal bool IsSelectable => true;

    /// <summary>
    /// Visits the children in ChildItems order, then wraps the tuple list and this node's display
    /// name in a DBD_Daft and adds it to Data.
    /// </summary>
    internal void OnSettingsFileLoaded(DBFile_Solid Data)
    {
        var Dd = new List<(string name, string text, bool abbrv, bool HasParameters, bool NewTextBlock, int WhereRowIsAdded, string HongX2, (string Fonttype_, string Fontcolor_, string content_, double BTSize, bool IsSmall, bool IsSuperSet, Aspose.Words.ParagraphAlignment align))>()
        { };

        // The rows in their order (Controls_ForEachRow of the other version).
        foreach (BaseNode PrObj in ChildItems.GetOrderedItems())
        {
            // The cast goes through object so that it compiles for any child type. It throws
            // InvalidCastException at run time for a child that is not a RenderOptions.
            var SJHE = (RenderOptions)(object)PrObj;


        }
        // The record is named by GetDisplayName, so its name follows this node's display name at
        // load time.
        var DD = new DBD_Daft(GetDisplayName(), Dd);
        Data.AddData(DD);
    }
}
