using System;
using System.Linq;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;

namespace Activation
{
    public sealed partial class ActivationWindow : Window
    {
        internal bool accepted;
        uint productCode;
        int versionNumber;
        string machineId = string.Empty;

        internal ActivationWindow(string userName, string serial, uint productCode, int versionNumber)
        {
            InitializeComponent();
            OnSerialTextChanged(null, null);
            NameBox.Text = userName;
            SerialBox.Text = serial;
            this.productCode = productCode;
            this.versionNumber = versionNumber;
            LoadMachineId();
        }

        internal bool IsAccepted()
        {
            return accepted;
        }

        internal void LoadMachineId()
        {
            machineId = string.Empty;
            var searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_BaseBoard");
            foreach (System.Management.ManagementObject board in searcher.Get())
            {
                string product = board["Product"].ToString();
                machineId += product;
            }
            if (machineId != string.Empty)
            {
                machineId = App.Views.BrushProvider.Encrypt(machineId, "buQY2e7");
            }
            UpdateGeneratedKey();
        }

        void OnConfirmClick(object sender, RoutedEventArgs e)
        {
            SaveActivation();
        }

        void SaveActivation()
        {
            accepted = false;
            Close();
            if (machineId == string.Empty)
            {
                return;
            }
            string rawMachineId = App.Views.BrushProvider.Decrypt(machineId, "buQY2e7");
            string userName = NameBox.Text;
            string serial = SerialBox.Text;
            uint machineHash = BigNumberCodec.TrimToEightDigits(BigNumberCodec.StringHash(rawMachineId));
            var serialDigits = new string(serial.Where(c => char.IsNumber(c)).ToArray());
            uint serialHigh = Convert.ToUInt32(serialDigits.Substring(1, 5));
            uint serialLow = Convert.ToUInt32(serialDigits.Substring(6, 5));
            BigInteger code = BigNumberCodec.DecodeBase32Alternate(new string(ActivationCodeBox.Text.Where(c => char.IsLetter(c) || char.IsNumber(c)).ToArray()));
            uint[] parts = BigNumberCodec.SplitIntoGroups(code, new[] { 1, 8, 5, 1, 5, 2 });
            if (machineHash != parts[1] || serialHigh != parts[2] || serialLow != parts[4])
            {
                return;
            }
            accepted = true;
            Serializer.SerializeToFile(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\u005cdjH\u002beejNicYVgpn8baCCAMIqvZwROs5kSkYkFiumJt2R2TK\u002bljFZ9Bpf4e6BS8pNPpmLUFi34ZMuyvmfk4YAwI4xA8wOLR7XFnmbbpffkm274iffPXzMixIiznWCDDKTHIo3sjTvmGfrchzJ3TbbZ1à1à9à0à5à0à247O821106241\u005c\u1435djceejJyRPaqwXIyieCPFTzqF.dat", (App.Views.BrushProvider.Encrypt(userName, "à1\u200b0à4à11à0à1à9à4à0à8à4à3à9à2à3"), App.Views.BrushProvider.Encrypt(code.ToString(), "à1\u200b0à5à2à0à6à4à3à1à93àà1à0à1à9à43à0à34àà0à0à347àà1à2à0à3")));
        }

        void OnCancelClick(object sender, RoutedEventArgs e)
        {
            accepted = false;
            Close();
        }

        void OnSerialTextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateGeneratedKey();
        }

        void UpdateGeneratedKey()
        {
            if (ConfirmButton == null)
            {
                return;
            }
            if (machineId == string.Empty)
            {
                GeneratedKeyBox.Text = string.Empty;
                return;
            }
            string serial = SerialBox.Text;
            if (serial.Where(c => char.IsNumber(c)).ToArray().Length < 10)
            {
                GeneratedKeyBox.Text = string.Empty;
                return;
            }
            string rawMachineId = App.Views.BrushProvider.Decrypt(machineId, "buQY2e7");
            var serialDigits = new string(serial.Where(c => char.IsNumber(c)).ToArray());
            ActivationCodeBox.Text = string.Empty;
            if (serialDigits.Length < 11)
            {
                GeneratedKeyBox.Text = string.Empty;
                ActivationCodeBox.Text = string.Empty;
                return;
            }
            ActivationCodeBox.Text = string.Empty;
            uint machineHash = BigNumberCodec.TrimToEightDigits(BigNumberCodec.StringHash(rawMachineId));
            uint serialHigh = Convert.ToUInt32(serialDigits.Substring(1, 5));
            uint serialLow = Convert.ToUInt32(serialDigits.Substring(6, 5));
            var versionMajor = (uint)Math.Floor(versionNumber / 10.0);
            var versionMinor = (uint)(versionNumber - versionMajor * 10.0);
            var packed = BigNumberCodec.JoinGroups(new (uint, int)[] { (versionMajor, 1), (machineHash, 8), (serialHigh, 5), (versionMinor, 1), (serialLow, 5), (productCode, 2) });
            GeneratedKeyBox.Text = BigNumberCodec.EncodeBase32Alternate(packed, 16);
        }

        void OnInputTextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateConfirmButton();
        }

        void UpdateConfirmButton()
        {
            if (ConfirmButton == null)
            {
                return;
            }
            var serialDigits = new string(SerialBox.Text.Where(c => char.IsNumber(c)).ToArray());
            var codeChars = new string(ActivationCodeBox.Text.Where(c => char.IsLetter(c) || char.IsNumber(c)).ToArray());
            if (serialDigits.Length < 11 || codeChars.Length < 16 || NameBox.Text == string.Empty)
            {
                ConfirmButton.IsEnabled = false;
                return;
            }
            ConfirmButton.IsEnabled = true;
        }
    }
}
