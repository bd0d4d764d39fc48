using System;

namespace Views
{
    /// <summary>
    /// A part of a report the preview window lays out after its title block: it writes its
    /// paragraphs and tables into the builder with the four styles the window gives (bold,
    /// normal, and two italic bold ones).
    /// </summary>
    internal sealed class ReportTemplate
    {
        private readonly Action<ReportBuilder, BuildContext, BuildContext, BuildContext, BuildContext> write;

        internal ReportTemplate(Action<ReportBuilder, BuildContext, BuildContext, BuildContext, BuildContext> write)
        {
            this.write = write;
        }

        /// <summary>Writes the part into <paramref name="builder"/>.</summary>
        internal void Write(ReportBuilder builder, BuildContext boldStyle, BuildContext normalStyle, BuildContext firstDerived, BuildContext secondDerived)
        {
            write?.Invoke(builder, boldStyle, normalStyle, firstDerived, secondDerived);
        }
    }
}
