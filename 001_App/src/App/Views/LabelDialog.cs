using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace App.Views
{
    /// <summary>
    /// The dialog of the model's generate and edit commands: a name, four numbers and a switch,
    /// shown under the title it is given, read back once it is accepted. The second argument is
    /// true when the dialog edits existing rows (the dialog itself shows the same fields then). The callers read the values under several names;
    /// the numbers by position: first (GetFirstNumber), second (GetSecondNumber), third (GetThirdNumber), fourth (GetFourthNumber).
    /// </summary>
    internal sealed class LabelDialog : Window, Dialogs.AUDD
    {
        private readonly TextBox nameBox = new TextBox();

        private readonly TextBox[] numberBoxes = { new TextBox(), new TextBox(), new TextBox(), new TextBox() };

        private readonly double[] numbers = new double[4];

        private readonly CheckBox switchBox = new CheckBox();

        private bool accepted;

        internal LabelDialog(string title, bool editing)
        {
            this.Title = title;
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.ResizeMode = ResizeMode.NoResize;
            StackPanel panel = new StackPanel { Margin = new Thickness(8), MinWidth = 220 };
            panel.Children.Add(this.nameBox);
            foreach (TextBox box in this.numberBoxes)
            {
                box.Text = 0d.ToString(CultureInfo.CurrentCulture);
                box.Margin = new Thickness(0, 4, 0, 0);
                panel.Children.Add(box);
            }
            this.switchBox.Margin = new Thickness(0, 4, 0, 0);
            panel.Children.Add(this.switchBox);
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            Button ok = new Button { Content = "OK", IsDefault = true, MinWidth = 70 };
            ok.Click += (sender, e) => this.Accept();
            Button cancel = new Button { Content = "Cancel", IsCancel = true, MinWidth = 70, Margin = new Thickness(4, 0, 0, 0) };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            panel.Children.Add(buttons);
            this.Content = panel;
        }

        /// <summary>Closes as accepted once every number reads; otherwise the dialog stays open.</summary>
        private void Accept()
        {
            for (int i = 0; i < this.numberBoxes.Length; i++)
            {
                if (!double.TryParse(this.numberBoxes[i].Text, NumberStyles.Float, CultureInfo.CurrentCulture, out this.numbers[i]))
                {
                    this.numberBoxes[i].Focus();
                    return;
                }
            }
            this.accepted = true;
            this.DialogResult = true;
        }

        public bool IsAccepted() => this.accepted;

        internal bool IsConfirmed() => this.IsAccepted();

        internal string GetNameText() => this.nameBox.Text;

        internal string GetLabel() => this.GetNameText();

        internal string GetText() => this.GetNameText();

        internal double GetFirstNumber() => this.numbers[0];

        internal double GetSecondNumber() => this.numbers[1];

        internal double GetThirdNumber() => this.numbers[2];

        internal double GetFourthNumber() => this.numbers[3];

        internal bool IsSwitchChecked() => this.switchBox.IsChecked == true;

        internal double GetFirstOption() => this.GetFirstNumber();

        internal double GetSecondOption() => this.GetSecondNumber();

        internal double GetThirdOption() => this.GetThirdNumber();

        internal double GetFourthOption() => this.GetFourthNumber();

        internal bool GetFifthOption() => this.IsSwitchChecked();

        internal double GetStart() => this.GetFirstNumber();

        internal double GetEnd() => this.GetSecondNumber();

        internal double GetWidth() => this.GetThirdNumber();

        internal double GetStep() => this.GetFourthNumber();

        internal bool GetAlternate() => this.IsSwitchChecked();

        internal double GetX() => this.GetFirstNumber();

        internal double GetY() => this.GetSecondNumber();

        internal double GetRotation() => this.GetThirdNumber();

        internal double GetTextSize() => this.GetFourthNumber();

        internal bool GetIsBold() => this.IsSwitchChecked();
    }
}
