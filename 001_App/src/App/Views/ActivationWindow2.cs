/*
 * This window takes a name, a first key, a code and a license string. It shows a 24-character
 * request code built from those inputs and a hashed machine identifier, and on confirmation checks
 * the license against the same values before storing it. LoadMachineId fills machineId from ARM
 * data or a WMI query, keeps it encrypted, then refreshes the request code. The text-changed
 * handlers keep the request code and the Confirm button's state in step with the inputs. Confirm
 * decodes the license into fixed-width decimal groups and saves it only when every checked group
 * matches.
 */
using System;
using System.Linq;
using System.Management;
using System.Numerics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace App.Views
{
	public sealed partial class ActivationWindow2 : Window
	{
		/// <summary>
		/// OnInputTextChanged runs while machineId is still empty, so the result box starts blank.
		/// LoadMachineId runs last, so the first real request code uses the name, key and code set
		/// just above.
		/// </summary>
		internal ActivationWindow2(string name, string firstKey, string code, object[] data)
		{
			this.UseArmData = UseArmData;
			this.activationData = data;
			this.InitializeComponent();
			this.OnInputTextChanged(null, null);
			this.NameTextBox.Text = name;
			this.FirstKeyTextBox.Text = firstKey;
			this.CodeTextBox.Text = code;
			this.FirstKeyTextBox.PreviewKeyDown += this.OnTextBoxPreviewKeyDown;
			this.ResultTextBox.PreviewKeyDown += this.OnTextBoxPreviewKeyDown;
			this.LicenseTextBox.PreviewKeyDown += this.OnTextBoxPreviewKeyDown;
			this.LoadMachineId();
		}

		internal bool IsConfirmed()
		{
			return this.Confirmed;
		}

		/// <summary>
		/// Ctrl+C with a non-empty selection goes through the retrying copy and is marked handled,
		/// so the default copy does not also run.
		/// </summary>
		private void OnTextBoxPreviewKeyDown(object sender, KeyEventArgs e)
		{
			TextBox textBox = sender as TextBox;
			if (textBox != null && e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && !string.IsNullOrEmpty(textBox.SelectedText))
			{
				this.CopyToClipboard(textBox.SelectedText);
				e.Handled = true;
			}
		}

		/// <summary>
		/// Makes up to three attempts, each after a 100 ms pause. A throwing SetText moves on to
		/// the next attempt, and after three failures the text is silently not copied.
		/// </summary>
		private void CopyToClipboard(string text)
		{
			int num = 3;
			for (int i = 0; i < num; i++)
			{
				try
				{
					Thread.Sleep(100);
					System.Windows.Forms.Clipboard.SetText(text);
				}
				catch
				{
					continue;
				}
				break;
			}
		}

		/// <summary>
		/// machineId is reset first, so a lookup that yields nothing leaves it empty.
		/// UpdateRequestCode then blanks the result, and Confirm stores nothing.
		/// </summary>
		internal void LoadMachineId()
		{
			this.machineId = string.Empty;
			if (this.UseArmData)
			{
				ArmIdFormatter armIdFormatter = new ArmIdFormatter();
				// The same random seed goes to both GetARMData and the formatter, so the
				// identifier is built from the data fetched with it.
				uint seed = (uint)new Random().Next(int.MaxValue);
				object armdata = PrilaFens.WinMain.ARM1.GetARMData((ARM.IWhichData)201, seed);
				this.machineId = armIdFormatter.idj(armdata, (ARM.IWhichData)201, seed);
			}
			else
			{
				ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(new string(StringDecoder.GetString(994812617).Reverse<char>().ToArray<char>()));
				// The chosen property of each returned object is appended in enumeration order.
				foreach (ManagementBaseObject managementBaseObject in managementObjectSearcher.Get())
				{
					string arg = ((ManagementObject)managementBaseObject)[new string(StringDecoder.GetString(994812645).Reverse<char>().ToArray<char>())].ToString();
					this.machineId += arg;
				}
			}
			if (this.machineId != string.Empty)
			{
				this.machineId = BrushProvider.Encrypt(this.machineId, StringDecoder.GetString(994812662));
			}
			this.UpdateRequestCode();
		}

		/// <summary>
		/// Confirmed is set and the window closed before any check, so IsConfirmed reports true
		/// even when the license checks below reject it.
		/// </summary>
		private void Confirm()
		{
			this.Confirmed = true;
			base.Close();
			if (this.machineId == string.Empty)
			{
				return;
			}
			string text = BrushProvider.Decrypt(this.machineId, StringDecoder.GetString(994812662));
			string text2 = this.NameTextBox.Text;
			string text3 = this.FirstKeyTextBox.Text;
			string text4 = this.CodeTextBox.Text;
			if (text2 == string.Empty)
			{
				text2 = StringDecoder.GetString(994812549);
			}
			// The machine hash trimmed to eight digits must equal the license's last group.
			uint num = BigNumberCodec.TrimToEightDigits(BigNumberCodec.StringHash(text));
			// Needs at least 11 digits, which the Confirm button's enable rule requires. The first
			// digit is skipped: digits 12345678901 give num2 = 23456 and num3 = 78901.
			string text5 = new string(text3.Where(new Func<char, bool>(char.IsNumber)).ToArray<char>());
			uint num2 = Convert.ToUInt32(text5.Substring(1, 5));
			uint num3 = Convert.ToUInt32(text5.Substring(6, 5));
			string text6 = new string(text4.Where((char b) => char.IsNumber(b)).ToArray<char>());
			uint num4 = Convert.ToUInt32(text6.Substring(0, 5));
			uint num5 = Convert.ToUInt32(text6.Substring(5, 5));
			// The widths 2,1,1,2,5,5,2,5,5,8 total 36 digits and match the layout
			// UpdateRequestCode joins. Groups 4 and 5 hold the second and first key blocks, in
			// that order.
			BigInteger value = BigNumberCodec.DecodeBase32Alternate(new string(this.LicenseTextBox.Text.Where((char b) => char.IsLetter(b) || char.IsNumber(b)).ToArray<char>()));
			uint[] array = BigNumberCodec.SplitIntoGroups(value, new int[]
			{
				2,
				1,
				1,
				2,
				5,
				5,
				2,
				5,
				5,
				8
			});
			// The eight-digit last group splits into 6 and 2. Its final two digits must equal the
			// license's first group.
			uint[] array2 = BigNumberCodec.SplitIntoGroups((BigInteger)array[9], new int[]
			{
				6,
				2
			});
			// Group 1 must be 1 here, while the request code writes 0 there. Groups 2, 3 and 6 are
			// not compared.
			if (array2[1] != array[0] || array[1] != 1U || array[4] != num3 || array[5] != num2 || array[8] != num4 || array[7] != num5 || array[9] != num)
			{
				return;
			}
			// The ARM path hands the name and the decoded number to ARM as bytes. Otherwise both
			// are encrypted and written to a file under the common application data folder.
			if (this.UseArmData)
			{
				byte[] array3;
				Serializer.SerializeToBytes(out array3, new ValueTuple<string, BigInteger>(text2, value), 1, 1, 1, 1);
				PrilaFens.WinMain.ARM1.SetARMExtraData(array3, array3.Length);
				return;
			}
			Serializer.SerializeToFile(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + StringDecoder.GetString(994813053), new ValueTuple<string, string>(BrushProvider.Encrypt(text2, StringDecoder.GetString(994812587)), BrushProvider.Encrypt(value.ToString(), StringDecoder.GetString(994812604))), 1, 1, 1, 1);
		}

		private void OnConfirmClick(object sender, RoutedEventArgs e)
		{
			this.Confirm();
		}

		private void OnCancelClick(object sender, RoutedEventArgs e)
		{
			this.Confirmed = false;
			base.Close();
		}

		private void OnInputTextChanged(object sender, TextChangedEventArgs e)
		{
			this.UpdateRequestCode();
		}

		/// <summary>
		/// Returns early while ConfirmButton is unset, so text changes that arrive before the
		/// controls exist do nothing.
		/// </summary>
		private void UpdateRequestCode()
		{
			if (this.ConfirmButton == null)
			{
				return;
			}
			if (this.machineId == string.Empty)
			{
				this.ResultTextBox.Text = string.Empty;
				return;
			}
			string text = this.FirstKeyTextBox.Text;
			string text2 = this.CodeTextBox.Text;
			// Fewer than 10 key digits blanks the result. Exactly 10 passes this check but is
			// blanked below, because 11 are needed.
			if (text.Where(new Func<char, bool>(char.IsNumber)).ToArray<char>().Length < 10)
			{
				this.ResultTextBox.Text = string.Empty;
				return;
			}
			string text3 = BrushProvider.Decrypt(this.machineId, StringDecoder.GetString(994812662));
			string text4 = new string(text.Where(new Func<char, bool>(char.IsNumber)).ToArray<char>());
			string text5 = new string(text2.Where(new Func<char, bool>(char.IsNumber)).ToArray<char>());
			string text6 = new string(this.LicenseTextBox.Text.Where((char b) => char.IsLetter(b) || char.IsNumber(b)).ToArray<char>());
			// This uses the same enable thresholds as UpdateConfirmButton, so either handler
			// leaves the button in the same state.
			if (text4.Length < 11 || text5.Length < 10 || text6.Length < 24)
			{
				this.ConfirmButton.IsEnabled = false;
			}
			else
			{
				this.ConfirmButton.IsEnabled = true;
			}
			if (text4.Length < 11 || text5.Length < 10)
			{
				this.ResultTextBox.Text = string.Empty;
				return;
			}
			// Each value is the last decimal digit of a random int, so 0 to 9. Only num and num2
			// are used, as the two-digit group num13 (4 and 7 give 47), so the request code
			// changes on each refresh.
			Random random = new Random();
			uint num = Convert.ToUInt32(random.Next().ToString().Last<char>().ToString());
			uint num2 = Convert.ToUInt32(random.Next().ToString().Last<char>().ToString());
			uint num3 = Convert.ToUInt32(random.Next().ToString().Last<char>().ToString());
			uint num4 = Convert.ToUInt32(random.Next().ToString().Last<char>().ToString());
			uint num5 = 0U;
			num5 = BigNumberCodec.TrimToEightDigits(BigNumberCodec.StringHash(text3));
			uint num6 = Convert.ToUInt32(text4.Substring(1, 5));
			uint num7 = Convert.ToUInt32(text4.Substring(6, 5));
			uint num8 = Convert.ToUInt32(text5.Substring(0, 5));
			uint num9 = Convert.ToUInt32(text5.Substring(5, 5));
			// Only activationData[8] and [11] enter the code. The other elements read below are
			// not used in it.
			uint num10 = (uint)this.activationData[8];
			uint num11 = 0U;
			// Group 2 is 3 on the WMI path and 1 on the ARM path.
			uint num12 = 3U;
			if (this.UseArmData)
			{
				num12 = 1U;
			}
			uint num13 = num * 10U + num2;
			uint num14 = (uint)this.activationData[2];
			uint num15 = (uint)this.activationData[0];
			uint num16 = (uint)this.activationData[3];
			uint num17 = (uint)this.activationData[4];
			uint num18 = (uint)this.activationData[5];
			uint num19 = (uint)this.activationData[6];
			uint num20 = (uint)this.activationData[11];
			// The ten groups, zero-padded to their widths, form a 36-digit number encoded to 24
			// characters.
			string text7 = BigNumberCodec.EncodeBase32Alternate(BigNumberCodec.JoinGroups(new ValueTuple<uint, int>[]
			{
				new ValueTuple<uint, int>(num10, 2),
				new ValueTuple<uint, int>(num11, 1),
				new ValueTuple<uint, int>(num12, 1),
				new ValueTuple<uint, int>(num13, 2),
				new ValueTuple<uint, int>(num7, 5),
				new ValueTuple<uint, int>(num6, 5),
				new ValueTuple<uint, int>(num20, 2),
				new ValueTuple<uint, int>(num9, 5),
				new ValueTuple<uint, int>(num8, 5),
				new ValueTuple<uint, int>(num5, 8)
			}), 24);
			this.ResultTextBox.Text = text7;
		}

		private void OnLicenseTextChanged(object sender, TextChangedEventArgs e)
		{
			this.UpdateConfirmButton();
		}

		/// <summary>
		/// The button is enabled only with at least 11 key digits, 10 code digits and 24
		/// alphanumeric license characters. These counts cover the Substring calls in Confirm.
		/// </summary>
		private void UpdateConfirmButton()
		{
			if (this.ConfirmButton == null)
			{
				return;
			}
			string text = this.FirstKeyTextBox.Text;
			string text2 = this.CodeTextBox.Text;
			string text3 = new string(text.Where(new Func<char, bool>(char.IsNumber)).ToArray<char>());
			string text4 = new string(text2.Where((char b) => char.IsNumber(b)).ToArray<char>());
			string text5 = new string(this.LicenseTextBox.Text.Where((char b) => char.IsLetter(b) || char.IsNumber(b)).ToArray<char>());
			if (text3.Length < 11 || text4.Length < 10 || text5.Length < 24)
			{
				this.ConfirmButton.IsEnabled = false;
				return;
			}
			this.ConfirmButton.IsEnabled = true;
		}

		/// <summary>
		/// This selects the ARM path over WMI for both the machine identifier and storage, and sets
		/// group 2 of the request code.
		/// </summary>
		internal bool UseArmData;

		internal bool Confirmed;

		private dynamic[] activationData;

		/// <summary>
		/// Holds the encrypted identifier. An empty string means no identifier was found.
		/// </summary>
		private string machineId = string.Empty;
	}
}
