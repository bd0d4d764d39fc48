using System.Linq;
using System.Windows;
using App.Views;

namespace PrilaFens
{
    /// <summary>
    /// The open translation windows (LanguageWindow). After the language table changes (an
    /// import of translations), ReinitTranslatesGrids has each open one read its rows again.
    /// </summary>
    internal static class TranslateWindows
    {
        internal static void ReinitTranslatesGrids()
        {
            if (Application.Current == null) return;
            foreach (var window in Application.Current.Windows.OfType<LanguageWindow>().ToArray())
            {
                window.Reload();
            }
        }
    }
}
