namespace App.Views
{
	using Fluent;
	using System;
	using System.Collections.ObjectModel;
	using System.Runtime.CompilerServices;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Markup;
		      
	using PrilaFens.UI;

	public sealed class ShapeListWindow : RibbonWindow, Dialogs.AUDD, IComponentConnector
	{
		#region Fields
		internal bool isConfirmed;
		private ObservableCollection<FilterContext> uShapes;
		private AnnotationToolCommand uEyeshotManager;

		internal Fluent.Button deleteButton;          
		internal PrilaFens.UI.UC_Properties propertiesPanel;
		internal PrilaFens.UI.UC_Properties secondaryPropertiesPanel;
		internal System.Windows.Controls.TextBox nameTextBox;
		internal System.Windows.Controls.ListBox itemsListBox;
		private bool _contentLoaded;
		#endregion

		internal ShapeListWindow(AnnotationToolCommand eyeshotManager)
		{
			InitializeComponent();

			uEyeshotManager = eyeshotManager;
			DataContext = eyeshotManager;
			eyeshotManager.CommandSet.Attach(this, false);

			EditListView();
			propertiesPanel.DataContext = eyeshotManager.CommandSet;
		}                  

		bool Dialogs.AUDD.IsAccepted() { return isConfirmed; }                  

		internal FilterContext GetSelectedItem()
		{ return itemsListBox.SelectedItem as FilterContext; }

		private void EditListView()
		{
			var Selected = itemsListBox.SelectedItem;
			if (uShapes == null)
			{
				uShapes = new ObservableCollection<FilterContext>();
				Binding bind = new Binding();
				bind.Source = uShapes;
				itemsListBox.SetBinding(ItemsControl.ItemsSourceProperty, bind);
			}
			else
				uShapes.Clear();

			foreach (var item in uEyeshotManager.UIList_Groups_Slab())
				uShapes.Add(item);

			itemsListBox.SelectedItem = Selected;
		}

		private void OkBut_Click(object sender, RoutedEventArgs e)
		{
			isConfirmed = true;
			Close();
		}

		private void txt_DiaTu_TextChanged(object sender, TextChangedEventArgs e)
		{

		}

		private void Btn_Create_Click(object sender, RoutedEventArgs e)
		{
			var shape = itemsListBox.SelectedItem as FilterContext;
			if (shape != null)
			{
				uEyeshotManager.RemoveGroup(shape);
				uEyeshotManager.GetPrimaryKey().RemoveGroup(shape);
			}
			EditListView();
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
			Uri resourceLocater = new Uri(StringDecoder.GetString(994818194), System.UriKind.Relative);
			
			System.Windows.Application.LoadComponent(this, resourceLocater);
		}

		[System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[System.Diagnostics.DebuggerNonUserCode]
		internal System.Delegate CreateEventHandler(System.Type delegateType, string handler)
		{
			return System.Delegate.CreateDelegate(delegateType, this, handler);
		}

		[System.Diagnostics.DebuggerNonUserCode]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
				case 1:
				this.deleteButton = ((Fluent.Button)(target));
				this.deleteButton.Click += new System.Windows.RoutedEventHandler(this.Btn_Create_Click);
				return;
				case 2:
				this.propertiesPanel = ((PrilaFens.UI.UC_Properties)(target));
				return;
				case 3:
				this.secondaryPropertiesPanel = ((PrilaFens.UI.UC_Properties)(target));
				return;
				case 4:
				this.nameTextBox = ((System.Windows.Controls.TextBox)(target));
				this.nameTextBox.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.txt_DiaTu_TextChanged);
				return;
				case 5:
				this.itemsListBox = ((System.Windows.Controls.ListBox)(target));
				return;
				case 6:
				((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OkBut_Click);
				return;
				case 7:
				((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(delegate (object S, RoutedEventArgs E) { isConfirmed = false; Close(); });
				return;
			}
			this._contentLoaded = true;
		}
	}
}
