namespace App.Views
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Data;
	using System.Runtime;
	using System.ComponentModel;
	using System.Windows.Markup;
					   


	public sealed partial class ToggleSelectorControl : UserControl, System.Windows.Markup.IComponentConnector
	{
		#region Fields
		           
		public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(StringDecoder.GetString(994813753), typeof(object), typeof(ToggleSelectorControl), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(SelectedItemChangedCallback)) { BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});

		private bool uTextSaved;
		private bool uResizeChanged;

		#endregion
		           
		public ToggleSelectorControl()
		{
			InitializeComponent();
			SelectedItemChanged += delegate (object sender, PropertyChangedEventArgs e)
			{
				var item = SelectedItem as DynamicResult19;
				if (item != null)
				{
					switch (item.Kind)
					{
						case ElementKindCode.btn_DimLine:
							Set();
							Option6Toggle.IsChecked = true;
							break;
						case ElementKindCode.btn_Text:
							Set();
							Option8Toggle.IsChecked = true;
							break;
						case ElementKindCode.btn_Note:
							Set();
							Option7Toggle.IsChecked = true;
							break;
						case ElementKindCode.btn_Cir:
							Set();
							Option5Toggle.IsChecked = true;
							break;
						case ElementKindCode.btn_PolyLine:
							Set();
							Option0Toggle.IsChecked = true;
							break;
						case ElementKindCode.btn_MultipLines:
							Set();
							Option1Toggle.IsChecked = true;
							break;
						case ElementKindCode.btn_RecSize:
							Set();
							Option3Toggle.IsChecked = true;
							break;
						case ElementKindCode.btn_Rec:
							Set();
							Option4Toggle.IsChecked = true;
							break;
						case ElementKindCode.btn_Line:
							Set();
							Option2Toggle.IsChecked = true;
							break;
					}
				}
			};              
		}

		public bool GetIsDirty()
		{
			return uResizeChanged;
		}

		public void SetIsDirty(bool value)
		{
			uResizeChanged = value;
		}

		private void OnSelectedItemChanged(object sender, PropertyChangedEventArgs e)
		{
			if (SelectedItem == SelectionSentinels.Marker)
			{
				uTextSaved = true;
				return;
			}
			uTextSaved = false;
		}

		public object SelectedItem                              
		{
			get
			{
				return GetValue(SelectedItemProperty);                  
			}
			set
			{
				var item = value as DynamicResult19;
				if (item != null)
				{
					switch (item.Kind)
					{
						case ElementKindCode.btn_DimLine:
							Set();
							Option6Toggle.IsChecked = true;
							break;
						case ElementKindCode.btn_Text:
							Set();
							Option8Toggle.IsChecked = true;
							break;
						case ElementKindCode.btn_Note:
							Set();
							Option7Toggle.IsChecked = true;
							break;
						case ElementKindCode.btn_Cir:
							Set();
							Option5Toggle.IsChecked = true;
							break;
						case ElementKindCode.btn_PolyLine:
							Set();
							Option0Toggle.IsChecked = true;
							break;
						case ElementKindCode.btn_MultipLines:
							Set();
							Option1Toggle.IsChecked = true;
							break;
						case ElementKindCode.btn_RecSize:
							Set();
							Option3Toggle.IsChecked = true;
							break;
						case ElementKindCode.btn_Rec:
							Set();
							Option4Toggle.IsChecked = true;
							break;
						case ElementKindCode.btn_Line:
							Set();
							Option2Toggle.IsChecked = true;
							break;
					}
				}
				SetValue(SelectedItemProperty, value);                        
			}
		}

		private void Set()                    
		{
			Option6Toggle.IsChecked = false;
			Option7Toggle.IsChecked = false;
			Option8Toggle.IsChecked = false;
			Option4Toggle.IsChecked = false;
			Option3Toggle.IsChecked = false;
			Option5Toggle.IsChecked = false;
			Option0Toggle.IsChecked = false;
			Option1Toggle.IsChecked = false;
			Option2Toggle.IsChecked = false;
		}                  

		public event PropertyChangedEventHandler SelectedItemChanged;

		private static void SelectedItemChangedCallback(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs ev)
		{
			var ctrl = obj as ToggleSelectorControl;               

			if (ctrl.SelectedItemChanged != null)
			{
				ctrl.SelectedItemChanged(ctrl, new PropertyChangedEventArgs(StringDecoder.GetString(994813753)));
			}
		}                    

		private void btn_Dim_Checked(object sender, RoutedEventArgs e)
		{
			SelectedItem = new DynamicResult19(ElementKindCode.btn_DimLine);
		}

		private void btn_Note_Checked(object sender, RoutedEventArgs e)
		{
			SelectedItem = new DynamicResult19(ElementKindCode.btn_Note);
		}

		private void btn_Text_Checked(object sender, RoutedEventArgs e)
		{
			SelectedItem = new DynamicResult19(ElementKindCode.btn_Text);
		}

		private void btn_RecFix_Checked(object sender, RoutedEventArgs e)
		{
			SelectedItem = new DynamicResult19(ElementKindCode.btn_RecSize);
		}

		private void btn_RecDynamic_Checked(object sender, RoutedEventArgs e)
		{
			SelectedItem = new DynamicResult19(ElementKindCode.btn_Rec);
		}

		private void btn_Cir_Checked(object sender, RoutedEventArgs e)
		{
			SelectedItem = new DynamicResult19(ElementKindCode.btn_Cir);
		}

		private void btn_PolyLine_Checked(object sender, RoutedEventArgs e)
		{
			SelectedItem = new DynamicResult19(ElementKindCode.btn_PolyLine);
		}

		private void btn_MultipLines_Checked(object sender, RoutedEventArgs e)
		{
			SelectedItem = new DynamicResult19(ElementKindCode.btn_MultipLines);
		}

		private void btn_Line_Checked(object sender, RoutedEventArgs e)
		{
			SelectedItem = new DynamicResult19(ElementKindCode.btn_Line);
		}
	}
}
