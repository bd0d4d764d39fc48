/*
 * Item that selects a named object in the ETABS model: it stores an object name, a selection mode
 * and a flag, and shows one editor for each. In CreateInEtabs a set flag clears the current
 * selection first. With no stored name a message is reported and nothing is selected; otherwise
 * the named object is selected and the view is refreshed.
 */
using static PrilaFens.WinMain;
using CSiAPIv1;
using Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

[Serializable]
internal sealed class SelectedObjectItem : CalcItemBase
{
    internal static readonly PropiertyBuilder
        ObjectNameProperty = new PropiertyBuilder(typeof(SelectedObjectItem), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995068709)), StringDecoder.GetString(995068894), StringDecoder.GetString(995068927), StringDecoder.GetString(994778409), null), typeof(NamedGuid), null, false, false),
        IsSelectedProperty = new PropiertyBuilder(typeof(SelectedObjectItem), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995068812)), StringDecoder.GetString(995068833), StringDecoder.GetString(995068532), StringDecoder.GetString(994778409), null), typeof(bool), null, false, false),
        ObjectTypeProperty = new PropiertyBuilder(typeof(SelectedObjectItem), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995068440)), StringDecoder.GetString(995068621), StringDecoder.GetString(995068654), StringDecoder.GetString(994778409), null), typeof(PropiertyType), null, false, false);
    /// <summary>
    /// New items start with no object name, the flag set and SelectMode.Add as the type, so by
    /// default a run clears the selection and then adds the named object.
    /// </summary>
    internal SelectedObjectItem(CalcerList<CalcItemBase> gS_Project, AnnotationToolCommand command, string section, string matCol, params ICalcerHost[] vs) : base(gS_Project, command, section, vs)
    {
        SetCalcerLiteral(ObjectNameProperty, false, null);
        SetCalcerLiteral(IsSelectedProperty, false, true);
        SetCalcerLiteral(ObjectTypeProperty, false, new PropiertyType(SelectMode.Add));
    }

    internal CalcItem<NamedGuid> CreateObjectListItem()
    {
        return CalcItem<NamedGuid>.GetOrCreate(false, ObjectNameProperty, ObjectNameProperty, this, false, true, GetObjectOptions(), ColumnMode.Stretch, false, false, false, false, true, NumericalParameter(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Default, null, false, null);
    }

    internal AlignmentProperty CreateSelectedFlagItem()
    {
        return AlignmentProperty.GetOrCreate(IsSelectedProperty, IsSelectedProperty, this, false, true, ColumnMode.Stretch, false, true, false, false, true, NumericalParameter(), CaseTextSource, ButtonStyle.Default, null, false, null, false, HorizontalAlignment.Left);
    }

    internal CalcItem<PropiertyType> CreateObjectTypeItem()
    {
        return CalcItem<PropiertyType>.GetOrCreate(false, ObjectTypeProperty, ObjectTypeProperty, this, false, true, PropiertyType.All(), ColumnMode.Stretch, false, false, false, false, true, NumericalParameter(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Default, null, false, null);
    }

    /// <summary>
    /// Choices are the current building's stories. A stored name whose text matches no story is put
    /// first in a new list so it stays visible among the options; for example, with stories L1 and
    /// L2 and a stored L9, the options are L9, L1, L2.
    /// </summary>
    private IEnumerable<NamedGuid> GetObjectOptions()
    {
        NamedGuid selected = GetCalcerValue(ObjectNameProperty);
        if (selected == null || MBuilding.Current().Stories.Any(n => n.ToString() == selected.ToString()))
        {
            return MBuilding.Current().Stories;
        }
        var options = new ObservableCollection<NamedGuid>();
        options.Add(selected);
        foreach (NamedGuid story in MBuilding.Current().Stories)
        {
            options.Add(story);
        }
        return options;
    }

    protected override void Populate(Dictionary<object, IPropertyItem> tmpPropCopies)
    {
        base.Populate(tmpPropCopies);
        AddPropier(CreateObjectListItem());
        AddPropier(CreateObjectTypeItem());
        AddPropier(CreateSelectedFlagItem());
    }

    /// <summary>
    /// A null model returns at once, skipping both clearing and selection without reporting
    /// anything; only a missing object name is reported, indented at the given index.
    /// </summary>
    internal override void CreateInEtabs(cSapModel SapModel, PausableWorker worker, int index)
    {
        if (SapModel == null)
        {
            return;
        }
        bool clearSelection = GetCalcerValue(IsSelectedProperty);
        PropiertyType objectType = GetCalcerValue(ObjectTypeProperty);
        if (clearSelection)
        {
            etabs_cSapModel2020.SelectObj.ClearSelection();
        }
        NamedGuid selected = GetCalcerValue(ObjectNameProperty);
        if (selected == null)
        {
            worker.ReportIndentedMessage(StringDecoder.GetString(995068669), index, true);
            return;
        }
        // The stored type's mode is passed to ApplySelection together with the application's ETABS
        // data; RefreshView then redraws the view so the new selection is shown.
        selected.ApplySelection(objectType.Mode, SapModel, winMainThis.EtabsData);
        SapModel.View.RefreshView(0, false);
    }

}
