// Part of the stand-in for Aspose.Words (a paid library, not to be used): PDFsharp needs a font
// resolver where it has no platform fonts of its own (Linux, Mono). This one hands PDFsharp one
// regular and one bold TrueType face found in the system's font folders, whatever family is asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Fonts;

namespace Aspose.Words
{
    internal sealed class SystemFontResolver : IFontResolver
    {
        private static readonly object Gate = new object();
        private readonly string regular;
        private readonly string bold;

        private SystemFontResolver(string regular, string bold)
        {
            this.regular = regular;
            this.bold = bold;
        }

        /// <summary>Sets this resolver once, unless another one is already set.</summary>
        internal static void Install()
        {
            lock (Gate)
            {
                if (GlobalFontSettings.FontResolver != null)
                {
                    return;
                }
                List<string> files = FontFolders().Where(Directory.Exists)
                    .SelectMany(d => Directory.EnumerateFiles(d, "*.ttf", SearchOption.AllDirectories)).ToList();
                string Find(params string[] names) => names.Select(n => files.FirstOrDefault(f => string.Equals(Path.GetFileName(f), n, StringComparison.OrdinalIgnoreCase))).FirstOrDefault(f => f != null);
                string plain = Find("arial.ttf", "DejaVuSans.ttf", "LiberationSans-Regular.ttf") ?? files.FirstOrDefault()
                    ?? throw new InvalidOperationException("No TrueType font was found for writing PDF files.");
                GlobalFontSettings.FontResolver = new SystemFontResolver(plain, Find("arialbd.ttf", "DejaVuSans-Bold.ttf", "LiberationSans-Bold.ttf") ?? plain);
            }
        }

        private static IEnumerable<string> FontFolders()
        {
            yield return Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
            yield return "/usr/share/fonts";
            yield return "/usr/local/share/fonts";
            yield return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fonts");
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return new FontResolverInfo(isBold ? "bold" : "regular", isBold && bold == regular, isItalic);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(faceName == "bold" ? bold : regular);
        }
    }
}
