/*
 * Holds a calculation node that gathers named valuation sources, pairs each new source name with a
 * column of the owning command, and exposes its title, selected story, item count and sorted entry
 * names as calcer literals for a property grid. The constructor seeds default literals, then
 * builds one DetailPanel as the only child, then creates the Stories list. RegisterSource adds
 * each source and creates a BindingSource over Stories for each new name. RefreshLiterals restores
 * only literals that are no longer valid, while RefreshSortedNames always overwrites the sorted
 * names from Entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

[Serializable]
internal sealed partial class ArgumentInfo : CalcerBase
{
    /// <summary>
    /// Created once in the constructor; GetContentRow returns it, GetChildren reports it as the
    /// only child, and BuildDescriptors merges its detail items.
    /// </summary>
    private readonly DetailPanel detailPanel;

    internal CalcerList<BindingSource> Stories;

    /// <summary>
    /// Has no initializer and is not assigned here, so it stays null unless set from elsewhere.
    /// </summary>
    internal List<ValueTuple<string, string, double, double, double, double>> Bounds;

    /// <summary>
    /// The constructor replaces this empty list with the passed list itself, not a copy, so it is
    /// null if the caller passes null.
    /// </summary>
    internal List<BinderContext> Columns = new();

    internal List<ValuationInputs> Sources = new();

    internal List<SnapshotState> Filters = new();

    /// <summary>
    /// Entries feeds both the sorted-names literal and the sorted grid. Edits appear there only
    /// after RefreshSortedNames, RefreshLiterals on an invalid key, or a new CreateSortedGrid call.
    /// </summary>
    internal List<CacheItem> Entries = new();
    internal List<ItemRecord> Groups = new();
    internal List<RowItem> Rows = new();
    internal List<AssignResult> Tags = new();
    internal List<AlertItem> Alerts = new();

    /// <summary>
    /// The base receives e.GetKey06() followed by the hosts in s; Union drops duplicates, so
    /// passing that same host again in s adds nothing.
    /// </summary>
    internal ArgumentInfo(
        CalcerNode                  b,
        AnnotationToolCommand       e,
        string                      i,
        bool                        m,
        List<BinderContext>         p,
        BuildingLevel               r,
        params Dialogs.ICalcerHost[] s) :
        base(b, e, new[] { e.GetKey06() }.Union(s).ToArray())
    {
        // Defaults are set before Columns, the panel and Stories are assigned, so Stories is still
        // null here. The story defaults to the first of e's element rules, or null if it has none.
        SetCalcerLiteral(TitleKey, false, GetDefaultTitle());
        SetCalcerLiteral(ShowOptions, false, (object)true);
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994620332));
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, i);
        SetCalcerLiteral(StoryKey, false, e.ElementRules.FirstOrDefault());
        // The sorted names start as an empty array and are filled from Entries later.
        SetCalcerLiteral(SortedNamesKey, false, new CacheItem[0]);

        Columns = p;

        detailPanel = new DetailPanel(
            this, GetCommand(), null, 0.0, 0.0, r, 0, false, true, true, null, false, false, 0.0);

        Stories = new CalcerList<BindingSource>(this, true, GetContext());
    }

    static internal readonly CalcerKey StoryKey = new(typeof(ArgumentInfo), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994619975)), StringDecoder.GetString(994818957), StringDecoder.GetString(994620024), StringDecoder.GetString(994669226), null), typeof(StoryInfo), null, false, false);
    static internal readonly CalcerKey TitleKey = new(typeof(ArgumentInfo), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994619913)), StringDecoder.GetString(994820125), StringDecoder.GetString(994619938), StringDecoder.GetString(994620107), null), typeof(ProviderOptions), null, false, false);
    static internal readonly CalcerKey SortedNamesKey = new(typeof(ArgumentInfo), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994620126)), StringDecoder.GetString(994745639), StringDecoder.GetString(994815350), StringDecoder.GetString(994620147), null), typeof(System.Collections.IList), null, true, true);

    internal DetailPanel GetContentRow() => detailPanel;

    /// <summary>
    /// A new one-element array is built on each call.
    /// </summary>
    [SpecialName]
    internal override IEnumerable<object> GetChildren() => new DetailPanel[] { detailPanel };

    internal StoryInfo GetSelectedStory() => GetCalcerLiteral(StoryKey);
    internal IEnumerable<BindingSource> GetStories() => Stories;

    private string GetDefaultTitle()
    {
        return StringDecoder.GetString(994620770);
    }

    /// <summary>
    /// Only invalid literals are reset, so a still-valid title or names list is kept. The names
    /// fallback is an array copy of Entries taken now. The base refresh runs last.
    /// </summary>
    internal override void RefreshLiterals()
    {
        if (!IsValid(TitleKey))
        {
            SetCalcerLiteral(TitleKey, false, GetDefaultTitle());
        }

        if (!IsValid(SortedNamesKey))
        {
            SetCalcerLiteral(SortedNamesKey, false, Entries.ToArray());
        }

        base.RefreshLiterals();
    }

    /// <summary>
    /// Unlike RefreshLiterals, this overwrites the names whether or not the current value is valid.
    /// </summary>
    internal void RefreshSortedNames()
    {
        SetCalcerLiteral(SortedNamesKey, false, Entries.ToArray());
    }

    /// <summary>
    /// Every source gets this node as Context and is appended to Sources. A source whose full Name
    /// is already present returns right after being added, so only the first source with a given
    /// name creates a BindingSource.
    /// </summary>
    internal void RegisterSource(ValuationInputs b)
    {
        b.Context = this;
        var text = b.Name;
        var text2 = text.Split('.')[0];
        if (this.Sources.Select(dx => dx.Name).Contains(text))
        {
            this.Sources.Add(b);
            return;
        }
        this.Sources.Add(b);
        // The story index is reserved before the column search.
        int i = this.Stories.NextIndex();
        // The fallback is the command's first column, or null if it has none.
        LoadCaseElement target = this.GetCommand().Columns.FirstOrDefault<LoadCaseElement>();
        int num5 = -1;
        // The name part before the first '.' is compared case-sensitively with each column name.
        // The first exact hit wins and skips the fuzzy search.
        LoadCaseElement match = (from bk in this.GetCommand().Columns
                                 where bk.GetName() == text2
                                 select bk).FirstOrDefault<LoadCaseElement>();
        if (match != null)
        {
            target = match;
        }
        else
        {
            // Scores each column by its shared leading characters, ignoring case, minus one if the
            // lengths differ. For example, "Beam" scores 4 against "beam" and 3 against "Beams".
            foreach (LoadCaseElement bh2 in this.GetCommand().Columns)
            {
                string text3 = text.Replace(StringDecoder.GetString(994620597), string.Empty);
                string text4 = bh2.GetName();
                int num6 = Math.Min(text3.Length, text4.Length);
                int j = 0;
                if (text3.Length != text4.Length)
                {
                    j--;
                }
                for (int k = 0; k < num6; k++)
                {
                    if (text3[k].ToString().ToLower() != text4[k].ToString().ToLower())
                    {
                        break;
                    }
                    j++;
                }
                // Because the comparison is strictly greater, ties keep the earlier column. Since
                // the best score starts at -1, a column scoring -1 never replaces the fallback.
                if (j > num5)
                {
                    num5 = j;
                    target = bh2;
                }
            }
        }
        // The first substring found, in the order tested, decides the kind; if none matches, the
        // kind stays 0.
        ColumnSpec type = 0;
        if (text.Contains(StringDecoder.GetString(994621256)))
        {
            type = ColumnSpec.Kind2;
        }
        else if (text.Contains(StringDecoder.GetString(994621250)))
        {
            type = ColumnSpec.Kind3;
        }
        else if (text.Contains(StringDecoder.GetString(994621268)))
        {
            type = ColumnSpec.Kind1;
        }
        else if (text.Contains(StringDecoder.GetString(994621295)))
        {
            type = ColumnSpec.Kind5;
        }
        else if (text.Contains(StringDecoder.GetString(994621281)))
        {
            type = ColumnSpec.Kind6;
        }
        else if (text.Contains(StringDecoder.GetString(994621307)))
        {
            type = ColumnSpec.Kind4;
        }
        // No reference to the new BindingSource is kept; it receives Stories, the command, this
        // node, the reserved index, the full name, the chosen column and the kind.
        new BindingSource(this.Stories, this.GetCommand(), this, i, text, target, type, Array.Empty<Dialogs.ICalcerHost>());
    }

    [SpecialName]
    public override bool IsExpandable()
    {
        return true;
    }

    /// <summary>
    /// The base descriptors come first, then the descriptors in the order of the calls. Detail
    /// items that are BindableBase are wrapped in a NamedColumn; other items are added unchanged.
    /// </summary>
    protected override void BuildDescriptors(Dictionary<Object, Dialogs.IPropertyItem> dict)
    {
        base.BuildDescriptors(dict);

        AddDescriptor(CreateNameColumn());
        AddDescriptor(CreateTitleColumn());
        AddDescriptor(CreateCommonColumn());
        AddDescriptor(CreateExtraColumn());
        AddDescriptor(CreateStoryGrid());
        foreach (Dialogs.IPropertyItem item in detailPanel.BuildDetailItems())
        {
            if (item is BindableBase t1)
                AddDescriptor(new NamedColumn(StringDecoder.GetString(994829646), StringDecoder.GetString(994746461), t1));
            else
                AddDescriptor(item);
        }
        AddDescriptor(CreateStoryList());
        AddDescriptor(CreateSortedGrid());
    }

    internal AlignmentProperty? CreateTitleColumn()
    {
        // Bound to ItemCountKey, which the constructor set to the string argument i.
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Unsorted, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Inline, null, false, null, false, HorizontalAlignment.Left);
    }

    internal SortedObservableList<BindingSource>? CreateStoryList()
    {
        return SortedObservableList<BindingSource>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994621298)), StringDecoder.GetString(994621223), StringDecoder.GetString(994621223), StringDecoder.GetString(994621223), null), Stories, true, CaseTextSource, false, false, ViewMode.SnapBinCenter, null, null, null, null, false);
    }

    internal CalcItem<StoryInfo>? CreateStoryGrid()
    {
        // Bound to StoryKey, offering the command's UIListStories as the choices.
        return CalcItem<StoryInfo>.GetOrCreate(false, StoryKey, StoryKey, this, false, true, GetCommand().UIListStories, ColumnMode.SortedDescending, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Inline, null, false, null);
    }

    internal AlignmentProperty? CreateNameColumn()
    {
        return AlignmentProperty.GetOrCreate(TitleKey, TitleKey, this, true, true, ColumnMode.Unsorted, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Inline, null, true, null, false, HorizontalAlignment.Left);
    }

    internal CalcItem<CacheItem>? CreateSortedGrid()
    {
        // The choices are Entries sorted ascending by Name and copied when this is called, so
        // later edits need a new call.
        return CalcItem<CacheItem>.GetOrCreate(true, SortedNamesKey, SortedNamesKey, this, false, true,
            Entries.OrderBy(b => b.Name).ToArray(), ColumnMode.SortedDescending, false, false, false, true, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Inline, null, false, null);
    }
}
