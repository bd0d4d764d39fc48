/*
 * Runs a model's analysis and concrete design steps according to two boolean options shown as
 * checkboxes. The constructor sets both options to false, and Populate adds their checkboxes after
 * the base items. Execute reads the options and runs analysis and then design, reporting a message
 * through the worker before each step.
 */
using System.Collections.Generic;
using System.Windows;
using CSiAPIv1;
using Dialogs;

[System.Serializable]
internal sealed class SaveAndAnalyze : CalcItemBase
{
    internal SaveAndAnalyze(ItemManager<CalcItemBase> manager, AnnotationToolCommand command, string id, string title, params ICalcerHost[] hosts) : base(manager, command, id, hosts)
    {
        // Both options start as false.
        SetCalcerLiteral(RunAnalysisFlag, false, true);
        SetCalcerLiteral(RunDesignFlag, false, true);
    }

    /// <summary>
    /// These static descriptors are shared by every instance and declare each option's value type
    /// as bool.
    /// </summary>
    internal static readonly CalcerLiteral RunAnalysisFlag = new CalcerLiteral(typeof(SaveAndAnalyze), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995077328)), StringDecoder.GetString(995077253), StringDecoder.GetString(995077271), StringDecoder.GetString(994778409), null), typeof(bool), null, false, false);
    internal static readonly CalcerLiteral RunDesignFlag = new CalcerLiteral(typeof(SaveAndAnalyze), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995077306)), StringDecoder.GetString(995077999), StringDecoder.GetString(995078014), StringDecoder.GetString(994778409), null), typeof(bool), null, false, false);

    internal AlignmentProperty CreateRunAnalysisItem()
    {
        return AlignmentProperty.GetOrCreate(RunAnalysisFlag, RunAnalysisFlag, this, false, true, ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.CheckBox, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateRunDesignItem()
    {
        return AlignmentProperty.GetOrCreate(RunDesignFlag, RunDesignFlag, this, false, true, ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.CheckBox, null, false, null, false, HorizontalAlignment.Left);
    }

    protected override void Populate(Dictionary<object, ICalcerProperty> items)
    {
        // Base items come first, then the analysis and design checkboxes in that order.
        base.Populate(items);
        AddItem(CreateRunAnalysisItem());
        AddItem(CreateRunDesignItem());
    }

    internal override void Execute(cSapModel model, PausableWorker worker, int indent)
    {
        if (model == null)
        {
            return;
        }
        bool runAnalysis = GetCalcerLiteral(RunAnalysisFlag);
        bool runDesign = GetCalcerLiteral(RunDesignFlag);
        // Analysis runs when either flag is set. For example, with runAnalysis false and runDesign
        // true, analysis runs and then design.
        if (runAnalysis | runDesign)
        {
            // If ReportIndentedMessage returns false, the method returns before this step. With a
            // null worker, nothing is reported and the step still runs.
            if (worker != null && !worker.ReportIndentedMessage(StringDecoder.GetString(994780404), indent, true))
            {
                return;
            }
            PrilaFens.WinMain.etabs_cSapModel2020.Analyze.RunAnalysis();
        }
        // Design starts only after the analysis step above has been reached in the same call.
        if (runDesign)
        {
            if (worker != null && !worker.ReportIndentedMessage(StringDecoder.GetString(994780327), indent, true))
            {
                return;
            }
            PrilaFens.WinMain.etabs_cSapModel2020.DesignConcrete.StartDesign();
        }
    }
}
