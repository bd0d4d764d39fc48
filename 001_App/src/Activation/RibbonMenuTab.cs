/*
 * Fluent ribbon tab whose header, tooltip and context menu come from a MenuItemModel. The model is
 * found by a key built from group 5 and the tab's key text. On Loaded the tab makes sure a key, a
 * definition and a MenuContext exist, then reassigns TabKeyText to refresh what it shows.
 * ApplyDefinition can replace the definition later, and the explicit ElementRef members forward to
 * the public ones.
 */
using CSiAPIv1;
using System.Windows;

namespace Activation {
	internal sealed class RibbonMenuTab : Fluent.RibbonTabItem, IItemButton {
		ItemKey _DataModel;
		MenuItemModel _DataContract;


		byte GroupIndex = 5;

		public RibbonMenuTab() {
			this.Loaded += UCCommandRibbonTab_Loaded;
		}

		public ItemKey GetTabKey() => _DataModel;
		public MenuItemModel GetItemModel() => _DataContract;
		public MenuItemModel GetCurrentDefinition() => _DataContract;
		public void SetDefinition(MenuItemModel value) => _DataContract = value;
		ResourceKey ElementRef.GetCurrentEntry() => GetTabKey();
		CalcerDescriptor ElementRef.GetCurrentInfo() => GetCurrentDefinition();
		CalcerDescriptor ElementRef.GetItemInfo() => GetItemModel();
		void ElementRef.SetItemInfo(CalcerDescriptor info) => SetDefinition(info);


		public string TabKeyText {
			get { return _DataModel.GetId().ToString(); }
			set {
				_DataModel = new ItemKey(GroupIndex, value);
				var dataFromStorage = LanguageResolver.FindEntry(_DataModel, (object)this as ElementRef);
				// A definition already held wins over the stored one, so the lookup fills only an
				// empty slot.
				if (_DataContract == null) {
					_DataContract = dataFromStorage;
				}
				if (_DataContract != null) {
					Header = _DataContract.Title;
					// An empty description clears the tooltip instead of showing a blank one.
					if (_DataContract.Description != string.Empty) { ToolTip = _DataContract.Description; } else { ToolTip = null; }
				}
			}
		}

		public void Reset() {
		}

		private void UCCommandRibbonTab_Loaded(object sender, RoutedEventArgs e) {
			_DataModel = new ItemKey(GroupIndex, this.TabKeyText);
			if (_DataContract == null) {
				_DataContract = new MenuItemModel(_DataModel, Header != null ? Header.ToString() : string.Empty, ToolTip != null ? ToolTip.ToString() : string.Empty, string.Empty, null);
			}
			if (!(ContextMenu is MenuContext)) {
				MenuContext cm = new MenuContext(GetCurrentDefinition(), this);
				ContextMenu = cm;
			}
			TabKeyText = TabKeyText;
		}

		public void ApplyDefinition(MenuItemModel c) {
			if (c != null) {
				Header = c.Title;
				ToolTip = c.Description;
				_DataContract = c;
				var color = App.Views.BrushProvider.ToBrush(c.GetDefaultValue());
				// Null or transparent brushes keep the current foreground, and brushes are
				// compared by their text form.
				if (color != null && color.ToString() != System.Windows.Media.Brushes.Transparent.ToString()) { Foreground = color; }
			}
		}
	}
}
