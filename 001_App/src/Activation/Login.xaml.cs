/*
 * Runs an activation dialog that builds a request code from the machine's hardware id, the entered
 * key and number, and a product code, and later checks a typed activation code against the same
 * values. LoadHardwareId reads values from a WMI query, joins them and encrypts the result.
 * UpdateRequestCode decrypts that id, packs digit groups into one number and shows it encoded in
 * ResultBox. Activate unpacks the code in CodeBox and, only when the id and key groups match,
 * writes the encrypted name and code to a file under the common application data folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;

namespace Activation
{
    public sealed partial class ActivationDialog : Window
    {
        /// <summary>
        /// Set to true by Activate whether or not the code matches, and to false by Cancel; read
        /// through IsConfirmed after the dialog closes.
        /// </summary>
        internal bool Confirmed;

        /// <summary>
        /// Packed as a two-digit group into every request code.
        /// </summary>
        private uint productCode;

        /// <summary>
        /// Holds the encrypted concatenation of the WMI values; it stays empty when the query
        /// returns nothing, and then no request code is shown and Activate writes nothing.
        /// </summary>
        private string hardwareId = string.Empty;

        internal ActivationDialog(string name, string key, uint productCode)
        {
            InitializeComponent();
            // Runs before the hardware id is loaded, so it clears ResultBox; LoadHardwareId fills
            // the box in afterwards.
            InputNumbers_TextChanged(null, null);
            NameBox.Text = name;
            ((TextBox)KeyBox).Text = key;
            this.productCode = productCode;
            LoadHardwareId();
        }

        internal bool IsConfirmed()
        {
            return Confirmed;
        }

        internal void LoadHardwareId()
        {
            hardwareId = string.Empty;
            // The query text and the property name are stored reversed and restored by reversing
            // their characters.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(new string(Strings.dhu(763010377).Reverse().ToArray()));
            foreach (ManagementBaseObject item in searcher.Get())
            {
                string value = ((ManagementObject)item)[new string(Strings.dhu(763010413).Reverse().ToArray())].ToString();
                // Values of all returned objects are appended in the order the query yields them,
                // with no separator.
                hardwareId += value;
            }
            if (hardwareId != string.Empty)
                hardwareId = App.Views.BrushProvider.Encrypt(hardwareId, Strings.dhu(763010690));
            UpdateRequestCode();
        }

        private void ConfirmButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Activate();
        }

        private void Activate()
        {
            // The dialog closes before the code is checked, so the caller sees it as confirmed
            // even when the check below fails and nothing is saved.
            Confirmed = true;
            Close();
            if (hardwareId == string.Empty)
                return;
            uint[] parts;
            string decodedId = App.Views.BrushProvider.Decrypt(hardwareId, Strings.dhu(763010690));
            string name = NameBox.Text;
            string key = ((TextBox)KeyBox).Text;
            // The same hash of the decrypted id that UpdateRequestCode packs, cut to eight digits.
            uint idCode = BigNumberCodec.TrimToEightDigits(BigNumberCodec.StringHash(decodedId));
            string keyDigits = new string(((IEnumerable<char>)key).Where<char>(c => char.IsNumber(c)).ToArray<char>());
            // Reads key digits 1 to 5 and 6 to 10, skipping the first; this needs at least 11
            // digits, which UpdateConfirmButton requires before enabling Confirm.
            uint keyFirst = System.Convert.ToUInt32(keyDigits.Substring(1, 5));
            uint keySecond = System.Convert.ToUInt32(keyDigits.Substring(6, 5));
            // Only the letters and digits in CodeBox are decoded, so separators such as dashes or
            // spaces are ignored.
            BigInteger code = BigNumberCodec.DecodeBase32Primary(new string(((IEnumerable<char>)((TextBox)CodeBox).Text).Where<char>(c => char.IsLetter(c) || char.IsNumber(c)).ToArray<char>()));
            // The widths add up to 36 digits; index 2 is the eight-digit group and indexes 4 and 7
            // are five-digit groups, a layout that differs from the one UpdateRequestCode packs.
            parts = BigNumberCodec.SplitIntoGroups(code, new int[]
			{
				2,
				1,
				8,
				1,
				5,
				2,
				1,
				5,
				1,
				5,
				5
			});
            // All three groups must equal the values computed here; any mismatch returns without
            // saving.
            if (idCode != parts[2] || keyFirst != parts[4] || keySecond != parts[7])
                return;
            // The name and the full decoded code are each encrypted with their own key and saved
            // together as a pair.
            Serializer.SerializeToFile(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Strings.dhu(763010682), (object)new ValueTuple<string, string>(App.Views.BrushProvider.Encrypt(name, Strings.dhu(763010735)), App.Views.BrushProvider.Encrypt(code.ToString(), Strings.dhu(763010772))), 1, 1, 1, 1);
        }

        private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Confirmed = false;
            Close();
        }

        private void InputNumbers_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateRequestCode();
        }

        private void UpdateRequestCode()
        {
            // Returns while the XAML is still loading and the named elements may not be assigned
            // yet.
            if (ConfirmButton == null)
                return;
            if (hardwareId == string.Empty)
            {
                ((TextBox)ResultBox).Text = string.Empty;
                return;
            }
            int randomValue;
            string numberText = ((TextBox)NumberBox).Text;
            // Both the number and the key need at least ten digits before anything is built;
            // otherwise the result is cleared.
            if (((IEnumerable<char>)numberText).Where<char>(delegate (char c)
            {
                return char.IsNumber(c);
            }).ToArray<char>().Length < 10)
            {
                ((TextBox)ResultBox).Text = string.Empty;
                return;
            }
            string keyText = ((TextBox)KeyBox).Text;
            if (((IEnumerable<char>)keyText).Where<char>(c => char.IsNumber(c)).ToArray<char>().Length < 10)
            {
                ((TextBox)ResultBox).Text = string.Empty;
                return;
            }
            string numberDigits;
            uint idCode;
            string decodedId = App.Views.BrushProvider.Decrypt(hardwareId, Strings.dhu(763010690));
            numberDigits = new string(((IEnumerable<char>)numberText).Where<char>(c => char.IsNumber(c)).ToArray<char>());
            string keyDigits = new string(((IEnumerable<char>)keyText).Where<char>(c => char.IsNumber(c)).ToArray<char>());
            if (numberDigits.Length < 10)
            {
                ((TextBox)ResultBox).Text = string.Empty;
                ((TextBox)CodeBox).Text = string.Empty;
                return;
            }
            ((TextBox)CodeBox).Text = string.Empty;
            // Eleven key digits are needed because the two groups read below span positions 1 to
            // 10.
            if (keyDigits.Length < 11)
            {
                ((TextBox)ResultBox).Text = string.Empty;
                ((TextBox)CodeBox).Text = string.Empty;
                return;
            }
            ((TextBox)CodeBox).Text = string.Empty;
            // A prefix is joined to the encrypted number, and its characters at positions 1 to 10
            // become two five-digit groups.
            string encodedNumber = Strings.dhu(763012968) + PrilaFens.WinMain.EncrypteNumBack(numberDigits);
            // Each padding digit is the last decimal digit of a random number, so 1804289383 gives
            // 3; it always fits its one-digit group, and the request code changes on every
            // refresh.
            Random random = new Random();
            randomValue = random.Next();
            string lastDigit = randomValue.ToString().Last().ToString();
            uint padding1 = System.Convert.ToUInt32(lastDigit);
            randomValue = random.Next();
            lastDigit = randomValue.ToString().Last().ToString();
            uint padding2 = System.Convert.ToUInt32(lastDigit);
            randomValue = random.Next();
            lastDigit = randomValue.ToString().Last().ToString();
            uint padding3 = System.Convert.ToUInt32(lastDigit);
            randomValue = random.Next();
            lastDigit = randomValue.ToString().Last().ToString();
            uint padding4 = System.Convert.ToUInt32(lastDigit);
            idCode = BigNumberCodec.TrimToEightDigits(BigNumberCodec.StringHash(decodedId));
            uint numberFirst = System.Convert.ToUInt32(encodedNumber.Substring(1, 5));
            uint numberSecond = System.Convert.ToUInt32(encodedNumber.Substring(6, 5));
            uint keyFirst = System.Convert.ToUInt32(keyDigits.Substring(1, 5));
            uint keySecond = System.Convert.ToUInt32(keyDigits.Substring(6, 5));
            // The groups are joined by their widths into 36 digits: the constant 11, the two key
            // halves, the product code, the eight-digit id and the two number halves, separated by
            // padding digits. The encoder is given 24, and UpdateConfirmButton likewise wants at
            // least 24 letters or digits in CodeBox.
            string requestCode = BigNumberCodec.EncodeBase32Primary(BigNumberCodec.JoinGroups(new ValueTuple<uint, int>[]
			{
				new ValueTuple<uint, int>(11u, 2),
				new ValueTuple<uint, int>(padding1, 1),
				new ValueTuple<uint, int>(keyFirst, 5),
				new ValueTuple<uint, int>(padding2, 1),
				new ValueTuple<uint, int>(keySecond, 5),
				new ValueTuple<uint, int>(productCode, 2),
				new ValueTuple<uint, int>(padding3, 1),
				new ValueTuple<uint, int>(idCode, 8),
				new ValueTuple<uint, int>(numberFirst, 5),
				new ValueTuple<uint, int>(padding4, 1),
				new ValueTuple<uint, int>(numberSecond, 5)
			}), 24);
            ((TextBox)ResultBox).Text = requestCode;
        }

        private void Details_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateConfirmButton();
        }

        /// <summary>
        /// Confirm is enabled only when the key has at least 11 digits, the code has at least 24
        /// letters or digits and the name is not empty, which keeps Activate's substring reads
        /// inside the key.
        /// </summary>
        private void UpdateConfirmButton()
        {
            if (ConfirmButton == null)
                return;
            string keyDigits = new string(((IEnumerable<char>)((TextBox)KeyBox).Text).Where<char>(c => char.IsNumber(c)).ToArray<char>());
            string codeChars = new string(((IEnumerable<char>)((TextBox)CodeBox).Text).Where<char>(c => char.IsLetter(c) || char.IsNumber(c)).ToArray<char>());
            if (keyDigits.Length < 11 || codeChars.Length < 24 || NameBox.Text == string.Empty)
            {
                ((Control)ConfirmButton).IsEnabled = false;
                return;
            }
            ((Control)ConfirmButton).IsEnabled = true;
        }
    }
}
