using System;

using Dialogs;

/// <summary>
/// A heading of a calculation booklet: its text, on a new page when set, numbered by the chapter
/// it is in when numbered and a prefix is given, in its own style when it has one.
/// </summary>
[Serializable]
internal sealed class ChapterCalcer : RenderOptions
{
    internal ChapterCalcer(CalcerNode owner, AnnotationToolCommand command, BinderBase binder, params ICalcerHost[] hosts)
        : base(owner, command, binder, true, false, hosts)
    {
        SetCalcerLiteral(NumberedKey, false, true);
    }

    internal static BaseNode CreateInstance(CalcerNode owner, AnnotationToolCommand command, BinderBase binder)
    {
        return new ChapterCalcer(owner, command, binder, Array.Empty<ICalcerHost>());
    }

    internal override BaseNode CreateItem(CalcerNode owner, AnnotationToolCommand command, BinderBase binder)
    {
        return CreateInstance(owner, command, binder);
    }

    internal override double WriteReport(ReportBuilder builder, string prefix, bool applyPrefix, BuildContext context, RenderOptions parent = null, int level = 0)
    {
        if (GetValue(StyleKey) is TextStyleCalcer style)
        {
            context = new BuildContext(style);
        }
        if (parent != null && parent != this)
        {
            return 0d;
        }
        if (parent == null && GetValue(NewPageKey) is bool newPage && newPage)
        {
            builder.AddBreak(Aspose.Words.BreakType.PageBreak, false);
        }
        string text = GetTitleText();
        if (applyPrefix && GetValue(NumberedKey) is bool numbered && numbered)
        {
            text = prefix + text;
        }
        bool indent = GetValue(IndentKey) is bool i && i;
        if (parent == this || GetValue(ShowTitleKey) is bool showTitle && showTitle)
        {
            builder.AddText(text, context.GetPrefix(), context.GetTitle(), context.GetFontSize(), context.GetItalic(), context.GetAlignment(), context.GetBold(), context.GetColor(), parent == null, false, parent != null || !indent ? 0 : level + 1);
        }
        return parent == this ? context.GetFontSize() : 0d;
    }
}
