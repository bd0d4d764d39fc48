using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Timers;
using System.Numerics;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Graphics;
using Xceed.Wpf.Toolkit;
using System.Management;
using System.Windows.Ink;
using devDept.Geometry;

namespace App.Views
{
	public sealed partial class CreatedValue : Window
	{
		internal bool Confirmed;
		private object[] values;
		private string hardwareId = string.Empty;
		private string serial;
		internal CreatedValue(string code, string key, object[] licenseValues)
		{
			// INITIALIZE COMPONENETS
			//
			values = licenseValues;
			serial = StringDecoder.GetString(994828982) + key;
			InitializeComponent();

			// INITIALIZE
			//
			TextChanged_RequestCode(null, null);

			// GET HARDWARE ID
			//
			LoadHardwareId();
		}
		internal bool IsConfirmed()
		{
			return Confirmed;
		}
		internal void LoadHardwareId()
		{
			hardwareId = string.Empty;

			// GET HARDWARE ID
			//
			ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(new string(StringDecoder.GetString(994812617).Reverse().ToArray()));
			foreach (ManagementObject managementObj in managementObjectSearcher.Get())
			{
				var checkIDFrom = managementObj[new string(StringDecoder.GetString(994812645).Reverse().ToArray())].ToString();
					hardwareId = hardwareId + checkIDFrom;
			}

			if (hardwareId != string.Empty)
			{
				hardwareId = BrushProvider.Encrypt(hardwareId, StringDecoder.GetString(994812662));
			}

			// GENERATE CODE
			//
			TextChanged_ConfirmationCode();

		}
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			CheckOTP();
		}
		private void CheckOTP()
		{
			// SET STATUS TO TRUE
			Confirmed = true;

			// CLOSE DIALOG
			Close();

			if(hardwareId == string.Empty)
            {
				return;
            }

			var id = BrushProvider.Decrypt(hardwareId, StringDecoder.GetString(994812662));
			var mi = StringDecoder.GetString(994813125);

			var ei = StringDecoder.GetString(994813125);


			uint cv = BigNumberCodec.TrimToEightDigits(BigNumberCodec.StringHash(id));

			var ci = new string(ei.Where(c => char.IsNumber(c)).ToArray());

			uint crY = Convert.ToUInt32(ci.Substring(1,5));
			uint crP = Convert.ToUInt32(ci.Substring(6, 5));


			BigInteger cstic = BigNumberCodec.DecodeBase32Primary(new string(CodeBox.Text.Where(c => char.IsLetter(c) || char.IsNumber(c)).ToArray()));

			var cn = BigNumberCodec.SplitIntoGroups(cstic, new int[] { 2, 1, 1, 2, 2, 2, 2, 1, 1, 1 , 1, 2, 5,5 ,8});


			var checkFactory = BigNumberCodec.SplitIntoGroups(cn[14], new int[] { 6, 2 });


			// CHECK CHECKSUM
			if (checkFactory[1] == cn[0] && cn[1] == 1 && cn[12] == crY && cn[13] == crP && cn[14] == cv)
			{
                Serializer.SerializeToFile(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + StringDecoder.GetString(994812571), (BrushProvider.Encrypt(mi, StringDecoder.GetString(994812587)), BrushProvider.Encrypt(cstic.ToString(), StringDecoder.GetString(994812604))), 1, 1, 1, 1);
			}
		}
		private void Button_Cancel(object sender, RoutedEventArgs e)
		{
			Confirmed = false;

			// CLOSE DIALOG
			Close();
		}
        private void TextChanged_RequestCode(object sender, TextChangedEventArgs e)
		{
			TextChanged_ConfirmationCode();
		}
        private void TextChanged_ConfirmationCode()
		{
			if (ActivateButton == null)
				return;

			// NO HARDWARE ID
			if (hardwareId == string.Empty)
			{
				KeyBox.Text = string.Empty;
				return;
			}

			if (new string(serial.Where(c => char.IsNumber(c)).ToArray()).Length < 10)
			{
				CodeBox.Text = string.Empty;
				return;
			}


			var id = BrushProvider.Decrypt(hardwareId, StringDecoder.GetString(994812662));
			var mi = new string(KeyBox.Text.Where(c => char.IsLetter(c) || char.IsNumber(c)).ToArray());



			if (mi.Length < 24)
			{
				CodeBox.Text = string.Empty;
				return;
			}

			var mii = BigNumberCodec.SplitIntoGroups(BigNumberCodec.DecodeBase32Primary(new string(KeyBox.Text.Where(c => char.IsLetter(c) || char.IsNumber(c)).ToArray())), new int[] { 2,1,5,1,5,2,1,8,5,1,5 });			

			// Check Checksum
			if (mii[0] != 11 || mii[2] != mii[8] || mii[4] != mii[10])
			{
				CodeBox.Text = string.Empty;
				return;
			}

			Random yad = new Random();

			var yam = yad.Next();
			var ian = yam.ToString().Last();
			var uefni = Convert.ToUInt32(ian.ToString());

			yam = yad.Next();
			ian = yam.ToString().Last();
			var o0o1 = Convert.ToUInt32(ian.ToString());

			yam = yad.Next();
			ian = yam.ToString().Last();
			var o040 = Convert.ToUInt32(ian.ToString());

			yam = yad.Next();
			ian = yam.ToString().Last();
			var ldadbvbj = Convert.ToUInt32(ian.ToString());

			BigNumberCodec.TrimToEightDigits(BigNumberCodec.StringHash(id));

			var tktt = Convert.ToUInt32(serial.Substring(1, 5));
			var pdid = Convert.ToUInt32(serial.Substring(6, 5));

			uint cv = (uint)(dynamic)values[8];
			uint cv2 = (uint)(dynamic)values[9];
			uint cv3 = (uint)(dynamic)values[10];
			uint po0 = (uint)(dynamic)values[2];
			uint crY = (uint)(dynamic)values[0];
			uint po1 = (uint)(dynamic)values[3];

			uint crrr = (uint)(dynamic)values[4];
			uint crrc = (uint)(dynamic)values[5];
			
			uint cv1 = (uint)(dynamic)values[6];
			uint cv6 = (uint)(dynamic)values[11];

			var ldad = BigNumberCodec.EncodeBase32Primary(BigNumberCodec.JoinGroups(new ValueTuple<uint, int>[] { 
				new ValueTuple<uint, int>(22,2),
				new ValueTuple<uint, int>(uefni,1),
				
				new ValueTuple<uint, int>(mii[2],5), 

				new ValueTuple<uint, int>(o0o1,1), 

				new ValueTuple<uint, int>(tktt,5),
				
				new ValueTuple<uint, int>(mii[5],2),


				new ValueTuple<uint, int>(o040,1),
				
				new ValueTuple<uint, int>(mii[7],8),
				
				
				new ValueTuple<uint, int>(pdid,5),
				
				new ValueTuple<uint, int>(ldadbvbj,1),

				new ValueTuple<uint, int>(mii[10],5)
			}), 24);

			CodeBox.Text = ldad;
		}
        private void CNFChanged(object sender, TextChangedEventArgs e)
		{
			TextChanged_CNFC();
		}
        private void TextChanged_CNFC()
		{
			if (ActivateButton == null)
				return;

			var ldadbvbj = new string(StringDecoder.GetString(994813141).Where(c => char.IsNumber(c)).ToArray());
			var mikk = new string(CodeBox.Text.Where(c => char.IsLetter(c) || char.IsNumber(c)).ToArray());

			return;
		}
	}
}
