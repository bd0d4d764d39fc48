/*
 * Runs a dialog that captures one keyboard shortcut for a given id and, on OK, writes it into the
 * shared PrilaFens.WinMain.shortKeys map or removes that id's entry. Key presses are caught at the
 * preview stage and turned into display text by BuildKeyString, which calls KeyToText and also
 * syncs the key box and the modifier check boxes. On OK, the shown text is checked against refused
 * names and against other ids' texts. It is then split on '+' and parsed by ParseShortcut, which
 * calls TextToKey, so the stored tuple holds key, modifiers and text together. Closing only hides
 * the window, and the caller reads the outcome through WasAccepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace Activation
{
    public sealed partial class ShortcutEditorWindow : Window
    {
        /// <summary>
        /// Key of the entry in PrilaFens.WinMain.shortKeys that OK writes or removes; set once in
        /// the constructor and never changed.
        /// </summary>
        private Guid shortcutId;
        /// <summary>
        /// Set true only by a successful OK and false by Cancel; closing through the title bar
        /// leaves it as it was, and because the window is hidden rather than closed, the value
        /// survives for the caller to read.
        /// </summary>
        internal bool Accepted = false;

        internal ShortcutEditorWindow(string text, Guid id)
        {
            // Stored before InitializeComponent so the id is already in place when the XAML-built
            // controls exist.
            this.shortcutId = id;
            InitializeComponent();

            // Preview stage is used so the window sees every key before any child control can act
            // on it.
            this.PreviewKeyDown += HandlePreviewKeyDown;

            // Initial text is shown as-is and not parsed; if OK is pressed without a key press,
            // this text is what gets checked and stored.
            KeyDisplay.Text = text;
        }

        internal bool WasAccepted()
        {
            // Read after the dialog is hidden; the flag reflects the last OK or Cancel on this
            // instance.
            return Accepted;
        }

        private void HandlePreviewKeyDown(object sender, KeyEventArgs args)
        {
            // Marking the event handled stops the key from reaching child controls, so typing does
            // not edit boxes or trigger buttons; the keyboard only records a shortcut.
            args.Handled = true;
            // A null window would skip the UI sync; here the window is passed, so the check boxes
            // follow the pressed combination.
            string keyString = BuildKeyString(args.Key, args.SystemKey, Keyboard.Modifiers, true, this);
            // An unmapped key, such as a lone modifier or Escape, gives empty text, so the last
            // captured shortcut stays on screen.
            if (keyString != string.Empty)
            {
                KeyDisplay.Text = keyString;
            }
        }

        /// <summary>
        /// Builds the text for a key plus modifiers: the key name comes first and a suffix for the
        /// exact modifier set follows. useNames chooses between two suffix forms from StringTable.
        /// With a non-null window, the key box and the three check boxes are reset and then set to
        /// match, so no stale check survives from an earlier press. Returns empty when neither key
        /// maps, and then leaves the window alone.
        /// </summary>
        internal static string BuildKeyString(Key key, Key systemKey, ModifierKeys modifiers, bool useNames, ShortcutEditorWindow window)
        {
            string shortKeyName = string.Empty;
            
            //获取快捷键名称
            if (shortKeyName == string.Empty)
                shortKeyName = KeyToText(key);

            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey, so
            // this fallback lets Alt combinations be named.
            if (shortKeyName == string.Empty)
                shortKeyName = KeyToText(systemKey);

            // With no mapped key the method returns empty at once, and modifiers alone never
            // produce text.
            if (shortKeyName != string.Empty)
            {
                //窗口重置文本框
                if (window != null)
                {
                    window.KeyInput.Text = string.Empty;
                    window.ShiftCheck.IsChecked = false;
                    window.CtrlCheck.IsChecked = false;
                    window.AltCheck.IsChecked = false;
                    window.KeyInput.Text = shortKeyName;
                }

                // Modifiers must equal one of seven exact sets; any other mix, such as one
                // including the Windows key, adds no suffix and leaves all three boxes cleared.
                if (modifiers == ModifierKeys.Shift)
                {
                    shortKeyName += useNames ? StringTable.dgv(-1727087100) : StringTable.dgv(-1727087075);

                    if (window != null)
                        window.ShiftCheck.IsChecked = true;
                }
                else if (modifiers == ModifierKeys.Control)
                {
                    shortKeyName += useNames ? StringTable.dgv(-1727086594) : StringTable.dgv(-1727086601);

                    if (window != null)
                        window.CtrlCheck.IsChecked = true;
                }
                else if (modifiers == ModifierKeys.Alt)
                {
                    shortKeyName += useNames ? StringTable.dgv(-1727086634) : StringTable.dgv(-1727086609);

                    if (window != null)
                        window.AltCheck.IsChecked = true;
                }

                else if (modifiers == (ModifierKeys.Control | ModifierKeys.Shift))
                {
                    shortKeyName += useNames ? StringTable.dgv(-1727086656) : StringTable.dgv(-1727086629);

                    if (window != null)
                    {
                        window.ShiftCheck.IsChecked = true;
                        window.CtrlCheck.IsChecked = true;
                    }
                }
                else if (modifiers == (ModifierKeys.Alt | ModifierKeys.Shift))
                {
                    shortKeyName += useNames ? StringTable.dgv(-1727086688) : StringTable.dgv(-1727086661);

                    if (window != null)
                    {
                        window.ShiftCheck.IsChecked = true;
                        window.AltCheck.IsChecked = true;
                    }
                }
                else if (modifiers == (ModifierKeys.Alt | ModifierKeys.Control))
                {
                    shortKeyName += useNames ? StringTable.dgv(-1727086716) : StringTable.dgv(-1727086689);

                    if (window != null)
                    {
                        window.CtrlCheck.IsChecked = true;
                        window.AltCheck.IsChecked = true;
                    }
                }
                else if (modifiers == (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift))
                {
                    shortKeyName += useNames ? StringTable.dgv(-1727086748) : StringTable.dgv(-1727086735);

                    if (window != null)
                    {
                        window.ShiftCheck.IsChecked = true;
                        window.CtrlCheck.IsChecked = true;
                        window.AltCheck.IsChecked = true;
                    }
                }
            }

            return shortKeyName;
        }

        /// <summary>
        /// Reads parts[0] as the key through TextToKey and ORs each later part into the modifiers.
        /// An empty array throws on parts[0]. With useNames, each part is lowercased and matched
        /// against three names; an unmatched part adds 0, so it is ignored. Without useNames, each
        /// part must be an integer or int.Parse throws. Example: {"A","2","4"} gives Key.A with
        /// 2|4, which is Control|Shift in WPF's ModifierKeys.
        /// </summary>
        internal static (Key, ModifierKeys) ParseShortcut(string[] parts, bool useNames)
        {
            ModifierKeys modifierKeys;
            // An unrecognised key name gives Key.None, and the modifiers are still parsed.
            Key key = TextToKey(parts[0]);

            modifierKeys = ModifierKeys.None;

            for (int i = 1; i < parts.Length; i++)
            {
                int item = 0;

                if (useNames)
                {
                    var str = parts[i].ToLower();

                    if (str == StringTable.dgv(-1727086757))
                    {
                        item = (int)ModifierKeys.Control;
                    }
                    else if (str == StringTable.dgv(-1727086771))
                    {
                        item = (int)ModifierKeys.Shift;
                    }
                    else if (str == StringTable.dgv(-1727086799))
                    {
                        item = (int)ModifierKeys.Alt;
                    }
                }
                else
                    item = int.Parse(parts[i]);

                var res = (ModifierKeys)item;
                // OR makes repeated modifiers harmless: "2","2" still gives Control.
                modifierKeys |= res;
            }

            return (key: key, modifierKeys);
        }

        /// <summary>
        /// Maps arrows, letters, both digit rows and F1 to F12 to StringTable text; every other key
        /// returns empty, and callers treat empty as no usable key.
        /// </summary>
        internal static string KeyToText(Key key)
        {
            string text = string.Empty;

            switch (key)
            {
                case Key.Up:                   
                    text += StringTable.dgv(-1727086809);
                    break;
                case Key.Down:       
                    text += StringTable.dgv(-1727086807);
                    break;
                case Key.Left:             
                    text += StringTable.dgv(-1727086823);
                    break;
                case Key.Right:          
                    text += StringTable.dgv(-1727086839);
                    break;

                case Key.A:
                    text += StringTable.dgv(-1727074866);
                    break;

                case Key.B:
                    text += StringTable.dgv(-1727074559);
                    break;

                case Key.C:
                    text += StringTable.dgv(-1727073266);
                    break;

                case Key.D:
                    text += StringTable.dgv(-1727087368);
                    break;
                case Key.E:
                    text += StringTable.dgv(-1727087392);
                    break;
                case Key.F:
                    text += StringTable.dgv(-1727087384);
                    break;
                case Key.G:
                    text += StringTable.dgv(-1727087408);
                    break;

                case Key.H:
                    text += StringTable.dgv(-1727078076);
                    break;
                case Key.I:
                    text += StringTable.dgv(-1727074890);
                    break;
                case Key.J:
                    text += StringTable.dgv(-1727087400);
                    break;

                case Key.K:
                    text += StringTable.dgv(-1727073868);
                    break;
                case Key.L:
                    text += StringTable.dgv(-1727087424);
                    break;
                case Key.M:
                    text += StringTable.dgv(-1727087416);
                    break;

                case Key.N:
                    text += StringTable.dgv(-1727093279);
                    break;
                case Key.O:
                    text += StringTable.dgv(-1727087440);
                    break;
                case Key.P:
                    text += StringTable.dgv(-1727073014);
                    break;
                case Key.Q:
                    text += StringTable.dgv(-1727087432);
                    break;

                case Key.R:
                    text += StringTable.dgv(-1727074882);
                    break;
                case Key.S:
                    text += StringTable.dgv(-1727074504);
                    break;
                case Key.T:
                    text += StringTable.dgv(-1727074495);
                    break;

                case Key.U:
                    text += StringTable.dgv(-1727087456);
                    break;
                case Key.V:
                    text += StringTable.dgv(-1727087448);
                    break;

                case Key.W:
                    text += StringTable.dgv(-1727076118);
                    break;

                case Key.X:
                    text += StringTable.dgv(-1727089513);
                    break;
                case Key.Y:
                    text += StringTable.dgv(-1727093197);
                    break;
                case Key.Z:
                    text += StringTable.dgv(-1727087472);
                    break;

                // Numpad digits pass the same StringTable arguments as the top-row digits below,
                // so NumPad5 and D5 give identical text and cannot be told apart once stored.
                case Key.NumPad0:
                    text += StringTable.dgv(-1727077108);
                    break;
                case Key.NumPad1:
                    text += StringTable.dgv(-1727077644);
                    break;
                case Key.NumPad2:
                    text += StringTable.dgv(-1727075027);
                    break;
                case Key.NumPad3:
                    text += StringTable.dgv(-1727085968);
                    break;
                case Key.NumPad4:
                    text += StringTable.dgv(-1727087464);
                    break;
                case Key.NumPad5:
                    text += StringTable.dgv(-1727087488);
                    break;
                case Key.NumPad6:
                    text += StringTable.dgv(-1727087480);
                    break;
                case Key.NumPad7:
                    text += StringTable.dgv(-1727087504);
                    break;
                case Key.NumPad8:
                    text += StringTable.dgv(-1727087496);
                    break;
                case Key.NumPad9:
                    text += StringTable.dgv(-1727087520);
                    break;

                case Key.D0:
                    text += StringTable.dgv(-1727077108);
                    break;
                case Key.D1:
                    text += StringTable.dgv(-1727077644);
                    break;
                case Key.D2:
                    text += StringTable.dgv(-1727075027);
                    break;
                case Key.D3:
                    text += StringTable.dgv(-1727085968);
                    break;
                case Key.D4:
                    text += StringTable.dgv(-1727087464);
                    break;
                case Key.D5:
                    text += StringTable.dgv(-1727087488);
                    break;
                case Key.D6:
                    text += StringTable.dgv(-1727087480);
                    break;
                case Key.D7:
                    text += StringTable.dgv(-1727087504);
                    break;
                case Key.D8:
                    text += StringTable.dgv(-1727087496);
                    break;
                case Key.D9:
                    text += StringTable.dgv(-1727087520);
                    break;

                case Key.F1:
                    text += StringTable.dgv(-1727087512);
                    break;
                case Key.F2:
                    text += StringTable.dgv(-1727087521);
                    break;
                case Key.F3:
                    text += StringTable.dgv(-1727083544);
                    break;
                case Key.F4:
                    text += StringTable.dgv(-1727087546);
                    break;
                case Key.F5:
                    text += StringTable.dgv(-1727087539);
                    break;
                case Key.F6:
                    text += StringTable.dgv(-1727087564);
                    break;
                case Key.F7:
                    text += StringTable.dgv(-1727087557);
                    break;
                case Key.F8:
                    text += StringTable.dgv(-1727087582);
                    break;
                case Key.F9:
                    text += StringTable.dgv(-1727087575);
                    break;
                case Key.F10:
                    text += StringTable.dgv(-1727087600);
                    break;
                case Key.F11:
                    text += StringTable.dgv(-1727087610);
                    break;
                case Key.F12:
                    text += StringTable.dgv(-1727087604);
                    break;
            }
            return text;
        }

        /// <summary>
        /// Reverse lookup used by ParseShortcut. Arrows and F1 to F12 are compared with the same
        /// StringTable texts that KeyToText produces, while letters and digits are compared with
        /// fixed uppercase literals. Anything else, including empty text, returns Key.None.
        /// </summary>
        internal static Key TextToKey(string text)
        {
            if (text == StringTable.dgv(-1727086809))
                return Key.Up;
            if (text == StringTable.dgv(-1727086807))
                return Key.Down;
            if (text == StringTable.dgv(-1727086823))
                return Key.Left;
            if (text == StringTable.dgv(-1727086839))
                return Key.Right;
            if (text == StringTable.dgv(-1727087512))
                return Key.F1;
            if (text == StringTable.dgv(-1727087521))
                return Key.F2;
            if (text == StringTable.dgv(-1727083544))
                return Key.F3;
            if (text == StringTable.dgv(-1727087546))
                return Key.F4;
            if (text == StringTable.dgv(-1727087539))
                return Key.F5;
            if (text == StringTable.dgv(-1727087564))
                return Key.F6;
            if (text == StringTable.dgv(-1727087557))
                return Key.F7;
            if (text == StringTable.dgv(-1727087582))
                return Key.F8;
            if (text == StringTable.dgv(-1727087575))
                return Key.F9;
            if (text == StringTable.dgv(-1727087600))
                return Key.F10;
            if (text == StringTable.dgv(-1727087610))
                return Key.F11;
            if (text == StringTable.dgv(-1727087604))
                return Key.F12;

            // Digits map only to D0 to D9, never to numpad keys, which matches KeyToText giving
            // both rows the same text.
            switch (text)
            {
                case "A":
                    return Key.A;
                case "B":
                    return Key.B;
                case "C":
                    return Key.C;
                case "D":
                    return Key.D;
                case "E":
                    return Key.E;
                case "F":
                    return Key.F;
                case "G":
                    return Key.G;
                case "H":
                    return Key.H;
                case "I":
                    return Key.I;
                case "J":
                    return Key.J;
                case "K":
                    return Key.K;
                case "L":
                    return Key.L;
                case "M":
                    return Key.M;
                case "N":
                    return Key.N;
                case "O":
                    return Key.O;
                case "P":
                    return Key.P;
                case "Q":
                    return Key.Q;
                case "R":
                    return Key.R;
                case "S":
                    return Key.S;
                case "T":
                    return Key.T;
                case "U":
                    return Key.U;
                case "V":
                    return Key.V;
                case "W":
                    return Key.W;
                case "X":
                    return Key.X;
                case "Y":
                    return Key.Y;
                case "Z":
                    return Key.Z;
                case "0":
                    return Key.D0;
                case "1":
                    return Key.D1;
                case "2":
                    return Key.D2;
                case "3":
                    return Key.D3;
                case "4":
                    return Key.D4;
                case "5":
                    return Key.D5;
                case "6":
                    return Key.D6;
                case "7":
                    return Key.D7;
                case "8":
                    return Key.D8;
                case "9":
                    return Key.D9;

                default:
                    return Key.None;
            }
        }

        /// <summary>
        /// Commits the shown text to the shared map. Non-empty text is validated, parsed and stored
        /// under shortcutId, replacing any earlier entry for that id. Empty text removes the id's
        /// entry. Either success path sets Accepted and hides the window.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs args)
        {
            var keyText = KeyDisplay.Text;

            var res = PrilaFens.WinMain.shortKeys.Where(pair => pair.Key == this.shortcutId).FirstOrDefault();

            if (keyText != string.Empty)
            {
                // FirstOrDefault on the map yields a default pair whose Key is Guid.Empty when no
                // entry has this text, which is why the check below tests against Guid.Empty.
                // Example: if id A holds text T, entering T on id B is refused, while entering T
                // again on id A passes.
                var r = PrilaFens.WinMain.shortKeys.Where(pair => pair.Value.Item3 == keyText).FirstOrDefault();

                // The new text is refused when it equals one of two fixed key names. It is also
                // refused when an entry for another id already holds it. In
                // either case the warning returns early, so Accepted stays unchanged and the
                // dialog stays open.
                if (keyText == StringTable.dgv(-1727089513) || keyText == StringTable.dgv(-1727093197) || (r.Key != Guid.Empty && r.Key != this.shortcutId))
                {
                    MessageBox.Show(StringTable.dgv(-1727087118), StringTable.dgv(-1727087177), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                // Split text goes to ParseShortcut with useNames true, so part one must be a key
                // name and later parts modifier names. Parts that match no modifier name are
                // dropped.
                var s = ParseShortcut(keyText.Split('+'), true);

                // The indexer adds the entry or overwrites it, and the text itself is kept as
                // Item3, which is what the duplicate check above compares.
                PrilaFens.WinMain.shortKeys[this.shortcutId] = (s.Item1, s.Item2, keyText);
            }
            else if (PrilaFens.WinMain.shortKeys.ContainsKey(this.shortcutId))
            {
                // Guarded by ContainsKey, so clearing a shortcut that was never set is still
                // accepted.
                PrilaFens.WinMain.shortKeys.Remove(this.shortcutId);
            }

            this.Accepted = true;

            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs args)
        {
            // Reset explicitly because the hidden instance may carry true from an earlier OK.
            this.Accepted = false;

            Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close keeps the window object and its state alive; every Close call,
            // from OK, Cancel or the title bar, only hides it.
            e.Cancel = true;//不关闭

            this.Visibility = Visibility.Hidden;

            // The base call runs after Cancel is set, so any Closing handlers already see the
            // close as cancelled.
            base.OnClosing(e);
        }

        private void ClearButton_Click(object sender, RoutedEventArgs args)
        {
            // Only the display is cleared; the map changes when OK then sees empty text and
            // removes this id's entry.
            this.KeyDisplay.Text = string.Empty;
        }
    }
}
