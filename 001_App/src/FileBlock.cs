using System;
using System.Collections.Generic;
using System.IO;
using Aspose.Words;
using Dialogs;

/// <summary>
/// A booklet block that writes the content of a file the user picked (the booklet window's
/// "add image" and "add Excel" buttons make one and set FilePathKey to the chosen file). The
/// block's title is the file's name; a file that is gone or cannot be read writes only the title.
/// </summary>
[Serializable]
internal abstract class FileBlock : RenderOptions
{
    /// <summary>The full path of the file the block writes.</summary>
    internal static readonly CalcerKey FilePathKey = CalcerKey.Framework(typeof(FileBlock), "FilePath", typeof(string));

    internal FileBlock(BlockOwner owner, AnnotationToolCommand command, BinderBase binder, params ICalcerHost[] hosts) : base(owner, command, binder, true, false, hosts)
    {
        SetCalcerLiteral(FilePathKey, false, string.Empty);
    }

    internal string GetFilePath()
    {
        return GetValue(FilePathKey) as string ?? string.Empty;
    }

    protected override void AddSections(Dictionary<object, IPropertyItem> sections)
    {
        AddSection(CreateNameSection());
        AddSection(CreateStyleSection());
        AddSection(CreateTitleSection());
        AddSection(CreateNumberingSection());
        AddSection(CreateBreakSection());
        AddSection(CreateHiddenSection());
        AddSection(AlignmentProperty.GetOrCreate(FilePathKey, FilePathKey, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left));
    }

    /// <summary>The file path is carried over with the common settings.</summary>
    internal override void BindLiterals(BaseNode node)
    {
        FileBlock other = node as FileBlock;
        if (other != null && other.GetType() == GetType())
        {
            base.BindLiterals(node);
            CopyLiteral(FilePathKey, other);
        }
    }

    internal override double RenderBlock(ReportBuilder builder, string key, bool isLast, BuildContext context, RenderOptions parent = null, int level = 0)
    {
        bool showTitle = GetCalcerLiteral(RenderOptions.ShowTitleLiteral);
        bool numbered = GetCalcerLiteral(RenderOptions.NumberingLiteral);
        bool pageBreak = GetCalcerLiteral(RenderOptions.PageBreakLiteral);
        // As the other blocks: page breaks only at the top level, a style of the block's own
        // replaces the one given.
        if (pageBreak && parent == null)
        {
            builder.AddBreak(BreakType.PageBreak, false);
        }
        TextStyleCalcer style = GetCalcerLiteral(RenderOptions.StyleLiteral);
        if (style != null)
        {
            context = new BuildContext(style);
        }
        string path = GetFilePath();
        string name = GetName();
        if (name.Length == 0)
        {
            name = Path.GetFileNameWithoutExtension(path);
        }
        if ((showTitle && parent == null) || parent == this)
        {
            builder.AddText(name, context.GetPrefix(), context.GetTitle(), context.GetFontSize(), context.GetItalic(), context.GetAlignment(), context.GetBold(), context.GetColor(), parent == null, false, parent != null || !numbered ? 0 : level + 1);
        }
        if (parent == null && path.Length != 0 && File.Exists(path))
        {
            try
            {
                WriteFile(builder, path, context);
            }
            catch (IOException)
            {
                // A file locked or changed while the booklet is written leaves only the title.
            }
            catch (InvalidDataException)
            {
            }
            catch (ArgumentException)
            {
            }
        }
        return parent == this ? context.GetFontSize() : 0d;
    }

    /// <summary>Writes the content of the file at <paramref name="path"/> into the report.</summary>
    protected abstract void WriteFile(ReportBuilder builder, string path, BuildContext context);
}
