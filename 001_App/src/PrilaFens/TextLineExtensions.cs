using System;

namespace PrilaFens
{
    /// <summary>
    /// The line form the translation export writes: a text's lines (split at CR LF, LF or CR)
    /// joined again with the given separator, so every line of the file ends the same way.
    /// </summary>
    internal static class TextLineExtensions
    {
        internal static string JoinM(this string text, string separator)
        {
            if (text == null)
            {
                return string.Empty;
            }
            return string.Join(separator, text.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None));
        }
    }
}
