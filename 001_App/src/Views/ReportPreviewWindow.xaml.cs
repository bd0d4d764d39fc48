/*
 * Shows a generated PDF report inside a WebView2 browser control. When the window has loaded, it
 * creates a WebView2 environment with its user-data folder under local application data, turns off
 * the browser's context menu and then builds the report. Font names are resolved once and cached
 * in static fields. The report gets title lines plus the content of one template taken from the
 * map given to the constructor. The builder's output is saved as PDF, base64-encoded, wrapped in
 * page text and loaded with NavigateToString.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Drawing.Text;
using System.Collections.Generic;
using Aspose.Words;
using Microsoft.Web.WebView2.Core;

namespace Views
{
    public sealed partial class ReportPreviewWindow : Fluent.RibbonWindow, IF.AUDD
    {
        internal bool IsReady;
        private Dictionary<string, ReportTemplate> templates;

        internal ReportPreviewWindow(Dictionary<string, ReportTemplate> templateMap)
        {
            InitializeComponent();
            templates = templateMap;

            // RenderDocument runs only after EnsureCoreWebView2Async has finished, because
            // ShowDocument uses CoreWebView2, which is null before initialization completes.
            Loaded += async (sender, e) =>
            {
                CoreWebView2Environment environment = await CoreWebView2Environment.CreateAsync(null, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ResourceStrings.dgn(-684942187)));
                await PreviewBrowser.EnsureCoreWebView2Async(environment);
                PreviewBrowser.CoreWebView2.ContextMenuRequested += OnContextMenuRequested;
                // Together with OnContextMenuRequested marking each request handled, this keeps
                // any context menu from appearing over the preview.
                PreviewBrowser.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                PreviewBrowser.CoreWebView2.Settings.HiddenPdfToolbarItems = CoreWebView2PdfToolbarItems.MoreSettings;

                RenderDocument();
            };
        }

        /// <summary>
        /// These fields are static, so every window shares them. An empty string means the font has
        /// not been resolved yet, so each lookup runs at most once per process.
        /// </summary>
        private static string HeadingFontName = string.Empty;
        private static string BodyFontName = string.Empty;

        bool IF.AUDD.IsAccepted()
        {
            return IsReady;
        }

        private async void RenderDocument()
        {
            // The fallback name is assigned before the search. If no installed family matches, the
            // name keeps the fallback, and because it is no longer empty the search is not
            // repeated.
            if (HeadingFontName == string.Empty)
            {
                HeadingFontName = ResourceStrings.dgn(-684942274);
                InstalledFontCollection fonts = new InstalledFontCollection();
                // Families matching the first substring come before those matching the second,
                // then the third, so FirstOrDefault picks by that priority. The match ignores case
                // because both sides are lowercased.
                FontFamily headingFont = fonts.Families.Where(font => font.Name.ToLower().Contains(ResourceStrings.dgn(-684941364).ToLower())).Concat(fonts.Families.Where(font =>
                font.Name.ToLower().Contains(ResourceStrings.dgn(-684941320).ToLower()))).Concat(fonts.Families.Where(font =>
                font.Name.ToLower().Contains(ResourceStrings.dgn(-684941334).ToLower()))).FirstOrDefault();
                if (headingFont != null)
                {
                    HeadingFontName = headingFont.Name;
                }
            }

            if (BodyFontName == string.Empty)
            {
                BodyFontName = ResourceStrings.dgn(-684942274);
                InstalledFontCollection fonts = new InstalledFontCollection();
                FontFamily bodyFont = fonts.Families.Where(font => font.Name.ToLower().Contains(ResourceStrings.dgn(-684942306).ToLower())).Concat(fonts.Families.Where(font => font.Name.ToLower().Contains(ResourceStrings.dgn(-684942321).ToLower()))).FirstOrDefault();
                if (bodyFont != null)
                {
                    BodyFontName = bodyFont.Name;
                }
            }

            // White page, portrait A4, with a margin of 72 on each of the four sides.
            ReportBuilder builder = new ReportBuilder(Color.White, Orientation.Portrait, PaperSize.A4, (72, 72, 72, 72));

            // All styles share both font names and centre alignment; they differ only in size,
            // weight and colour.
            BuildContext titleStyle = new BuildContext(HeadingFontName, BodyFontName, 14d, true, false, ParagraphAlignment.Center, Color.DarkRed);
            BuildContext subtitleStyle = new BuildContext(HeadingFontName, BodyFontName, 14d, false, false, ParagraphAlignment.Center, Color.DarkBlue), boldStyle = new BuildContext(HeadingFontName, BodyFontName, 10d, true, false, ParagraphAlignment.Center, Color.Black), normalStyle = new BuildContext(HeadingFontName, BodyFontName, 10d, false, false, ParagraphAlignment.Center, Color.Black);

            BuildContext firstDerived = boldStyle.Clone();
            firstDerived.SetItalic(true);
            BuildContext secondDerived = boldStyle.Clone();
            secondDerived.SetItalic(true);

            builder.AddText(ResourceStrings.dgn(-684942286), titleStyle, true, false, 0);
            builder.AddText(ResourceStrings.dgn(-684942269), subtitleStyle, true, false, 0);
            // Two empty lines separate the headings from the template content.
            builder.AddText(string.Empty, subtitleStyle, true, false, 0);
            builder.AddText(string.Empty, subtitleStyle, true, false, 0);

            // If the key is missing, no exception is raised and the preview shows only the title
            // lines.
            if (templates.TryGetValue(ResourceStrings.dgn(-684942233), out ReportTemplate template))
            {
                template.Write(builder, boldStyle, normalStyle, firstDerived, secondDerived);
            }

            ShowDocument(builder);
        }

        private void OnContextMenuRequested(object sender, CoreWebView2ContextMenuRequestedEventArgs e)
        {
            e.Handled = true;
        }

        private void ShowDocument(ReportBuilder builder)
        {
            // The PDF bytes are not written to disk here; they travel inside the page string
            // passed to NavigateToString.
            string encodedDocument = Convert.ToBase64String(builder.SaveToBytes(SaveFormat.Pdf));
            string page = ResourceStrings.dgn(-684942147) + encodedDocument + ResourceStrings.dgn(-684941840);

            PreviewBrowser.CoreWebView2.NavigateToString(page);
        }
    }
}
