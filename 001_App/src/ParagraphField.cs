/*
 * Renders a paragraph-level field into a report as either a page break or a single text line. The
 * constructor stores the same string as both the label and the item count. AppendChild keeps only
 * other ParagraphField nodes and ignores null and every other type. In WriteToReport, a null p
 * gives a page break and a result of 0; p equal to this node writes text and returns its font
 * size; any other p writes nothing and returns 0.
 */
using System;
using System.Collections.Generic;
using System.Text;

[Serializable]
internal sealed class ParagraphField : RenderOptions
{
	internal ParagraphField(OwnerNode b, AnnotationToolCommand e, BinderBase i, params CalcerInterop.ICalcerHost[] m) : base(b, e, i, false, false, m)
	{
		SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994700392));
		SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, StringDecoder.GetString(994700392));
	}

	protected override void AddParagraphChildren(Dictionary<object, CalcerInterop.IPropertyItem> b)
	{
		AddItem(CreateTextItem());
	}

	internal override BaseNode CreateFieldInstance(OwnerNode b, AnnotationToolCommand e, BinderBase i) => CreateParagraphField(b, e, i);

	internal static BaseNode CreateParagraphField(OwnerNode b, AnnotationToolCommand e, BinderBase i) => new ParagraphField(b, e, i, System.Array.Empty<CalcerInterop.ICalcerHost>());

	internal override void AppendChild(BaseNode b)
	{
		if (b == null)
		{
			return;
		}
		if (b is ParagraphField)
		{
			base.AppendChild(b);
			return;
		}
	}

	internal override double WriteToReport(ReportBuilder b, string e, bool i, BuildContext m, RenderOptions p = null, int r = 0)
	{
		TextStyleCalcer s = GetCalcerValue(RenderOptions.StyleKey);
		if (s != null)
		{
			m = new BuildContext(s);
			// Nested output halves the size above 8: 12 becomes 8 + (12 - 8) / 2 = 10, and 8 or
			// less stays unchanged.
			if (p != null && m.GetFontSize() > 8d)
			{
				m.SetFontSize(8d + (m.GetFontSize() - 8d) / 2d);
			}
		}
		if (p != null)
		{
			m.SetAlignment(Aspose.Words.ParagraphAlignment.Right);
		}
		string x = StringDecoder.GetString(994700411);
		if (p == null)
		{
			b.AddBlock(new BreakInsertion(Aspose.Words.BreakType.PageBreak, false));
		}
		else if (ReferenceEquals(p, this))
		{
			b.AddText(x, m.GetPrefix(), m.GetTitle(), m.GetFontSize(), m.GetItalic(), m.GetAlignment(), m.GetBold(), m.GetColor(), p == null, false, p != null ? 0 : r + 1);
		}
		// Only the text branch reports a font size.
		if (ReferenceEquals(p, this))
		{
			return m.GetFontSize();
		}
		return 0d;
	}
}
