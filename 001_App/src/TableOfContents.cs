using System;
using System.Collections.Generic;
using System.Linq;

using Dialogs;

/// <summary>
/// The table of contents of a calculation booklet: its title, then one line per chapter of the
/// booklet (the chapters listed beside it and, indented, the chapters inside them), numbered the
/// way the chapters number themselves. Written only while visible.
/// </summary>
[Serializable]
internal sealed class TableOfContents : RenderOptions
{
    internal TableOfContents(CalcerNode owner, AnnotationToolCommand command, BinderBase binder, params ICalcerHost[] hosts)
        : base(owner, command, binder, true, false, hosts)
    {
        SetCalcerLiteral(VisibleKey, false, true);
        SetCalcerLiteral(NewPageKey, false, true);
    }

    internal static BaseNode CreateInstance(CalcerNode owner, AnnotationToolCommand command, BinderBase binder)
    {
        return new TableOfContents(owner, command, binder, Array.Empty<ICalcerHost>());
    }

    internal override BaseNode CreateItem(CalcerNode owner, AnnotationToolCommand command, BinderBase binder)
    {
        return CreateInstance(owner, command, binder);
    }

    internal override void AttachItems(BaseNode target)
    {
        base.AttachItems(target);
        AssociateCalcer(VisibleKey, target as CalcerBase);
    }

    internal override double WriteReport(ReportBuilder builder, string prefix, bool applyPrefix, BuildContext context, RenderOptions parent = null, int level = 0)
    {
        // A search for another block (parent given) passes by; the contents list only the chapters.
        if (parent != null || !(GetValue(VisibleKey) is bool visible && visible))
        {
            return 0d;
        }
        if (GetValue(StyleKey) is TextStyleCalcer style)
        {
            context = new BuildContext(style);
        }
        if (GetValue(NewPageKey) is bool newPage && newPage)
        {
            builder.AddBreak(Aspose.Words.BreakType.PageBreak, false);
        }
        if (GetValue(ShowTitleKey) is bool showTitle && showTitle)
        {
            builder.AddText(GetTitleText(), context, true, false, 0);
        }
        BinderBase list = GetBinder();
        if (list != null)
        {
            WriteEntries(builder, context, list.Children, string.Empty, 0);
        }
        return 0d;
    }

    private static void WriteEntries(ReportBuilder builder, BuildContext context, IEnumerable<BaseNode> blocks, string prefix, int depth)
    {
        int number = 1;
        foreach (ContainerNode chapter in blocks.OfType<ContainerNode>().OrderBy(b => b.GetOrder()))
        {
            bool numbered = chapter.GetValue(NumberedKey) is bool n && n;
            string chapterPrefix = prefix;
            if (numbered)
            {
                chapterPrefix = prefix + number.ToString() + StringDecoder.GetString(994814685);
                number++;
            }
            builder.AddText((numbered ? chapterPrefix : string.Empty) + chapter.GetTitleText(), context.GetPrefix(), context.GetTitle(), context.GetFontSize(), context.GetItalic(), context.GetAlignment(), context.GetBold(), context.GetColor(), true, false, depth);
            WriteEntries(builder, context, chapter.GetChildCollection().Children, chapterPrefix, depth + 1);
        }
    }
}
