/*
 * Builds a right-click menu for one ribbon command, identified by the resource key taken from its
 * CalcerDescriptor. When a target element is given, the menu offers quick-access-toolbar and
 * shortcut items. Without one, it offers show and hide field items instead. Language, help-keyword
 * and help items are always present. The handlers read and change shared static state from WinMain
 * (hiddenFields, shortKeys, list_Helps, curr_Help), keyed by the resource id. The help window is
 * shared across all menus.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using App.Views;
using static PrilaFens.WinMain;

internal sealed class RibbonContextMenu : ContextMenu
{

	ResourceKey resourceKey;
	UIElement targetElement;
	MenuItem addToQuickAccessItem, removeFromQuickAccessItem;
	// The one help window the menu reuses while it stays loaded (ShowHelpWindow).
	static HelpEditorWindow win_Help;
	CalcerDescriptor descriptor;
	public RibbonContextMenu(CalcerDescriptor calcerDescriptor, UIElement element = null)
	{
		// The resource key's id is the key used by every handler's lookup and change.
		resourceKey = calcerDescriptor.GetOwner();
		descriptor = calcerDescriptor;
		targetElement = element;
		// The quick-access items are created only with a target element, so those fields stay null
		// without one.
		if (targetElement != null)
		{
			var addItem = new MenuItem();
			addItem.Header = StringDecoder.GetString(994836137);
			addItem.Click += AddToQuickAccess_Click;
			Items.Add(addItem);
			addToQuickAccessItem = addItem;
		}
		if (targetElement != null)
		{
			var removeItem = new MenuItem();
			removeItem.Header = StringDecoder.GetString(994820427);
			removeItem.Click += RemoveFromQuickAccess_Click;
			Items.Add(removeItem);
			removeFromQuickAccessItem = removeItem;
		}
		var languageItem = new MenuItem();
		languageItem.Header = StringDecoder.GetString(994820448);
		languageItem.Click += EditLanguage_Click;
		Items.Add(languageItem);
		var keywordsItem = new MenuItem();
		keywordsItem.Header = StringDecoder.GetString(994820364);
		keywordsItem.Click += EditHelpKeywords_Click;
		Items.Add(keywordsItem);
		if (targetElement == null)
		{
			var showItem = new MenuItem();
			showItem.Header = StringDecoder.GetString(994820376);
			showItem.Click += ShowField_Click;
			Items.Add(showItem);
			var hideItem = new MenuItem();
			hideItem.Header = StringDecoder.GetString(994820397);
			hideItem.Click += HideField_Click;
			Items.Add(hideItem);
		}
		{
			var helpItem = new MenuItem();
			helpItem.Header = StringDecoder.GetString(994820390);
			helpItem.Click += ShowHelp_Click;
			Items.Add(helpItem);
		}


		if (targetElement != null)
		{
			var shortcutItem = new MenuItem();
			shortcutItem.Header = StringDecoder.GetString(994820411);
			shortcutItem.Click += EditShortcut_Click;
			Items.Add(shortcutItem);
		}

		ContextMenuOpening += OnContextMenuOpening;
	}

	void HideField_Click(object sender, RoutedEventArgs e)
	{
		// Adding the id to the shared hiddenFields set hides the field; ShowField_Click reverses
		// this by removing it.
		hiddenFields.Add(resourceKey.GetId());
	}

	void ShowField_Click(object sender, RoutedEventArgs e)
	{
		hiddenFields.Remove(resourceKey.GetId());
	}

	void EditShortcut_Click(object sender, RoutedEventArgs e)
	{
		var keystxt = string.Empty;
		var enumerable = shortKeys.Where(_ => _.Key == resourceKey.GetId());
		var keyValuePair = enumerable.FirstOrDefault();
		// An existing shortcut's text (Item3) pre-fills the editor. With no entry, the editor
		// opens empty.
		if (shortKeys.ContainsKey(resourceKey.GetId()))
		{
			var thing = shortKeys[resourceKey.GetId()];
			keystxt = thing.Item3;
		}
		var win = new ShortcutEditorWindow(keystxt, resourceKey.GetId());
		win.Owner = Window.GetWindow(this);
		// The shortcut editor opens as a modal dialog owned by the menu's window.
		win.ShowDialog();
	}

	/// <summary>
	/// When the target is not a Fluent button, or it cannot go on the quick access toolbar, both
	/// toolbar items are disabled. With a null element those items were never created, so this
	/// returns early.
	/// </summary>
	void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
	{
		if (targetElement == null) { return; }
		if (!(targetElement is Fluent.Button elem) || !elem.CanAddToQuickAccessToolBar)
		{
			addToQuickAccessItem.IsEnabled = false;
			removeFromQuickAccessItem.IsEnabled = false;
		}
	}

	void AddToQuickAccess_Click(object sender, RoutedEventArgs e)
	{
		if (targetElement != null) { Ribbon1.AddToQuickAccessToolBar(targetElement); }
	}

	void RemoveFromQuickAccess_Click(object sender, RoutedEventArgs e)
	{
		if (targetElement != null) { Ribbon1.RemoveFromQuickAccessToolBar(targetElement); }
	}
	

	void EditLanguage_Click(object sender, RoutedEventArgs e)
	{
		var win = new LanguageWindow(curr_Language, list_Languages, resourceKey.GetId().ToString(), descriptor);
		win.Owner = Window.GetWindow(this);
		win.ShowDialog();
	}

	void ShowHelp_Click(object sender, RoutedEventArgs e)
	{
		// The help keywords are the resource id followed by every keyword that any help file links
		// to that id.
		ShowHelpWindow(new [] { resourceKey.GetId().ToString() }
			.Concat(list_Helps.SelectMany<PrilaFens.DB_SettingsData.DBFile, string>(_ => _.FindKeywords(resourceKey.GetId().ToString()))).ToArray());
	}

	internal static void ShowHelpWindow(string[] keywords)
	{
		// A closed window is no longer loaded, so a new one is created. An open window only gets
		// new keywords and a reload.
		if (win_Help == null || !win_Help.IsLoaded)
		{
			win_Help = new HelpEditorWindow(curr_Help, list_Helps, keywords);
			win_Help.Owner = winMainThis;
		}
		else
		{
			win_Help.SetKeywords(keywords);
			win_Help.LoadHelps(null, null);
		}

		win_Help.Show();
		// Setting Topmost on and then off brings the window to the front without keeping it above
		// other windows.
		win_Help.Topmost = true;
		win_Help.Topmost = false;

		return;
	}

	void EditHelpKeywords_Click(object sender, RoutedEventArgs e)
	{
		// Only the current help file's keywords are passed to the dialog.
		var keywords = curr_Help.FindKeywords(resourceKey.GetId().ToString());
		var keywords2 = list_Helps.Except([curr_Help]).SelectMany<PrilaFens.DB_SettingsData.DBFile, string>(r => r.FindKeywords(resourceKey.GetId().ToString()));

		var win = new KeyWordsDialog(resourceKey, curr_Help, keywords.ToArray());
		win.Owner = Window.GetWindow(this);
		win.ShowDialog();
		return;
	}
}
