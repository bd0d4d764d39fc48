/*
 * Paragraph block that writes its text into a Word document builder, using either formatting fixed
 * at construction or formatting copied from a BuildContext. Output only happens in ApplyTo, which
 * attaches an optional level-based setting, writes the text through
 * DocumentHelpers.WriteFormattedText, and may then end the paragraph. SetText can replace the text
 * at any point before ApplyTo runs.
 */
using Aspose.Words;
using System.Drawing;

namespace PrilaFens;

internal sealed class ParagraphElement : Block2
{
	/// <summary>
	/// Reads every format value from the context once, at construction, and chains to the overload
	/// that takes an alignment, so hasAlignment ends up true.
	/// </summary>
	public ParagraphElement(string text, BuildContext context, bool addLineBreak = false, bool enabled = true, int level = 0) : this(text, context.GetPrefix(), context.GetTitle(), context.GetFontSize(), context.GetItalic(), context.GetAlignment(), context.GetBold(), context.GetColor(), addLineBreak, enabled, level)
	{
	}

	public ParagraphElement(string text, string fontName, string styleName, double fontSize, bool bold, bool italic, Color color, bool addLineBreak, bool enabled, int level = 0) : base(enabled)
	{
		this.level = level;
		// With no alignment stored, ApplyTo calls the WriteFormattedText overload that takes no
		// alignment.
		this.hasAlignment = false;
		this.addLineBreak = addLineBreak;
		this.text = text;
		this.fontName = fontName;
		this.styleName = styleName;
		this.fontSize = fontSize;
		this.bold = bold;
		this.italic = italic;
		this.color = color;
	}

	public ParagraphElement(string text, string fontName, string styleName, double fontSize, bool bold, ParagraphAlignment alignment, bool italic, Color color, bool addLineBreak, bool enabled, int level = 0) : base(enabled)
	{
		this.level = level;
		this.hasAlignment = true;
		this.addLineBreak = addLineBreak;
		this.text = text;
		this.fontName = fontName;
		this.styleName = styleName;
		this.fontSize = fontSize;
		this.bold = bold;
		this.alignment = alignment;
		this.italic = italic;
		this.color = color;
	}

	public string GetText()
	{
		return this.text;
	}

	public void SetText(string text)
	{
		this.text = text;
	}

	internal override void ApplyTo(DocumentBuilder builder, BuildContext context)
	{
		SettingItem setting = null;
		// A positive level adds a SettingItem that carries the level as text; a level of zero or
		// below writes no setting.
		if (this.level > 0)
		{
			setting = new SettingItem(StringDecoder.GetString(994831489), this.level.ToString(), false);
		}
		if (this.hasAlignment)
		{
			if (setting != null)
			{
				// The font size drops by one for each level past the first, so a context size of
				// 14 at level 3 gives 12.
				DocumentHelpers.WriteFormattedText(builder, this.text, context.GetPrefix(), context.GetTitle(), (double)context.GetFontSize() - this.level + 1.0, context.GetItalic(), context.GetAlignment(), context.GetBold(), context.GetColor(), base.IsEnabled(), setting);
			}
			// This runs whether or not the level write above happened, so with a positive level
			// the text is written twice.
			DocumentHelpers.WriteFormattedText(builder, this.text, this.fontName, this.styleName, this.fontSize, this.bold, this.alignment, this.italic, this.color, base.IsEnabled(), null);
		}
		else
		{
			if (setting != null)
			{
				DocumentHelpers.WriteFormattedText(builder, this.text, context.GetPrefix(), context.GetTitle(), (double)context.GetFontSize() - this.level + 1.0, context.GetItalic(), context.GetAlignment(), context.GetBold(), context.GetColor(), base.IsEnabled(), setting);
			}
			DocumentHelpers.WriteFormattedText(builder, this.text, this.fontName, this.styleName, this.fontSize, this.bold, this.italic, this.color, base.IsEnabled(), setting);
		}
		if (this.addLineBreak)
		{
			// KeepWithNext follows the enabled flag and is set before Writeln ends the paragraph.
			builder.ParagraphFormat.KeepWithNext = base.IsEnabled();
			builder.Writeln();
		}
	}

	private int level;

	private bool hasAlignment;

	private bool addLineBreak;

	private string text;

	private string fontName;

	private string styleName;

	private double fontSize;

	private bool bold;

	private bool italic;

	private Color color;

	private ParagraphAlignment alignment;
}
