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


	public sealed class KeyWordsDialog : Window, Dialogs.AUDD, System.Windows.Markup.IComponentConnector
	{
		#region Fields
		internal bool isConfirmed;
		private global::ResourceKey MainMenu;
		private PrilaFens.DB_SettingsData.DBFile_Solid DBSolid_Data;
		private ObservableCollection<FileItem> userData = new ObservableCollection<FileItem>();
		private bool _contentLoaded;
		internal DataGrid keyWordsGrid;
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
			string[] settings = userData.Select(c => c.obc).Where(Rule).Distinct().ToArray();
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

		[System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[System.Diagnostics.DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (_contentLoaded)
			{
				return;
			}
			_contentLoaded = true;
			Uri resourceLocater = new Uri(StringDecoder.GetString(994810290), System.UriKind.Relative);
			
			System.Windows.Application.LoadComponent(this, resourceLocater);          
		}

		[System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[System.Diagnostics.DebuggerNonUserCode]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
				case 1:
				this.keyWordsGrid = ((System.Windows.Controls.DataGrid)(target));
				return;
				case 2:
				((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.btn_Apply_Click);
				return;
				case 3:
				((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(delegate (object S, System.Windows.RoutedEventArgs E) { isConfirmed = false; Close(); });
				return;
			}
			this._contentLoaded = true;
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
