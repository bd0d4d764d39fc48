/*
 * Shows an activation dialog that builds a request code from a machine identifier and the entered
 * serial, then checks a typed key against that serial and machine and stores the licence data. The
 * constructor loads the view, fills the name and serial, hooks Ctrl+C copying, then calls
 * LoadMachineId, which puts an encrypted identifier in machineId and refreshes the request code.
 * UpdateResult and UpdateConfirmButton run again on text changes, and both do nothing until
 * Connect has set ConfirmButton. Confirm decrypts machineId, unpacks the key into fields and
 * compares them with the serial digits and a machine hash, writing the result through ARM1 in
 * ArmMode or to a file otherwise.
 */
#pragma warning disable

using System.Linq;

namespace Activation
{
    public sealed class ActivationWindow3 :
            global::System.Windows.Window, global::System.Windows.Markup.IComponentConnector {
        /// <summary>
        /// Passed both to GetARMData and to pkj, so the reader decodes the same kind of data that
        /// was requested.
        /// </summary>
        private const global::ARM.IWhichData MachineData = (global::ARM.IWhichData)201;

        /// <summary>
        /// Chooses the machine identifier source in LoadMachineId, sets the arm flag group of the
        /// request code to 1, and chooses where Confirm stores the licence.
        /// </summary>
        internal bool ArmMode;
        /// <summary>
        /// Confirm sets this before any key check runs, so it records that the confirm button was
        /// used, not that the key matched.
        /// </summary>
        internal bool Confirmed;
        /// <summary>
        /// Holds the machine identifier in encrypted form. When it is empty, UpdateResult shows no
        /// request code and Confirm stores nothing.
        /// </summary>
        private string machineId = string.Empty;
        /// <summary>
        /// UpdateResult reads indexes 0, 2 to 6, 8, 9 and 11 and converts each through dynamic to
        /// uint, so the array needs at least 12 entries and those entries must convert.
        /// </summary>
        private object[] parts;
        internal System.Windows.Controls.TextBox NameBox;
        internal Xceed.Wpf.Toolkit.MaskedTextBox SerialBox;
        internal Xceed.Wpf.Toolkit.MaskedTextBox ResultBox;
        internal Xceed.Wpf.Toolkit.MaskedTextBox KeyBox;
        internal System.Windows.Controls.Button ConfirmButton;
        private bool contentLoaded;

        /// <summary>
        /// Text set here raises TextChanged while machineId is still empty, so ResultBox stays
        /// empty. The request code only appears once LoadMachineId runs last.
        /// </summary>
        internal ActivationWindow3(string userName, string serial, bool armMode, object[] parts) {
            this.ArmMode = armMode;
            this.parts = parts;
            this.InitializeComponent();
            this.OnInputChanged(null, null);
            this.NameBox.Text = userName;
            this.SerialBox.Text = serial;
            this.SerialBox.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.OnBoxPreviewKeyDown);
            this.ResultBox.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.OnBoxPreviewKeyDown);
            this.KeyBox.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.OnBoxPreviewKeyDown);
            this.LoadMachineId();
        }
        internal bool IsConfirmed() {
            return this.Confirmed;
        }
        /// <summary>
        /// When the sender is a TextBox with a selection, Ctrl+C copies through CopyToClipboard and
        /// marks the key handled, so the box does not run its own copy.
        /// </summary>
        private void OnBoxPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs args) {
            if (sender is System.Windows.Controls.TextBox textBox &&
                args.Key == System.Windows.Input.Key.C && (System.Windows.Input.Keyboard.Modifiers &
                System.Windows.Input.ModifierKeys.Control) ==
                System.Windows.Input.ModifierKeys.Control &&
                !string.IsNullOrEmpty(textBox.SelectedText)) {
                this.CopyToClipboard(textBox.SelectedText);

                args.Handled = true;
            }
        }
        /// <summary>
        /// Makes up to three attempts and waits 100 ms before each one. An exception from SetText
        /// moves on to the next attempt and success breaks out. After three failures nothing is
        /// copied and no error reaches the caller.
        /// </summary>
        private void CopyToClipboard(string text) {
            int attempts = 3;
            for (int attempt = 0; attempt < attempts; attempt++) {
                try {
                    System.Threading.Thread.Sleep(100);
                    System.Windows.Forms.Clipboard.SetText(text);
                } catch {
                    continue;
                }
                break;
            }
        }
        /// <summary>
        /// Clears machineId first, so it can be called again to re-read the identifier. It always
        /// ends with UpdateResult so the request code follows the new value.
        /// </summary>
        internal void LoadMachineId() {
            this.machineId = string.Empty;
            if (this.ArmMode) {
                ArmDataReader reader = new ArmDataReader();
                // Next(int.MaxValue) returns 0 to int.MaxValue - 1, so the cast to uint never
                // wraps. The same nonce has to reach both GetARMData and pkj.
                uint nonce = (uint)new System.Random().Next(int.MaxValue);
                object armData = PrilaFens.WinMain.ARM1.GetARMData(
                    MachineData, nonce);

                this.machineId = reader.pkj(armData,
                    MachineData, nonce);
            } else {
                // The query text and the property name are decoded strings reversed before use.
                var searcher = new System.Management.ManagementObjectSearcher(new string(Strings.dhu(
                763010377).Reverse().ToArray()));

                foreach (var item in searcher.Get()) {
                    string value = ((System.Management.ManagementObject)item)[
                        new string(Strings.dhu(763010413).Reverse().ToArray())]
                        .ToString();

                    // Values are appended without a separator, in the order the query returns
                    // them.
                    this.machineId = this.machineId + value;
                }
            }
            // An empty identifier is left unencrypted so that the empty checks in UpdateResult and
            // Confirm still work.
            if (this.machineId != string.Empty) {
                this.machineId = App.Views.BrushProvider.Encrypt(
                    this.machineId, Strings.dhu(763010690));
            }
            this.UpdateResult();
        }
        private void ConfirmButton_Click(object sender, System.Windows.RoutedEventArgs args) {
            this.Confirm();
        }
        /// <summary>
        /// The dialog closes before validation, so a key that fails the check leaves it closed with
        /// Confirmed true.
        /// </summary>
        private void Confirm() {
            this.Confirmed = true;
            this.Close();
            if (this.machineId == string.Empty) {
                return;
            }
            string machineCode = App.Views.BrushProvider.Decrypt(
                this.machineId, Strings.dhu(763010690));

            string userName = this.NameBox.Text;
            string serial = this.SerialBox.Text;
            if (userName == string.Empty) {
                // An empty name is replaced by a decoded default before it is stored.
                userName = Strings.dhu(763010701);
            }

            // Must match the value that UpdateResult puts in the last group of the request code,
            // because fields[14] is compared with it below.
            uint machineHash = BigNumberCodec.TrimToEightDigits(BigNumberCodec.StringHash(machineCode));

            // Substring(1, 5) and Substring(6, 5) skip the first digit and need 11 digits. The
            // button is only enabled once 11 are present. For digits 01234567890 the parts are
            // 12345 and 67890.
            string serialDigits = new string(serial.Where(_ => char.IsNumber(
                _)).ToArray());

            uint serialPart1 = System.Convert.ToUInt32(serialDigits.Substring(1, 5));
            uint serialPart2 = System.Convert.ToUInt32(serialDigits.Substring(6, 5));

            System.Numerics.BigInteger key = BigNumberCodec.DecodeBase32Primary(new string(this.KeyBox.Text.Where(
                _ => char.IsLetter(_) || char.IsNumber(_)).ToArray()));

            // Uses the same 15 group widths and order as the request code in UpdateResult. Groups
            // 12 and 13 hold the serial parts and group 14 holds the machine hash.
            uint[] fields = BigNumberCodec.SplitIntoGroups(key, new int[] { 2, 1, 1, 2, 2, 2, 2, 1, 1, 1, 1, 2, 5, 5, 8 });

            // Group 14 is split again into widths 6 and 2, and its second part must equal group 0.
            // Group 1 must be 1, while the request code carries 0 in that group.
            if (BigNumberCodec.SplitIntoGroups(fields[14], new int[] { 6, 2 })[1] == fields[0] && fields[1] == 1 &&
                fields[12] == serialPart1 && fields[13] == serialPart2 && fields[14] == machineHash) {
                if (this.ArmMode == true) {
                    byte[] data;
                    // In ArmMode the name and the decoded key are serialized as a tuple and handed
                    // to SetARMExtraData with their length.
                    Serializer.SerializeToBytes(out data, (userName, key), 1, 1, 1, 1);
                    PrilaFens.WinMain.ARM1.SetARMExtraData(data, data.Length);
                } else {
                    // The file path is the common application data folder plus a decoded suffix.
                    // The name and the decimal form of the key are encrypted with two different
                    // keys.
                    Serializer.SerializeToFile(System.Environment.GetFolderPath(
                        System.Environment.SpecialFolder.CommonApplicationData) +
                        Strings.dhu(763010751),
                        (App.Views.BrushProvider.Encrypt(userName, Strings.dhu(763010735)),
                        App.Views.BrushProvider.Encrypt(key.ToString(),
                        Strings.dhu(763010772))), 1, 1, 1, 1);
                }
            }
        }
        private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs args) {
            this.Confirmed = false;
            this.Close();
        }
        private void OnInputChanged(object sender, System.Windows.Controls.TextChangedEventArgs args) {
            this.UpdateResult();
        }
        /// <summary>
        /// Returns early until Connect has set ConfirmButton, which makes the calls from the
        /// constructor and from early TextChanged events safe.
        /// </summary>
        private void UpdateResult() {
            if (this.ConfirmButton is null) {
                return;
            }
            if (this.machineId == string.Empty) {
                this.ResultBox.Text = string.Empty;
                return;
            }

            // A serial with exactly 10 digits passes this check, but further down it disables the
            // button and clears the result.
            if (this.SerialBox.Text.Where(_ => char.IsNumber(_)).ToArray().Length < 10) {
                this.ResultBox.Text = string.Empty;
                return;
            }

            string machineCode = App.Views.BrushProvider.Decrypt(
                this.machineId, Strings.dhu(763010690));

            string serialDigits = new string(this.SerialBox.Text.Where(
                _ => char.IsNumber(_)).ToArray());

            string keyChars = new string(this.KeyBox.Text.Where(
                _ => char.IsLetter(_) || char.IsNumber(_)).ToArray());

            // Applies the same enabling rule as UpdateConfirmButton, so a serial or name edit also
            // refreshes the button.
            if (serialDigits.Length < 11 || keyChars.Length < 24) {
                this.ConfirmButton.IsEnabled = false;
            } else {
                this.ConfirmButton.IsEnabled = true;
            }

            if (serialDigits.Length < 11) {
                this.ResultBox.Text = string.Empty;
                return;
            }

            var random = new System.Random();
            // Each value is the last decimal digit of a random number, so randomPart is 0 to 99.
            // For example, 4 and 7 give 47, so the code changes on every refresh even when the
            // input is the same.
            uint firstDigit = System.Convert.ToUInt32(random.Next().ToString().Last()
                .ToString());

            uint secondDigit = System.Convert.ToUInt32(random.Next().ToString().Last()
                .ToString());

            uint machineHash = 0;
            machineHash = BigNumberCodec.TrimToEightDigits(BigNumberCodec.StringHash(machineCode));
            uint serialPart1 = System.Convert.ToUInt32(serialDigits.Substring(1, 5));
            uint serialPart2 = System.Convert.ToUInt32(serialDigits.Substring(6, 5));
            uint part8 = (uint)(dynamic)this.parts[8];
            uint reserved = 0;
            uint armFlag = 0;
            if (this.ArmMode == true) {
                armFlag = 1;
            }

            uint part9 = (uint)(dynamic)this.parts[9];
            uint randomPart = firstDigit * 10 + secondDigit;
            uint part2 = (uint)(dynamic)this.parts[2];
            uint part0 = (uint)(dynamic)this.parts[0];
            uint part3 = (uint)(dynamic)this.parts[3];
            uint part4 = (uint)(dynamic)this.parts[4];
            uint part5 = (uint)(dynamic)this.parts[5];
            uint part6 = (uint)(dynamic)this.parts[6];
            uint part11 = (uint)(dynamic)this.parts[11];
            // Joins the groups in order with their widths and encodes them with a length argument
            // of 24, the same count the key box must reach before Confirm is enabled.
            string requestCode = BigNumberCodec.EncodeBase32Primary(BigNumberCodec.JoinGroups(new (uint, int)[] { (part8, 2), (reserved, 1), (armFlag, 1), (part9, 2), (randomPart, 2),
                (part2, 2), (part0, 2), (part3, 1), (part4, 1), (part5, 1), (part6, 1), (part11, 2),
                (serialPart1, 5), (serialPart2, 5), (machineHash, 8) }), 24);

            this.ResultBox.Text = requestCode;
        }
        /// <summary>
        /// A key change only refreshes the button. The request code does not depend on the key.
        /// </summary>
        private void KeyBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs args)
            => this.UpdateConfirmButton();

        private void UpdateConfirmButton() {
            if (this.ConfirmButton is null) {
                return;
            }
            string serialDigits = new string(this.SerialBox.Text.Where(
                _ => char.IsNumber(_)).ToArray());

            string keyChars = new string(this.KeyBox.Text.Where(
                _ => char.IsLetter(_) || char.IsNumber(_)).ToArray());

            if (serialDigits.Length < 11 || keyChars.Length < 24) {
                this.ConfirmButton.IsEnabled = false;
                return;
            }

            this.ConfirmButton.IsEnabled = true;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks",
            "4.0.0.0")]
        public void InitializeComponent() {
            if (this.contentLoaded) {
                return;
            }

            this.contentLoaded = true;

            global::System.Uri resourceLocator = new global::System.Uri(Strings.dhu(763010753),
                global::System.UriKind.Relative);

            global::System.Windows.Application.LoadComponent(this, resourceLocator);
        }

        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks",
            "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsable(global::System
            .ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId,
            object target) {

            // Ids follow the controls in the loaded view. Ids 1 and 2 refresh the request code on
            // change and id 4 only refreshes the button. The cancel button is wired here but not
            // kept in a field.
            switch (connectionId) {
            case 1: {
                    this.NameBox = target as System.Windows.Controls.TextBox;
                    this.NameBox.TextChanged += new global::System.Windows.Controls
                        .TextChangedEventHandler(this.OnInputChanged);
                }
                return;
            case 2: {
                    this.SerialBox = target as Xceed.Wpf.Toolkit.MaskedTextBox;

                    this.SerialBox.TextChanged += new global::System.Windows.Controls
                        .TextChangedEventHandler(this.OnInputChanged);
                }
                return;
            case 3: {
                    this.ResultBox = target as Xceed.Wpf.Toolkit.MaskedTextBox;
                    return;
                }
            case 4: {
                    this.KeyBox = target as Xceed.Wpf.Toolkit.MaskedTextBox;

                    this.KeyBox.TextChanged += new global::System.Windows.Controls
                        .TextChangedEventHandler(this.KeyBox_TextChanged);
                }
                return;
            case 5: {
                    this.ConfirmButton = target as System.Windows.Controls.Button;
                    this.ConfirmButton.Click += new global::System.Windows.RoutedEventHandler(
                        this.ConfirmButton_Click);
                }
                return;
            case 6: {
                    System.Windows.Controls.Button cancelButton = target as
                        System.Windows.Controls.Button;

                    cancelButton.Click += new global::System.Windows.RoutedEventHandler(
                        this.CancelButton_Click);
                }
                return;
            default:
                this.contentLoaded = true;
                return;
            }
        }
    }
}
