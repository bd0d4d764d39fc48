namespace App.Views
{
	using System;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Linq;
	using System.Runtime;
	using System.Runtime.CompilerServices;
	using System.Text;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Markup;
					   
	using PrilaFens.UI;


	public sealed partial class KeyWordsDialog : Window, Dialogs.AUDD, System.Windows.Markup.IComponentConnector
	{
		#region Fields
		internal bool isConfirmed;
		private global::ResourceKey MainMenu;
		private PrilaFens.DB_SettingsData.DBFile_Solid DBSolid_Data;
		private ObservableCollection<FileItem> userData = new ObservableCollection<FileItem>();
		#endregion
		internal KeyWordsDialog(global::ResourceKey mainMenu, PrilaFens.DB_SettingsData.DBFile_Solid DBSol, params string[] userDa)
		{
			InitializeComponent();
			MainMenu = mainMenu;
			DBSolid_Data = DBSol;

			foreach (var item in userDa)
				userData.Add(new FileItem(item));
			keyWordsGrid.ItemsSource = userData;
		}
		bool Dialogs.AUDD.IsAccepted() { return isConfirmed; }
		
		private void btn_Apply_Click(object sender, RoutedEventArgs e)
		{
			string[] settings = userData.Select(c => c.Name).Where(Rule).Distinct().ToArray();
			var RowInfo = DBSolid_Data.Datas.Where(Rule1).FirstOrDefault() as PrilaFens.DB_SettingsData.DBD_KeyWords;
			
			if (RowInfo != null)
			{
				if (settings.Length != 0)
					//change Data
					RowInfo.ChangeKeys(settings);
				else
					//remove Data
					DBSolid_Data.RomoveData(RowInfo);

				ZipSerializer.SaveToZip(DBSolid_Data.path, StringDecoder.GetString(994809459), DBSolid_Data);
			}
			else if (settings.Length != 0)
			{
				//Add Data
				DBSolid_Data.AddData(new PrilaFens.DB_SettingsData.DBD_KeyWords(MainMenu.GetId().ToString(), settings));
				ZipSerializer.SaveToZip(DBSolid_Data.path, StringDecoder.GetString(994809459), DBSolid_Data);
			}

			isConfirmed = true;
			Close();
		}

		private void btn_Cancel_Click(object sender, RoutedEventArgs e)
		{
			isConfirmed = false;
			Close();
		}

		private bool Rule(string x) { return x != string.Empty && x != MainMenu.GetId().ToString(); }

		private bool Rule1(PrilaFens.DB_SettingsData.DBData x) 
		{ 
			var s = x as PrilaFens.DB_SettingsData.DBD_KeyWords;
			if (s != null)
				return s.GUID == MainMenu.GetId().ToString();
			return false;
		}
	}
}
