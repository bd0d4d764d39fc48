using System;
using System.Linq;
using System.Management;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Activation
{
public sealed partial class ActivationWindow2 : Window {

  internal bool UseArmData;

  internal bool Confirmed;

  string hardwareId = string.Empty;

  object[] storedValues;

  internal ActivationWindow2(string usr, string apn, string salt, object[] salt1) {

    storedValues = salt1;

    InitializeComponent();

    Fields_TextChanged(null, null);

    NameBox.Text = usr;
    KeyBox.Text = apn;
    CodeBox.Text = salt;

    KeyBox.PreviewKeyDown += OnPreviewKeyDown;
    ResultBox.PreviewKeyDown += OnPreviewKeyDown;
    InputBox.PreviewKeyDown += OnPreviewKeyDown;

    LoadHardwareId();

  }

  internal bool IsConfirmed() {
    return Confirmed;
  }

  void OnPreviewKeyDown(object sender, KeyEventArgs e) {

    TextBox textBox = sender as TextBox;
    if (textBox != null && e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) {

      if (!string.IsNullOrEmpty(textBox.SelectedText)) {
        CopyToClipboard(textBox.SelectedText);
        e.Handled = true;
      }

    }

  }

  void CopyToClipboard(string text) {

    int attempts = 3;

    for (int i = 0; i < attempts; i++) {

      try {
        Thread.Sleep(100);
        System.Windows.Forms.Clipboard.SetText(text);
      } catch {
        continue;
      }

      break;

    }

  }

  internal void LoadHardwareId() {

    hardwareId = string.Empty;

    if (UseArmData) {

      ArmDataFormatter armFinder = new ArmDataFormatter();

      uint seed = (uint)new Random().Next(int.MaxValue);

      object armData = PrilaFens.WinMain.ArmDataAccess.GetARMData(ARM.IWhichData.ARM_Key, seed);

      hardwareId = armFinder.qui(armData, ARM.IWhichData.ARM_Key, seed);

    }
    else {

      ManagementObjectSearcher searcher = new ManagementObjectSearcher(new string(StringTable.dgv(-1727078611).Reverse().ToArray()));

      foreach (var hd in searcher.Get()) {
        var serialNumber = hd[new string(StringTable.dgv(-1727078647).Reverse().ToArray())].ToString();
        hardwareId += serialNumber;
      }

    }

    if (hardwareId != string.Empty) {
      hardwareId = SerialCipher.aegu(hardwareId, StringTable.dgv(-1727079194));
    }

    Refresh();

  }

  void BtnOk_Click(object sender, RoutedEventArgs e) {

    Ok();

  }

  void Ok() {

    Confirmed = true;
    Close();

    if (hardwareId == string.Empty) {
      return;
    }

    string hdSnOriginalOri = SerialCipher.aegv(hardwareId, StringTable.dgv(-1727079194));

    string username;
    string apn;
    string salt;

    string hdSnOriginal = hdSnOriginalOri;

    username = NameBox.Text;
    apn = KeyBox.Text;
    salt = CodeBox.Text;

    if (username == string.Empty) {
      username = StringTable.dgv(-1727079191);
    }

    uint day1 = SerialNumberMath.ngg(SerialNumberMath.nge(hdSnOriginal));

    string volumeSerialNumber = new string(apn.Where(c => char.IsNumber(c)).ToArray());

    uint keyPart1 = Convert.ToUInt32(volumeSerialNumber.Substring(1, 5));
    uint keyPart2 = Convert.ToUInt32(volumeSerialNumber.Substring(6, 5));

    string month1 = new string(salt.Where(c => char.IsNumber(c)).ToArray());

    uint codePart1 = Convert.ToUInt32(month1.Substring(0, 5));
    uint codePart2 = Convert.ToUInt32(month1.Substring(5, 5));

    BigInteger unlockPfa = SerialNumberMath.ngp(new string(InputBox.Text.Where(c => char.IsLetter(c) || char.IsNumber(c)).ToArray()));

    uint[] bidAll = SerialNumberMath.ngh(unlockPfa, new int[] {
                                      2
                                      , 1, 1, 2,
                                      5, 5, 2, 5, 5, 8
    });

    uint[] checkArray = SerialNumberMath.ngh((BigInteger)bidAll[9], new int[] {
                                      6, 2
    });

    if (checkArray[1] == bidAll[0] &&
        bidAll[1] == 1 &&
        bidAll[4] == keyPart2 &&
        bidAll[5] == keyPart1 &&
        bidAll[8] == codePart1 &&
        bidAll[7] == codePart2
        && bidAll[9] == day1) {

      if (UseArmData) {
        byte[] inf;
        LicenseStore.sqs(out inf, (username, unlockPfa), 1, 1, 1, 1);
        PrilaFens.WinMain.ArmDataAccess.SetARMExtraData(inf, inf.Length);
      }
      else {
        LicenseStore.sqr(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + StringTable.dgv(-1727079055), (SerialCipher.aegu(username, StringTable.dgv(-1727079221)), SerialCipher.aegu(unlockPfa.ToString(), StringTable.dgv(-1727079248))), 1, 1, 1, 1);
      }

    }

  }

  void BtnCancel_Click(object sender, RoutedEventArgs e) {
    Confirmed = false;
    Close();
  }

  void Fields_TextChanged(object sender, TextChangedEventArgs e) {
    Refresh();
  }

  void Refresh() {

    if (ConfirmButton == null) {
      return;
    }

    if (hardwareId == string.Empty) {
      ResultBox.Text = string.Empty;
      return;
    }

    uint day1, month;
    int randomValue;
    char lastDigit;

    string apn = KeyBox.Text;
    string salt = CodeBox.Text;
    char[] apnDigits = apn.Where(c => Char.IsNumber(c)).ToArray();

    if (apnDigits.Length < 10) {
      ResultBox.Text = string.Empty;
      return;
    }

    string hdSnOriginal = SerialCipher.aegv(hardwareId, StringTable.dgv(-1727079194));

    string unlockPfa;

    string vsn = new string(apn.Where(c => char.IsNumber(c)).ToArray());
    string cp1 = new string(salt.Where(c => char.IsNumber(c)).ToArray());
    string month2 = new string(InputBox.Text.Where(c => char.IsLetter(c) || char.IsNumber(c)).ToArray());
    if (vsn.Length < 11 || cp1.Length < 10 || month2.Length < 24) {
      ConfirmButton.IsEnabled = false;
    }
    else {
      ConfirmButton.IsEnabled = true;
    }

    if (vsn.Length < 11 || cp1.Length < 10) {
      ResultBox.Text = string.Empty;
      return;
    }

    Random random = new Random();

    randomValue = random.Next();
    lastDigit = randomValue.ToString().Last();
    uint digit1 = Convert.ToUInt32(lastDigit.ToString());

    randomValue = random.Next();
    lastDigit = randomValue.ToString().Last();
    uint digit2 = Convert.ToUInt32(lastDigit.ToString());

    day1 = SerialNumberMath.ngg(SerialNumberMath.nge(hdSnOriginal));
    uint keyPart1 = Convert.ToUInt32(vsn.Substring(1, 5));
    uint keyPart2 = Convert.ToUInt32(vsn.Substring(6, 5));
    uint codePart1 = Convert.ToUInt32(cp1.Substring(0, 5));
    uint codePart2 = Convert.ToUInt32(cp1.Substring(5, 5));

    uint pfa_month = (uint)(dynamic)storedValues[8];

    uint unlockFull = 0;

    month = 3;

    if (UseArmData) {
      month = 1;
    }

    uint month3 = digit1 * 10 + digit2;

    _ = (uint)(dynamic)storedValues[2];
    _ = (uint)(dynamic)storedValues[0];
    _ = (uint)(dynamic)storedValues[3];
    _ = (uint)(dynamic)storedValues[4];
    _ = (uint)(dynamic)storedValues[5];
    _ = (uint)(dynamic)storedValues[6];

    uint fll = (uint)(dynamic)storedValues[11];

    unlockPfa = SerialNumberMath.ngm(SerialNumberMath.ngi(new (uint Value, int Radix)[] {

                      (pfa_month, 2),
                      (unlockFull, 1),
                      (month, 1),
                      (month3, 2),
                      (keyPart2, 5),
                      (keyPart1, 5),
                      (fll, 2),
                      (codePart2, 5),
                      (codePart1, 5),
                      (day1, 8)
    }), 24);

    ResultBox.Text = unlockPfa;

  }

  void Txt_TextChanged(object sender, TextChangedEventArgs e) {

    if (ConfirmButton == null) {
      return;
    }

    string apn = KeyBox.Text;
    string salt = CodeBox.Text;

    string volumeSerialNumber = new string(apn.Where(c => char.IsNumber(c)).ToArray());
    string salt1 = new string(salt.Where(c => char.IsNumber(c)).ToArray());
    string pfaBin = new string(InputBox.Text.Where(c => char.IsLetter(c) || char.IsNumber(c)).ToArray());

    if (volumeSerialNumber.Length < 11 || salt1.Length < 10 || pfaBin.Length < 24) {
      ConfirmButton.IsEnabled = false;
    }
    else {
      ConfirmButton.IsEnabled = true;
    }
  }

}
}
