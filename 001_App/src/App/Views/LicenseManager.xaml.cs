using System;
using System.Linq;
using System.Management;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for LicenseManager.xaml
    /// </summary>
    public sealed partial class ActivationWindow : Window
    {
        internal new bool Activated;
        private uint motherboardChksum;
        private int previousValidationFlag;

        /// <summary>
        /// The first Generate_KEY runs before the hardware id is read, so it only clears the
        /// request box. ReadMachineId then regenerates it with the real id.
        /// </summary>
        internal ActivationWindow(string motherboardID, string token, uint previousCheckSum, int previousValidationFlag)
        {
            this.InitializeComponent();
            this.textBox_Token_TextChanged(null, null);
            this.NameBox.Text = motherboardID;
            this.SerialBox.Text = token;
            this.motherboardChksum = previousCheckSum;
            this.previousValidationFlag = previousValidationFlag;
            this.ReadMachineId();
        }

        internal bool IsActivated()
        {
            return this.Activated;
        }

        internal void ReadMachineId()
        {
            // Cleared first so repeated reads don't append to an earlier id.
            this.ngHwID = string.Empty;

            ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(new String("standoBoghtam 2MiB_product".Reverse().ToArray()));
            ManagementObjectCollection moCollection = moSearcher.Get();
            foreach (ManagementObject mobject in moCollection)
            {
                String manufacturer = mobject[new String("Manufacturer".Reverse().ToArray())].ToString();
                // Values from every returned object are concatenated in enumeration order, so the
                // same hardware must enumerate the same way to give the same hash.
                this.ngHwID += manufacturer;
            }
            // An empty id means nothing was found. Key generation and verification both stop on
            // it.
            if (this.ngHwID != string.Empty)
            {
                this.ngHwID = BrushProvider.Encrypt(ngHwID, "SHA512");
            }
            this.Generate_KEY();
        }


        private void Button_VerifyKEY_Click(object sender, RoutedEventArgs e)
        {
            this.Activated = false;
            // The window closes before the check, and callers read Activated after Close returns.
            // Every early return below therefore leaves activation false.
            Close();
            if (this.ngHwID == string.Empty)
            {
                return;
            }
            uint[] groups;
            string new_motherboardID = BrushProvider.Decrypt(this.ngHwID, "SHA512");
            string name = this.NameBox.Text;
            string serial = this.SerialBox.Text;
            uint checkSum = BigNumberCodec.TrimToEightDigits(BigNumberCodec.StringHash(new_motherboardID));
            string serialDigits = new string(serial.Where(new Func<char, bool>(Char.IsNumber)).ToArray());
            // Substring(1,5) and (6,5) need at least 11 digits or they throw. The verify button is
            // only enabled at 11 or more.
            uint serialPart1 = Convert.ToUInt32(serialDigits.Substring(1, 5));
            uint serialPart2 = Convert.ToUInt32(serialDigits.Substring(6, 5));
            BigInteger validationKEY = BigNumberCodec.DecodeBase32Alternate(new string(this.DisplayKeyBox.Text.Where(c => char.IsLetter(c) || char.IsNumber(c)).ToArray()));
            // The group widths must match the layout in Generate_KEY. Only groups 1, 2 and 4
            // (checksum and both serial parts) are compared here.
            groups = BigNumberCodec.SplitIntoGroups(validationKEY, new int[] { 1, 8, 5, 1, 5, 2 });
            if (checkSum != groups[1] || serialPart1 != groups[2] || serialPart2 != groups[4])
            {
                return;
            }
            // The key is written under the machine-wide application data folder, so it applies to
            // all users.
            string keyPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Microsoft\\AutoEtabs\\Serial\\Serial";
            Serializer.SerializeToFile(keyPath, (object)(BrushProvider.Encrypt(name, "HashKindA"), BrushProvider.Encrypt(validationKEY.ToString(), "HashKindB")), 1, 1, 1, 1);
            this.Activated = true;
        }

        private void Button_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Activated = false;
            Close();
        }

        private void Generate_KEY()
        {
            if (this.ActivateButton == null)
            {
                return;
            }
            if (this.ngHwID == string.Empty)
            {
                this.ActivationKeyBox.Text = string.Empty;
                return;
            }
            string motherboardKey = string.Empty;
            uint checkSum;
            string token = this.SerialBox.Text;
            if (token.Where(new Func<char, bool>(Char.IsNumber)).ToArray().Length < 10)
            {
                this.ActivationKeyBox.Text = string.Empty;
                return;
            }
            string DKEY = BrushProvider.Decrypt(this.ngHwID, "SHA512");
            motherboardKey = new string(token.Where(new Func<char, bool>(Char.IsNumber)).ToArray());
            this.DisplayKeyBox.Text = string.Empty;
            // The earlier check at 10 lets through 10-digit input. This check at 11 is the one
            // that decides, because the substrings below need index 10.
            if (motherboardKey.Length < 11)
            {
                this.ActivationKeyBox.Text = string.Empty;
                this.DisplayKeyBox.Text = string.Empty;
                return;
            }
            this.DisplayKeyBox.Text = string.Empty;
            checkSum = BigNumberCodec.TrimToEightDigits(BigNumberCodec.StringHash(DKEY));
            uint serialPart1 = Convert.ToUInt32(motherboardKey.Substring(1, 5));
            uint serialPart2 = Convert.ToUInt32(motherboardKey.Substring(6, 5));
            // Splits the flag into its tens and units digits. For example, 37 gives section1 = 3
            // and section2 = 7, which fill the two 1-digit groups.
            uint section1 = (uint)Math.Floor(this.previousValidationFlag / 10.0);
            uint section2 = (uint)(this.previousValidationFlag - section1 * 10.0);
            // The groups total 1+8+5+1+5+2 = 22 decimal digits. They are joined in this order and
            // encoded in base 32 with the argument 16.
            string part = BigNumberCodec.EncodeBase32Alternate(BigNumberCodec.JoinGroups(new (uint, int)[]
            {
                (section1, 1),
                (checkSum, 8),
                (serialPart1, 5),
                (section2, 1),
                (serialPart2, 5),
                (this.motherboardChksum, 2)
            }),
            16);
            this.ActivationKeyBox.Text = part;
        }

        private void textBox_Token_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.Generate_KEY();
        }

        private void textBox_Filtered_KEY_2_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.UpdateVerifyButton();
        }

        private void UpdateVerifyButton()
        {
            if (this.ActivateButton == null)
            {
                return;
            }
            string t = new string(this.SerialBox.Text.Where(new Func<char, bool>(Char.IsNumber)).ToArray());
            string t2 = new string(this.DisplayKeyBox.Text.Where(c => char.IsLetter(c) || char.IsNumber(c)).ToArray());
            // Enabling needs 11 serial digits, 16 alphanumerics in the key and a non-empty name.
            // This matches what the verify step slices and decodes.
            if (t.Length < 11 || t2.Length < 16 || this.NameBox.Text == string.Empty)
            {
                this.ActivateButton.IsEnabled = false;
                return;
            }
            this.ActivateButton.IsEnabled = true;
        }

        private string ngHwID = string.Empty;        
    }
}
