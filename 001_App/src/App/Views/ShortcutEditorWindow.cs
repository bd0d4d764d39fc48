using System;
using System.Runtime;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.ComponentModel;
using PrilaFens;

namespace App.Views
{
    public sealed class ShortcutEditorWindow : Window, IComponentConnector
    {
        private Guid shortcutId;

        internal bool Confirmed;

        internal TextBlock ShortcutDisplay;

        internal CheckBox ShiftCheckBox;

        internal CheckBox CtrlCheckBox;

        internal CheckBox AltCheckBox;

        internal TextBox KeyTextBox;

        private bool contentLoaded;

        internal ShortcutEditorWindow(string shortcutText, Guid id)
        {
            this.shortcutId = id;
            this.InitializeComponent();
            this.PreviewKeyDown += delegate (object sender, KeyEventArgs args)
            {
                args.Handled = true;
                string text = FormatShortcut(args.Key, args.SystemKey, Keyboard.Modifiers, true, this);
                if (text != string.Empty)
                {
                    this.ShortcutDisplay.Text = text;
                }
            };
            this.ShortcutDisplay.Text = shortcutText;
        }

        internal bool IsConfirmed()
        {
            return this.Confirmed;
        }

        internal static string FormatShortcut(Key key, Key system, ModifierKeys modifier, bool fromtext, ShortcutEditorWindow winshk)
        {
            string text = string.Empty;
            if (text == string.Empty)
            {
                text = GetKeyText(key);
            }
            if (text == string.Empty)
            {
                text = GetKeyText(system);
            }
            if (text != string.Empty)
            {
                if (winshk != null)
                {
                    winshk.KeyTextBox.Text = string.Empty;
                    winshk.ShiftCheckBox.IsChecked = new bool?(false);
                    winshk.CtrlCheckBox.IsChecked = new bool?(false);
                    winshk.AltCheckBox.IsChecked = new bool?(false);
                    winshk.KeyTextBox.Text = text;
                }
                if (modifier == ModifierKeys.Shift)
                {
                    text += (fromtext ? StringDecoder.GetString(994804521) : StringDecoder.GetString(994804502));
                    if (winshk != null)
                    {
                        winshk.ShiftCheckBox.IsChecked = new bool?(true);
                    }
                }
                else if (modifier == ModifierKeys.Control)
                {
                    text += (fromtext ? StringDecoder.GetString(994804535) : StringDecoder.GetString(994804540));
                    if (winshk != null)
                    {
                        winshk.CtrlCheckBox.IsChecked = new bool?(true);
                    }
                }
                else if (modifier == ModifierKeys.Alt)
                {
                    text += (fromtext ? StringDecoder.GetString(994804703) : StringDecoder.GetString(994804676));
                    if (winshk != null)
                    {
                        winshk.AltCheckBox.IsChecked = new bool?(true);
                    }
                }
                else if (modifier == (ModifierKeys.Control | ModifierKeys.Shift))
                {
                    text += (fromtext ? StringDecoder.GetString(994804709) : StringDecoder.GetString(994804688));
                    if (winshk != null)
                    {
                        winshk.ShiftCheckBox.IsChecked = new bool?(true);
                        winshk.CtrlCheckBox.IsChecked = new bool?(true);
                    }
                }
                else if (modifier == (ModifierKeys.Alt | ModifierKeys.Shift))
                {
                    text += (fromtext ? StringDecoder.GetString(994804613) : StringDecoder.GetString(994804720));
                    if (winshk != null)
                    {
                        winshk.ShiftCheckBox.IsChecked = new bool?(true);
                        winshk.AltCheckBox.IsChecked = new bool?(true);
                    }
                }
                else if (modifier == (ModifierKeys.Alt | ModifierKeys.Control))
                {
                    text += (fromtext ? StringDecoder.GetString(994804649) : StringDecoder.GetString(994804628));
                    if (winshk != null)
                    {
                        winshk.CtrlCheckBox.IsChecked = new bool?(true);
                        winshk.AltCheckBox.IsChecked = new bool?(true);
                    }
                }
                else if (modifier == (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift))
                {
                    text += (fromtext ? StringDecoder.GetString(994804297) : StringDecoder.GetString(994804666));
                    if (winshk != null)
                    {
                        winshk.ShiftCheckBox.IsChecked = new bool?(true);
                        winshk.CtrlCheckBox.IsChecked = new bool?(true);
                        winshk.AltCheckBox.IsChecked = new bool?(true);
                    }
                }
            }
            return text;
        }

        internal static ValueTuple<Key, ModifierKeys> ParseShortcut(string[] selectedMod, bool fromtext)
        {
            Key key = ParseKey(selectedMod[0]);
            ModifierKeys modifierKeys = ModifierKeys.None;
            for (int i = 1; i < selectedMod.Length; i++)
            {
                ModifierKeys modifierKeys2 = ModifierKeys.None;
                if (fromtext)
                {
                    string text = selectedMod[i].ToLower();
                    if (text == StringDecoder.GetString(994804304))
                    {
                        modifierKeys2 = ModifierKeys.Control;
                    }
                    else if (text == StringDecoder.GetString(994804326))
                    {
                        modifierKeys2 = ModifierKeys.Shift;
                    }
                    else if (text == StringDecoder.GetString(994804346))
                    {
                        modifierKeys2 = ModifierKeys.Alt;
                    }
                }
                else
                {
                    modifierKeys2 = (ModifierKeys)int.Parse(selectedMod[i]);
                }
                modifierKeys |= modifierKeys2;
            }
            return new ValueTuple<Key, ModifierKeys>(key, modifierKeys);
        }

        internal static string GetKeyText(Key key)
        {
            string text = string.Empty;
            switch (key)
            {
                case Key.A:
                    text += StringDecoder.GetString(994831489);
                    break;
                case Key.B:
                    text += StringDecoder.GetString(994831812);
                    break;
                case Key.C:
                    text += StringDecoder.GetString(994833601);
                    break;
                case Key.D:
                    text += StringDecoder.GetString(994804429);
                    break;
                case Key.E:
                    text += StringDecoder.GetString(994804421);
                    break;
                case Key.F:
                    text += StringDecoder.GetString(994804445);
                    break;
                case Key.G:
                    text += StringDecoder.GetString(994804437);
                    break;
                case Key.H:
                    text += StringDecoder.GetString(994831115);
                    break;
                case Key.I:
                    text += StringDecoder.GetString(994831513);
                    break;
                case Key.J:
                    text += StringDecoder.GetString(994804461);
                    break;
                case Key.K:
                    text += StringDecoder.GetString(994834587);
                    break;
                case Key.L:
                    text += StringDecoder.GetString(994804453);
                    break;
                case Key.M:
                    text += StringDecoder.GetString(994804477);
                    break;
                case Key.N:
                    text += StringDecoder.GetString(994815396);
                    break;
                case Key.O:
                    text += StringDecoder.GetString(994804469);
                    break;
                case Key.P:
                    text += StringDecoder.GetString(994834397);
                    break;
                case Key.Q:
                    text += StringDecoder.GetString(994804365);
                    break;
                case Key.R:
                    text += StringDecoder.GetString(994831505);
                    break;
                case Key.S:
                    text += StringDecoder.GetString(994831663);
                    break;
                case Key.T:
                    text += StringDecoder.GetString(994831620);
                    break;
                case Key.U:
                    text += StringDecoder.GetString(994804357);
                    break;
                case Key.V:
                    text += StringDecoder.GetString(994804381);
                    break;
                case Key.W:
                    text += StringDecoder.GetString(994832893);
                    break;
                case Key.X:
                    text += StringDecoder.GetString(994826535);
                    break;
                case Key.Y:
                    text += StringDecoder.GetString(994826559);
                    break;
                case Key.Z:
                    text += StringDecoder.GetString(994804373);
                    break;
                case Key.D0:
                case Key.NumPad0:
                    text += StringDecoder.GetString(994828982);
                    break;
                case Key.D1:
                case Key.NumPad1:
                    text += StringDecoder.GetString(994829646);
                    break;
                case Key.D2:
                case Key.NumPad2:
                    text += StringDecoder.GetString(994832160);
                    break;
                case Key.D3:
                case Key.NumPad3:
                    text += StringDecoder.GetString(994821719);
                    break;
                case Key.D4:
                case Key.NumPad4:
                    text += StringDecoder.GetString(994804397);
                    break;
                case Key.D5:
                case Key.NumPad5:
                    text += StringDecoder.GetString(994804389);
                    break;
                case Key.D6:
                case Key.NumPad6:
                    text += StringDecoder.GetString(994804413);
                    break;
                case Key.D7:
                case Key.NumPad7:
                    text += StringDecoder.GetString(994804405);
                    break;
                case Key.D8:
                case Key.NumPad8:
                    text += StringDecoder.GetString(994805069);
                    break;
                case Key.D9:
                case Key.NumPad9:
                    text += StringDecoder.GetString(994805061);
                    break;
                case Key.F1:
                    text += StringDecoder.GetString(994805085);
                    break;
                case Key.F2:
                    text += StringDecoder.GetString(994805076);
                    break;
                case Key.F3:
                    text += StringDecoder.GetString(994824605);
                    break;
                case Key.F4:
                    text += StringDecoder.GetString(994805103);
                    break;
                case Key.F5:
                    text += StringDecoder.GetString(994805094);
                    break;
                case Key.F6:
                    text += StringDecoder.GetString(994805113);
                    break;
                case Key.F7:
                    text += StringDecoder.GetString(994805104);
                    break;
                case Key.F8:
                    text += StringDecoder.GetString(994805003);
                    break;
                case Key.F9:
                    text += StringDecoder.GetString(994804994);
                    break;
                case Key.F10:
                    text += StringDecoder.GetString(994805013);
                    break;
                case Key.F11:
                    text += StringDecoder.GetString(994805039);
                    break;
                case Key.F12:
                    text += StringDecoder.GetString(994805025);
                    break;
                case Key.Up:
                    text += StringDecoder.GetString(994804236);
                    break;
                case Key.Down:
                    text += StringDecoder.GetString(994804226);
                    break;
                case Key.Left:
                    text += StringDecoder.GetString(994804242);
                    break;
                case Key.Right:
                    text += StringDecoder.GetString(994804258);
                    break;
            }
            return text;
        }

        internal static Key ParseKey(string str)
        {
            string b;
            if ((b = str) != null)
            {
                int length = b.Length;
                switch (length)
                {
                    case 1:
                        switch (str[0])
                        {
                            case 'A':
                                return Key.A;
                            case 'B':
                                return Key.B;
                            case 'C':
                                return Key.C;
                            case 'D':
                                return Key.D;
                            case 'E':
                                return Key.E;
                            case 'F':
                                return Key.F;
                            case 'G':
                                return Key.G;
                            case 'H':
                                return Key.H;
                            case 'I':
                                return Key.I;
                            case 'J':
                                return Key.J;
                            case 'K':
                                return Key.K;
                            case 'L':
                                return Key.L;
                            case 'M':
                                return Key.M;
                            case 'N':
                                return Key.N;
                            case 'O':
                                return Key.O;
                            case 'P':
                                return Key.P;
                            case 'Q':
                                return Key.Q;
                            case 'R':
                                return Key.R;
                            case 'S':
                                return Key.S;
                            case 'T':
                                return Key.T;
                            case 'U':
                                return Key.U;
                            case 'V':
                                return Key.V;
                            case 'W':
                                return Key.W;
                            case 'X':
                                return Key.X;
                            case 'Y':
                                return Key.Y;
                            case 'Z':
                                return Key.Z;
                            case '0':
                                return Key.D0;
                            case '1':
                                return Key.D1;
                            case '2':
                                return Key.D2;
                            case '3':
                                return Key.D3;
                            case '4':
                                return Key.D4;
                            case '5':
                                return Key.D5;
                            case '6':
                                return Key.D6;
                            case '7':
                                return Key.D7;
                            case '8':
                                return Key.D8;
                            case '9':
                                return Key.D9;
                        }
                        break;
                    case 2:
                        switch (str[1])
                        {
                            case '1':
                                if (str == StringDecoder.GetString(994805085))
                                {
                                    return Key.F1;
                                }
                                break;
                            case '2':
                                if (str == StringDecoder.GetString(994805076))
                                {
                                    return Key.F2;
                                }
                                break;
                            case '3':
                                if (str == StringDecoder.GetString(994824605))
                                {
                                    return Key.F3;
                                }
                                break;
                            case '4':
                                if (str == StringDecoder.GetString(994805103))
                                {
                                    return Key.F4;
                                }
                                break;
                            case '5':
                                if (str == StringDecoder.GetString(994805094))
                                {
                                    return Key.F5;
                                }
                                break;
                            case '6':
                                if (str == StringDecoder.GetString(994805113))
                                {
                                    return Key.F6;
                                }
                                break;
                            case '7':
                                if (str == StringDecoder.GetString(994805104))
                                {
                                    return Key.F7;
                                }
                                break;
                            case '8':
                                if (str == StringDecoder.GetString(994805003))
                                {
                                    return Key.F8;
                                }
                                break;
                            case '9':
                                if (str == StringDecoder.GetString(994804994))
                                {
                                    return Key.F9;
                                }
                                break;
                        }
                        break;
                    case 3:
                        switch (str[2])
                        {
                            case '0':
                                if (str == StringDecoder.GetString(994805013))
                                {
                                    return Key.F10;
                                }
                                break;
                            case '1':
                                if (str == StringDecoder.GetString(994805039))
                                {
                                    return Key.F11;
                                }
                                break;
                            case '2':
                                if (str == StringDecoder.GetString(994805025))
                                {
                                    return Key.F12;
                                }
                                break;
                        }
                        break;
                    case 7:
                        if (str == StringDecoder.GetString(994804236))
                        {
                            return Key.Up;
                        }
                        break;
                    case 9:
                        switch (str[5])
                        {
                            case 'D':
                                if (str == StringDecoder.GetString(994804226))
                                {
                                    return Key.Down;
                                }
                                break;
                            case 'L':
                                if (str == StringDecoder.GetString(994804242))
                                {
                                    return Key.Left;
                                }
                                break;
                        }
                        break;
                    case 10:
                        if (str == StringDecoder.GetString(994804258))
                        {
                            return Key.Right;
                        }
                        break;
                }
            }
            return Key.None;
        }

        private void ValidateButton_Click(object sender, RoutedEventArgs e)
        {
            string text = this.ShortcutDisplay.Text;
            KeyValuePair<Guid, ValueTuple<Key, ModifierKeys, string>> keyValuePair = (from x in WinMain.shortKeys
                                                                                      where x.Key == this.shortcutId
                                                                                      select x).FirstOrDefault<KeyValuePair<Guid, ValueTuple<Key, ModifierKeys, string>>>();
            if (text != string.Empty)
            {
                KeyValuePair<Guid, ValueTuple<Key, ModifierKeys, string>> keyValuePair2 = (from x in WinMain.shortKeys
                                                                                           where x.Value.Item3 == text
                                                                                           select x).FirstOrDefault<KeyValuePair<Guid, ValueTuple<Key, ModifierKeys, string>>>();
                if ((text == StringDecoder.GetString(994826535) || text == StringDecoder.GetString(994826559)) || (keyValuePair2.Key != Guid.Empty && keyValuePair2.Key != keyValuePair.Key))
                {
                    MessageBox.Show(StringDecoder.GetString(994805051), StringDecoder.GetString(994805244), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                ValueTuple<Key, ModifierKeys> tuple = ParseShortcut(text.Split(new char[] { '+' }), true);
                WinMain.shortKeys[this.shortcutId] = new ValueTuple<Key, ModifierKeys, string>(tuple.Item1, tuple.Item2, text);
            }
            else if (WinMain.shortKeys.ContainsKey(this.shortcutId))
            {
                WinMain.shortKeys.Remove(this.shortcutId);
            }
            this.Confirmed = true;
            base.Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            base.Visibility = Visibility.Hidden;
            base.OnClosing(e);
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (this.contentLoaded)
            {
                return;
            }
            this.contentLoaded = true;
            Uri resourceLocator = new Uri(StringDecoder.GetString(994805235), UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode, EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.ShortcutDisplay = (TextBlock)target;
                    return;
                case 2:
                    this.ShiftCheckBox = (CheckBox)target;
                    return;
                case 3:
                    this.CtrlCheckBox = (CheckBox)target;
                    return;
                case 4:
                    this.AltCheckBox = (CheckBox)target;
                    return;
                case 5:
                    this.KeyTextBox = (TextBox)target;
                    return;
                case 6:
                    ((Button)target).Click += delegate (object sender, RoutedEventArgs args)
                    {
                        this.ShortcutDisplay.Text = string.Empty;
                    };
                    return;
                case 7:
                    ((Button)target).Click += delegate (object sender, RoutedEventArgs args)
                    {
                        this.Confirmed = false;
                        base.Close();
                    };
                    return;
                case 8:
                    ((Button)target).Click += new RoutedEventHandler(this.ValidateButton_Click);
                    return;
                default:
                    this.contentLoaded = true;
                    return;
            }
        }
    }
}
