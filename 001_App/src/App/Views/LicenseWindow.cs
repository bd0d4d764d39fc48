/*
 * Collects an owner name, serial and activation code, shows a request code built from a machine
 * identifier, and stores the activation when the typed code matches. The constructor fills the
 * boxes and calls LoadHardwareId, which builds hardwareId from either the ARM1 data source or a
 * WMI query and keeps it encrypted in the field. UpdateRequestCode decrypts it, hashes it and
 * packs it with the serial digits and licenseInfo entries into a 24-character code.
 * ConfirmActivation splits the typed code with the same group layout and, on a match, saves the
 * owner name and code to ARM1 or to a file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Numerics;
using System.Management;


namespace App.Views
{
    /// <summary>
    /// Interaction logic for LICENSE.xaml
    /// </summary>
    public sealed partial class LicenseWindow : Window
    {
		/// <summary>
		/// Chooses the identifier source, sets the request code's flag group to 1, and picks where
		/// a matching activation is saved.
		/// </summary>
		internal bool useArmSource;

		/// <summary>
		/// Set true as soon as Activate is pressed, before the code is checked, and false on
		/// Cancel.
		/// </summary>
		internal bool IsConfirmed;

		/// <summary>
		/// UpdateRequestCode casts entries 0, 2 to 6, 8, 9 and 11 to uint, so the array needs at
		/// least 12 elements with uint values in those slots.
		/// </summary>
		private dynamic[] licenseInfo;

		private string hardwareId = string.Empty;

		internal LicenseWindow(string b, string e, bool i, object[] m)
		{
			this.useArmSource = i;
			this.licenseInfo = m;
			this.InitializeComponent();
			// hardwareId is still empty here, so this call only clears ResultBox; LoadHardwareId
			// runs last so the request code sees the filled serial.
			this.InputBox_TextChanged(null, null);
			this.OwnerNameBox.Text = b;
			this.SerialBox.Text = e;
			this.SerialBox.PreviewKeyDown += this.CopyBox_PreviewKeyDown;
			this.ResultBox.PreviewKeyDown += this.CopyBox_PreviewKeyDown;
			this.CodeBox.PreviewKeyDown += this.CopyBox_PreviewKeyDown;
			this.LoadHardwareId();
		}

		internal bool WasConfirmed()
		{
			return this.IsConfirmed;
		}

		/// <summary>
		/// Copies the selection itself on Ctrl+C and marks the key handled so the box's own copy
		/// does not run.
		/// </summary>
		private void CopyBox_PreviewKeyDown(object b, System.Windows.Input.KeyEventArgs e)
		{
			System.Windows.Controls.TextBox textBox = b as System.Windows.Controls.TextBox;
			if (textBox != null && e.Key == System.Windows.Input.Key.C && (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) == System.Windows.Input.ModifierKeys.Control && !string.IsNullOrEmpty(textBox.SelectedText))
			{
				this.CopyToClipboard(textBox.SelectedText);
				e.Handled = true;
			}
		}

		private void CopyToClipboard(string b)
		{
			// Makes up to three attempts, waiting 100 ms before each, and an exception moves on to
			// the next try; after three failures nothing is copied and no error is shown.
			for (int i = 3, m = 0; m < i; m++)
			{
				try
				{
					System.Threading.Thread.Sleep(100);
					System.Windows.Forms.Clipboard.SetText(b);
					break;
				}
				catch
				{
				}
			}
		}
		

        internal void LoadHardwareId()
		{
			this.hardwareId = string.Empty;
			if (this.useArmSource)
			{
				ArmIdFormatter formatter = new ArmIdFormatter();
				// The same random value goes to both GetARMData and Format.
				uint num = (uint)new Random().Next(int.MaxValue);
				object aRMData = PrilaFens.WinMain.ARM1.GetARMData((ArmData.IWhichData)201, num);
				this.hardwareId = formatter.Format(aRMData, (ArmData.IWhichData)201, num);
			}
			else
			{
				foreach (ManagementBaseObject current in new ManagementObjectSearcher(new string(((IEnumerable<char>)StringDecoder.GetString(994812617)).Reverse<char>().ToArray<char>())).Get())
				{
					// Values from all result objects are joined in enumeration order with no
					// separator.
					string text = ((ManagementObject)current)[new string(((IEnumerable<char>)StringDecoder.GetString(994812645)).Reverse<char>().ToArray<char>())].ToString();
					this.hardwareId += text;
				}
			}
			// An empty identifier stays empty: UpdateRequestCode then clears the request box and
			// ConfirmActivation stores nothing.
			if (this.hardwareId != string.Empty)
			{
				this.hardwareId = BrushProvider.Encrypt(this.hardwareId, StringDecoder.GetString(994812662));
			}
			this.UpdateRequestCode();
		}
		
		private void ConfirmActivation() 
		{ 
			// The window closes before the check, but the rest of this method still runs.
			this.IsConfirmed = true; this.Close(); 
			if (this.hardwareId == string.Empty) 
			{
				return; 
			}
			string machineKey = BrushProvider.Decrypt(this.hardwareId, StringDecoder.GetString(994812662));
			string ownerName = this.OwnerNameBox.Text;
			string serial = this.SerialBox.Text;
			if (ownerName == string.Empty)
			{
				ownerName = StringDecoder.GetString(994812549);
			}
			uint hardwareHash = 0u;
			// This is the same hash the request code carries, so a valid code's last group repeats
			// it.
			hardwareHash = BigNumberCodec.TrimToEightDigits(BigNumberCodec.StringHash(machineKey));
			string serialDigits = new string((from b in serial
			where char.IsNumber(b)
			select b).ToArray<char>());
			// Example: with serial digits "01234567890" the head is 12345 and the tail is 67890,
			// and the first digit is ignored. At least 11 digits are needed, which the Activate
			// button's enabling rule requires.
			uint serialHead = Convert.ToUInt32(serialDigits.Substring(1, 5));
			uint serialTail = Convert.ToUInt32(serialDigits.Substring(6, 5));
			BigInteger activationCode = BigNumberCodec.DecodeBase32Primary(new string((from b in this.CodeBox.Text
			where char.IsLetter(b) || char.IsNumber(b)
			select b).ToArray<char>()));
			// The widths add up to 36 digits and follow the group order used by JoinGroups in
			// UpdateRequestCode.
			uint[] groups = BigNumberCodec.SplitIntoGroups(activationCode, new int[] { 2, 1, 1, 2, 2, 2, 2, 1, 1, 1, 1, 2, 5, 5, 8 });
			// Example: a hash of 12345678 splits into 123456 and 78, so group 0 must be 78. Group
			// 1 must be 1, and the serial groups and hardware group must match. Otherwise nothing
			// is saved.
			if (BigNumberCodec.SplitIntoGroups((BigInteger)groups[14], new int[] { 6, 2 })[1] == groups[0] && groups[1] == 1u && groups[12] == serialHead && groups[13] == serialTail && groups[14] == hardwareHash)
			{
				if (this.useArmSource)
				{
					byte[] array;
					Serializer.SerializeToBytes(out array, new ValueTuple<string, BigInteger>(ownerName, activationCode), 1, 1, 1, 1);
					PrilaFens.WinMain.ARM1.SetARMExtraData(array, array.Length);
					return;
				}
				// Saves to a file under the common application data folder, with the name and the
				// code each encrypted under its own key.
				Serializer.SerializeToFile(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + StringDecoder.GetString(994812571), new ValueTuple<string, string>(BrushProvider.Encrypt(ownerName, StringDecoder.GetString(994812587)), BrushProvider.Encrypt(activationCode.ToString(), StringDecoder.GetString(994812604))), 1, 1, 1, 1);
			}
		}

		private void ActivateButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			this.ConfirmActivation();
		}

		private void CancelButton_Click(object b, System.Windows.RoutedEventArgs e)
		{
			this.IsConfirmed = false;
			this.Close();
		}

		private void InputBox_TextChanged(object b, System.Windows.Controls.TextChangedEventArgs e)
		{
			this.UpdateRequestCode();
		}

		private void UpdateRequestCode()
		{
			if (this.ActivateButton == null)
			{
				return;
			}
			if (this.hardwareId == string.Empty)
			{
				this.ResultBox.Text = string.Empty;
				return;
			}
			string text = new string((from b in this.SerialBox.Text
			where char.IsNumber(b)
			select b).ToArray<char>());
			// With exactly 10 digits this check passes, but the check below still clears the box.
			if (text.ToArray<char>().Length < 10)
			{
				this.ResultBox.Text = string.Empty;
				return;
			}
			uint hardwareHash = 0u;
			string str = BrushProvider.Decrypt(this.hardwareId, StringDecoder.GetString(994812662));
			text = new string((from b in this.SerialBox.Text
			where char.IsNumber(b)
			select b).ToArray<char>());
			string text2 = new string((from b in this.CodeBox.Text
			where char.IsLetter(b) || char.IsNumber(b)
			select b).ToArray<char>());
			// This applies the same rule as UpdateActivateButton: 11 serial digits and 24 letters
			// or digits in the code.
			if (text.Length < 11 || text2.Length < 24)
			{
				this.ActivateButton.IsEnabled = false;
			}
			else
			{
				this.ActivateButton.IsEnabled = true;
			}
			if (text.Length < 11)
			{
				this.ResultBox.Text = string.Empty;
				return;
			}
			Random random = new Random();
			// Takes the last decimal digit of a random non-negative int, from 0 to 9. Two of these
			// form the nonce, for example 7 and 3 give 73, which fits its 2-digit group, so the
			// request code changes on each refresh.
			char c = random.Next().ToString().Last<char>();
			uint firstDigit = Convert.ToUInt32(c.ToString());
			c = random.Next().ToString().Last<char>();
			uint secondDigit = Convert.ToUInt32(c.ToString());
			hardwareHash = BigNumberCodec.TrimToEightDigits(BigNumberCodec.StringHash(str));
			uint serialHead = Convert.ToUInt32(text.Substring(1, 5));
			uint serialTail = Convert.ToUInt32(text.Substring(6, 5));
			// These are dynamic casts, so a slot that does not hold a uint throws at run time.
			uint info8 = (uint)this.licenseInfo[8];
			uint reserved = 0u;
			uint armFlag = 0u;
			if (this.useArmSource)
			{
				armFlag = 1u;
			}
			uint info9 = (uint)this.licenseInfo[9];
			uint nonce = firstDigit * 10u + secondDigit;
			uint info2 = (uint)this.licenseInfo[2];
			uint info0 = (uint)this.licenseInfo[0];
			uint info3 = (uint)this.licenseInfo[3];
			uint info4 = (uint)this.licenseInfo[4];
			uint info5 = (uint)this.licenseInfo[5];
			uint info6 = (uint)this.licenseInfo[6];
			uint info11 = (uint)this.licenseInfo[11];
			// Each pair gives a value and its width in digits. The joined number is encoded to 24
			// characters.
			string requestCode = BigNumberCodec.EncodeBase32Primary(BigNumberCodec.JoinGroups(new ValueTuple<uint, int>[]
			{
				new ValueTuple<uint, int>(info8, 2),
				new ValueTuple<uint, int>(reserved, 1),
				new ValueTuple<uint, int>(armFlag, 1),
				new ValueTuple<uint, int>(info9, 2),
				new ValueTuple<uint, int>(nonce, 2),
				new ValueTuple<uint, int>(info2, 2),
				new ValueTuple<uint, int>(info0, 2),
				new ValueTuple<uint, int>(info3, 1),
				new ValueTuple<uint, int>(info4, 1),
				new ValueTuple<uint, int>(info5, 1),
				new ValueTuple<uint, int>(info6, 1),
				new ValueTuple<uint, int>(info11, 2),
				new ValueTuple<uint, int>(serialHead, 5),
				new ValueTuple<uint, int>(serialTail, 5),
				new ValueTuple<uint, int>(hardwareHash, 8)
			}), 24);
			this.ResultBox.Text = requestCode;
		}

		/// <summary>
		/// This handler only toggles the button, so typing in the code does not regenerate the
		/// request code.
		/// </summary>
		private void CodeBox_TextChanged(object b, System.Windows.Controls.TextChangedEventArgs e)
		{
			this.UpdateActivateButton();
		}

		private void UpdateActivateButton()
		{
			if (this.ActivateButton == null)
			{
				return;
			}
			string text = new string((from b in this.SerialBox.Text
			where char.IsNumber(b)
			select b).ToArray<char>());
			string text2 = new string((from b in this.CodeBox.Text
			where char.IsLetter(b) || char.IsNumber(b)
			select b).ToArray<char>());
			if (text.Length < 11 || text2.Length < 24)
			{
				this.ActivateButton.IsEnabled = false;
				return;
			}
			this.ActivateButton.IsEnabled = true;
		}
	}
}
