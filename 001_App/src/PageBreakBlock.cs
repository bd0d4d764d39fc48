/*
 * A report block that can start a new page and writes one paragraph of text in the style its
 * calcers supply. Render reads its flags from calcers and inserts a page break only when rendered
 * at top level. It then switches to a style-derived BuildContext and writes the text through
 * ReportBuilder.AddText. It returns the font size used when rendered with itself as parent, and 0
 * otherwise.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using System.Text;
using Aspose.Words;

[Serializable()]
sealed class PageBreakBlock : RenderOptions
{
	internal PageBreakBlock(NodeOwner owner, AnnotationToolCommand command, BinderBase binder, params Dialogs.ICalcerHost[] hosts) : base(owner, command, binder, true, false, hosts)
	{
		// The label and item count entries get decoded literal strings. The prefix flag starts
		// false, so the caller's prefix is left off the text until that flag changes.
		SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994704783));
		SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, StringDecoder.GetString(994704788));
		SetCalcerLiteral(RenderOptions.PrefixFlagKey, false, (object)false);
	}

	/// <summary>
	/// Registers the seven calcers this block exposes.
	/// </summary>
	protected override void RegisterChildren(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> tableReferences)
	{
		RegisterCalcer(GetLabelCalcer());
		RegisterCalcer(GetStyleSourceCalcer());
		RegisterCalcer(GetFirstFlagCalcer());
		RegisterCalcer(GetIndentFlagCalcer());
		RegisterCalcer(GetTextCalcer());
		RegisterCalcer(GetPrefixFlagCalcer());
		RegisterCalcer(GetPageBreakFlagCalcer());
	}

	internal override BaseNode CreateNode(NodeOwner owner, AnnotationToolCommand command, BinderBase binder)
	{
		return Create(owner, command, binder);
	}

	internal static BaseNode Create(NodeOwner owner, AnnotationToolCommand command, BinderBase binder)
	{
		return new PageBreakBlock(owner, command, binder);
	}

	/// <summary>
	/// Only PageBreakBlock children reach the base. Null and any other node type are ignored
	/// without error.
	/// </summary>
	internal override void AddChild(BaseNode child)
	{
		if(child == null) return;
		if(child is PageBreakBlock)
		{
			base.AddChild(child);
			return;
		}
	}

	internal override double Render(ReportBuilder builder, string prefix, bool isLast, BuildContext context, RenderOptions parent = null, int level = 0)
	{
		bool writeText = GetCalcerValue(RenderOptions.FirstFlagKey);
		bool indent = GetCalcerValue(RenderOptions.IndentFlagKey);
		if((bool)GetCalcerValue(RenderOptions.PageBreakFlagKey) && parent == null)
		{
			builder.AddBreak(BreakType.PageBreak, false);
		}
		TextStyleCalcer style = GetCalcerValue(RenderOptions.StyleSourceKey);
		if(style != null)
		{
			context = new BuildContext(style);
			// Nested renders halve the part of the size above 8. For example, 14 becomes 8 + (14 -
			// 8) / 2 = 11, while a size of 8 or less stays unchanged.
			if(parent != null && context.GetFontSize() > 8)
			{
				context.SetFontSize(8 + (context.GetFontSize() - 8) / 2);
			}
		}
		// When no style source is set, this changes the alignment on the context object the caller
		// passed in, not on a copy.
		if(parent != null)
		{
			context.SetAlignment(Aspose.Words.ParagraphAlignment.Right);
		}
		bool usePrefix = GetCalcerValue(RenderOptions.PrefixFlagKey);
		string text = GetText();
		if(usePrefix)
		{
			text = prefix + text;
		}
		// && binds tighter than ||, so text is written either at top level with the first flag
		// set, or when the block is its own parent, whatever that flag says.
		if(writeText && parent == null || (object)parent == (object)this)
		{
			// The last argument is 0 for nested renders or when indenting is off, and level + 1
			// otherwise; for example, level 2 gives 3.
			builder.AddText(text, context.GetPrefix(), context.GetTitle(), context.GetFontSize(), context.GetItalic(), context.GetAlignment(), context.GetBold(), context.GetColor(), parent == null, false, parent != null || !indent ? 0 : level + 1);
		}
		if((object)parent == (object)this)
		{
			return context.GetFontSize();
		}
		return 0;
	}
}
