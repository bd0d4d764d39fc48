/*
 * Collects a name, a number-bearing code, a serial and a typed-in activation code, and turns a
 * per-machine identifier into a request code shown in ResultBox. LoadMachineId reads the
 * identifier either through ARM1 or from WMI baseboard serials, keeps it encrypted in
 * MotherBoardID, then calls LoadLicenseKey2. LoadLicenseKey2 packs ticks, digits of the inputs and
 * a hash of the identifier into fixed-width groups and encodes them. ApplyActivation decodes the
 * activation code with the same widths, compares its groups with the same inputs and hash, and on
 * a match stores the name and code through ARM1 or in a file.
 */
#pragma warning disable

using System;
using System.Linq;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


using System.Management;
using System.Security.Cryptography;


namespace Activation
{
    /// <summary>
    /// Interaction logic for ActivationWindow2.xaml
    /// </summary>
    public sealed partial class ActivationWindow2 : Window
    {
        /// <summary>
        /// Chooses ARM1 over WMI for the machine identifier and sets the edition group to 1 instead
        /// of 3; it is read by LoadMachineId, LoadLicenseKey2 and ApplyActivation.
        /// </summary>
        internal bool UseArmData;
        /// <summary>
        /// Set to true by Confirm and false by Cancel, then read through GetConfirmed; it does not
        /// record whether the activation code matched.
        /// </summary>
        internal bool IsConfirmed;
        /// <summary>
        /// Holds the machine identifier only in encrypted form; empty means none was found, which
        /// blanks the request code and makes ApplyActivation return without storing anything.
        /// </summary>
        private string MotherBoardID = String.Empty;
        /// <summary>
        /// LoadLicenseKey2 reads elements 0, 2, 3, 4, 5, 6, 8 and 11, so the array needs at least
        /// twelve elements, each convertible to uint at run time.
        /// </summary>
        private object[] startTicks;

        internal ActivationWindow2(string name, string email, string pn, object[] sTicks)
        {
            UseArmData = UseArmData;
            startTicks = sTicks;

            InitializeComponent();
           
            // Runs after InitializeComponent so ConfirmButton exists; MotherBoardID is still empty
            // here, so this only clears ResultBox, and the request code is produced later by
            // LoadMachineId.
            TextChanged(null,null);

            NameBox.Text = name;
            CodeBox.Text = email;
            SerialBox.Text = pn;

            // Routes Ctrl+C on these three boxes through the retrying clipboard copy.
            CodeBox.PreviewKeyDown += TextBox_PreviewKeyDown;
            ResultBox.PreviewKeyDown += TextBox_PreviewKeyDown;
            InputBox.PreviewKeyDown += TextBox_PreviewKeyDown;

            LoadMachineId();
        }

        internal bool GetConfirmed()
        {
            return IsConfirmed;
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                // Only Ctrl+C with a non-empty selection is taken over; marking it handled keeps
                // the TextBox from running its own copy, while other keys or an empty selection
                // fall through to default handling.
                if (e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    if (!string.IsNullOrEmpty(textBox.SelectedText))
                    {
                        SafeSetClipboardText(textBox.SelectedText);
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Makes up to three attempts, waiting 100 ms before each, and stops at the first that does
        /// not throw; if all three throw, the exceptions are swallowed and the clipboard is left
        /// unchanged.
        /// </summary>
        private void SafeSetClipboardText(string text)
        {
            int maxRetries = 3;
            for (int i = 0; i < maxRetries; i++)
            {
                try
                {
                    System.Threading.Thread.Sleep(100);
                    System.Windows.Forms.Clipboard.SetText(text);
                    break;
                }
                catch
                {
                    continue;
                }
            }
        }

        internal void LoadMachineId()
        {
            MotherBoardID = string.Empty;

            #region GetMotherID

            // The same seed goes to GetARMData and to pkj, so both work from one value; a new seed
            // is drawn on every call.
            if (UseArmData)
            {
                ArmDataReader armDataReader = new ArmDataReader();
                UInt32 seed = (UInt32)new System.Random().Next(Int32.MaxValue);
                Object value = PrilaFens.WinMain.ARM1.GetARMData(ARM.IWhichData.IWD_PRODUCTID, seed);

                MotherBoardID = armDataReader.pkj(value, ARM.IWhichData.IWD_PRODUCTID, seed);

            }
            else 
            {
                // Each baseboard instance's serial number is appended in enumeration order, so two
                // reported boards yield both serials joined.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from Win32_BaseBoard");

                foreach (ManagementObject serial in searcher.Get())
                {
                    string HardDriveSerial = serial["SerialNumber"].ToString();
                    MotherBoardID += HardDriveSerial;
                }

            }

            if (MotherBoardID != String.Empty)
            {
                // Decrypted again with the same key in LoadLicenseKey2 and ApplyActivation.
                MotherBoardID = App.Views.BrushProvider.Encrypt(MotherBoardID, "rC6Wl5yuleVfTbHeqcnt");
            }

            #endregion

            // Rebuilds the request code now that the identifier is known.
            LoadLicenseKey2();

            
        }


        /// <summary>
        /// Handles the Click event of the ConfirmButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            ApplyActivation();


        }

        private void ApplyActivation()
        {
            // The flag is set and the window closed before the code is checked, so a caller sees a
            // confirmed dialog even when nothing is stored below.
            IsConfirmed = true;
            Close();

            if (MotherBoardID == string.Empty)
            {
                return;
            }

            string machineId = App.Views.BrushProvider.Decrypt(MotherBoardID, "rC6Wl5yuleVfTbHeqcnt");
            string registeredName = NameBox.Text;
            string registeredemail = CodeBox.Text;
            string license = SerialBox.Text;

            if (registeredName == string.Empty)
            {
                registeredName = Strings.dhu(763010701);
            }

            // Must match the hash LoadLicenseKey2 places in the last group of the request code,
            // since the activation code is compared with it.
            uint CheckSum = BigNumberCodec.TrimToEightDigits(BigNumberCodec.StringHash(machineId));

            // Needs at least 11 digits, as UpdateConfirmButton requires before enabling Confirm;
            // digits 01234567890 give licenseNr1 = 12345 and licenseNr2 = 67890, the leading digit
            // being skipped.
            string filteredEmail = new string(registeredemail.ToArray().Where(c => (Char.IsNumber(c))).ToArray());
            uint licenseNr1 = System.Convert.ToUInt32(filteredEmail.Substring(1, 5));
            uint licenseNr2 = System.Convert.ToUInt32(filteredEmail.Substring(6, 5));

            // Needs ten or more digits; 1234567890 gives password1 = 12345 and password2 = 67890.
            string filteredTextLicense = new string(license.ToArray().Where(c => (Char.IsNumber(c))).ToArray());
            uint password1 = System.Convert.ToUInt32(filteredTextLicense.Substring(0, 5));
            uint password2 = System.Convert.ToUInt32(filteredTextLicense.Substring(5, 5));

            BigInteger bytePassword = BigNumberCodec.DecodeBase32Alternate(new string(InputBox.Text.ToArray().Where(c => (Char.IsLetter(c) || Char.IsNumber(c))).ToArray()));

            // Uses the same ten widths LoadLicenseKey2 passes to JoinGroups, so group positions
            // line up with the request code.
            uint[] AcceptedKeys = BigNumberCodec.SplitIntoGroups(bytePassword, new int[] { 2, 1, 1, 2, 5, 5, 2, 5, 5, 8 });

            // Group 0 must equal the second sub-group of the checksum group, group 1 must be 1,
            // and the input-derived pairs must sit in the same swapped positions as in the request
            // code; groups 2, 3 and 6 are not compared.
            if (BigNumberCodec.SplitIntoGroups((BigInteger)AcceptedKeys[9], new int[] { 6, 2 })[1] == AcceptedKeys[0]
                && AcceptedKeys[1] == 1
                && AcceptedKeys[4] == licenseNr2
                && AcceptedKeys[5] == licenseNr1
                && AcceptedKeys[8] == password1
                && AcceptedKeys[7] == password2
                && AcceptedKeys[9] == CheckSum)
            {
                // With ARM data the name and decoded code go to ARM1 as extra data and nothing is
                // written to disk.
                if (UseArmData)
                {
                    byte[] buffer;
                    Serializer.SerializeToBytes(out buffer, (registeredName, bytePassword), 1, 1, 1, 1);
                    PrilaFens.WinMain.ARM1.SetARMExtraData(buffer, buffer.Length);
                    return;
                }

                // Otherwise the name and the decimal text of the decoded code are each encrypted
                // with its own key and written as a pair to a file under the common application
                // data folder.
                Serializer.SerializeToFile(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Strings.dhu(763010837), (App.Views.BrushProvider.Encrypt(registeredName, Strings.dhu(763010735)), App.Views.BrushProvider.Encrypt(bytePassword.ToString(), Strings.dhu(763010772))), 1, 1, 1, 1);
            }
        }

        /// <summary>
        /// Handles the Click event of the cancel button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Button3_Click(object sender, RoutedEventArgs e)
        {
            IsConfirmed = false;
            Close();
        }

        private void TextChanged(object sender, TextChangedEventArgs e)
        {

            LoadLicenseKey2();

        }


        private void LoadLicenseKey2()
        {
            // ConfirmButton is null until InitializeComponent has run, so any earlier call does
            // nothing.
            if (this.ConfirmButton == null)
            {
                return;
            }
                
            if (MotherBoardID == string.Empty)
            {
                ResultBox.Text = string.Empty;
                return;
            }

            string registeredemail = CodeBox.Text;
            string license = SerialBox.Text;

            // Fewer than 10 digits empty ResultBox without touching the button; the later test
            // then needs 11.
            if (registeredemail.ToArray().Where(c => (Char.IsNumber(c))).ToArray().Length < 10)
            {
                ResultBox.Text = string.Empty;
                return;
            }

            string machineId = App.Views.BrushProvider.Decrypt(MotherBoardID, "rC6Wl5yuleVfTbHeqcnt");
            string filteredEmail = new string(registeredemail.ToArray().Where(c => (Char.IsNumber(c))).ToArray());
            string filteredTextLicense = new string(license.ToArray().Where(c => (Char.IsNumber(c))).ToArray());
            string filteredTextPassword = new string(InputBox.Text.ToArray().Where(c => (Char.IsNumber(c) || Char.IsLetter(c))).ToArray());

            // Confirm is enabled only when the activation code also has at least 24 letters or
            // digits, the same rule UpdateConfirmButton applies.
            if (filteredEmail.Length < 11 || filteredTextLicense.Length < 10 || filteredTextPassword.Length < 24)
            {
                ConfirmButton.IsEnabled = false;
            }
            else
            {
                ConfirmButton.IsEnabled = true;
            }


            if (filteredEmail.Length < 11 || filteredTextLicense.Length < 10)
            {
                ResultBox.Text = string.Empty;
                return;
            }

            // Each digit is the last decimal digit of a random int, so 0 to 9; randomPart joins
            // two of them, e.g. 4 and 7 give 47, so the request code changes on every rebuild.
            Random r = new Random();
            int randInt = r.Next();
            char randChar = randInt.ToString().Last();
            uint KeyWord_1 = System.Convert.ToUInt32(randChar.ToString());

            randInt = r.Next();
            randChar = randInt.ToString().Last();
            uint KeyWord_2 = System.Convert.ToUInt32(randChar.ToString());

            randInt = r.Next();
            randChar = randInt.ToString().Last();
            uint KeyWord_3_Part_1 = System.Convert.ToUInt32(randChar.ToString());

            randInt = r.Next();
            randChar = randInt.ToString().Last();
            uint KeyWord_3_Part_2 = System.Convert.ToUInt32(randChar.ToString());

            uint CheckSum = 0;

            CheckSum = BigNumberCodec.TrimToEightDigits(BigNumberCodec.StringHash(machineId));

            uint licenseNr1 = System.Convert.ToUInt32(filteredEmail.Substring(1, 5));
            uint licenseNr2 = System.Convert.ToUInt32(filteredEmail.Substring(6, 5));

            uint password1 = System.Convert.ToUInt32(filteredTextLicense.Substring(0, 5));
            uint password2 = System.Convert.ToUInt32(filteredTextLicense.Substring(5, 5));

            // The dynamic cast converts the boxed element at run time; a null or non-numeric
            // element throws here.
            uint tick8 = (uint)(dynamic)startTicks[8];
            uint reserved = 0;
            uint edition = 3;
            if (UseArmData)
            {
                edition = 1;
            }

            uint randomPart = KeyWord_1 * 10 + KeyWord_2;

            uint tick2 = (uint)(dynamic)startTicks[2];
            uint tick0 = (uint)(dynamic)startTicks[0];
            uint tick3 = (uint)(dynamic)startTicks[3];
            uint tick4 = (uint)(dynamic)startTicks[4];
            uint tick5 = (uint)(dynamic)startTicks[5];
            uint tick6 = (uint)(dynamic)startTicks[6];
            uint tick11 = (uint)(dynamic)startTicks[11];

            // Group order and widths must stay identical to the SplitIntoGroups call in
            // ApplyActivation, or the checks there compare the wrong groups.
            string requestCode = BigNumberCodec.EncodeBase32Alternate(BigNumberCodec.JoinGroups(new (uint, int)[]
            {
                (tick8, 2),
                (reserved, 1),
                (edition, 1),
                (randomPart, 2),
                (licenseNr2, 5),
                (licenseNr1, 5),
                (tick11, 2),
                (password2, 5),
                (password1, 5),
                (CheckSum, 8)
            }), 24);

            ResultBox.Text = requestCode;

        }

        private void InputChanged(object sender, TextChangedEventArgs e)
        {
            UpdateConfirmButton();
        }

        /// <summary>
        /// Only enables or disables Confirm; unlike TextChanged it does not rebuild the request
        /// code, so editing the activation code leaves ResultBox unchanged.
        /// </summary>
        private void UpdateConfirmButton()
        {
            if (this.ConfirmButton == null)
            {
                return;
            }

            string registeredemail = CodeBox.Text;
            string license = SerialBox.Text;
            string filteredEmail = new string(registeredemail.ToArray().Where(c => (Char.IsNumber(c))).ToArray());
            string filteredTextLicense = new string(license.ToArray().Where(c => (Char.IsNumber(c))).ToArray());
            string filteredTextPassword = new string(InputBox.Text.ToArray().Where(c => (Char.IsNumber(c) || Char.IsLetter(c))).ToArray());

            if (filteredEmail.Length < 11 || filteredTextLicense.Length < 10 || filteredTextPassword.Length < 24)
            {
                ConfirmButton.IsEnabled = false;
                return;
            }

            ConfirmButton.IsEnabled = true;
        }
    }
}
