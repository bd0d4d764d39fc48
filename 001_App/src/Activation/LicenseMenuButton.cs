/*
 * Provides a WPF button for a menu whose caption, tooltip and context menu come from a
 * MenuItemModel looked up by an ItemKey. Setting LicenseKey builds the key, resolves a model
 * through LanguageResolver and copies its title and description onto Header and ToolTip. OnLoaded
 * fills in a fallback model and a MenuContext, then runs that setter once more. Header and Icon
 * are dependency properties that raise their own change events, and after loading InvokeAction can
 * press the button through its automation peer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Media;

namespace Activation
{
    internal sealed class LicenseMenuButton : Button, IItemButton
    {
        /// <summary>
        /// Registered with an empty-string default; OnHeaderChanged passes the same name string in
        /// its event args, so listeners see the registered property name.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(Strings.dhu(763340961), typeof(string), typeof(LicenseMenuButton), new FrameworkPropertyMetadata((object)string.Empty, OnHeaderChanged));

        /// <summary>
        /// Defaults to null; every change is forwarded to IconChanged subscribers by OnIconChanged.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(Strings.dhu(763361993), typeof(ImageSource), typeof(LicenseMenuButton), new FrameworkPropertyMetadata((object)null, OnIconChanged));

        /// <summary>
        /// Assigned only at the end of OnLoaded, so until the button has loaded InvokeAction does
        /// nothing.
        /// </summary>
        private IInvokeProvider invokeProvider;

        /// <summary>
        /// Rebuilt from keyGroup and a key string whenever LicenseKey is set and in OnLoaded; while
        /// it is null, LicenseKey reads as an empty string.
        /// </summary>
        private ItemKey itemKey;

        /// <summary>
        /// Once non-null, LicenseKey's setter keeps it instead of replacing it with the looked-up
        /// model; only SetMenuItem and ApplyMenuItem overwrite an existing value.
        /// </summary>
        private MenuItemModel menuItem;

        private PropertyChangedEventHandler headerChanged;

        private PropertyChangedEventHandler iconChanged;

        /// <summary>
        /// Passed as the first argument of every ItemKey this button creates.
        /// </summary>
        private byte keyGroup = 4;

        public LicenseMenuButton()
        {
            Loaded += new RoutedEventHandler(OnLoaded);
            Click += new RoutedEventHandler(OnClick);
        }

        /// <summary>
        /// Returns the current key, which is null before LicenseKey has been set or the button has
        /// loaded.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public ItemKey GetKeyData()
        {
            return itemKey;
        }

        /// <summary>
        /// Returns the same field as GetMenuItem.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public MenuItemModel GetItemData()
        {
            return menuItem;
        }

        public MenuItemModel GetMenuItem()
        {
            return menuItem;
        }

        public void SetMenuItem(MenuItemModel item)
        {
            menuItem = item;
        }

        /// <summary>
        /// The explicit ElementRef members forward to the public getters and setter above, so both
        /// views of the button share the itemKey and menuItem fields.
        /// </summary>
        ResourceKey ElementRef.GetCurrentEntry() => GetKeyData();
        CalcerDescriptor ElementRef.GetCurrentInfo() => GetItemData();
        CalcerDescriptor ElementRef.GetItemInfo() => GetMenuItem();
        void ElementRef.SetItemInfo(CalcerDescriptor info) => SetMenuItem(info);

        /// <summary>
        /// Reading gives the id of itemKey as text, or an empty string when no key exists yet.
        /// </summary>
        public string LicenseKey
        {
            get
            {
                if (itemKey != (ItemKey)null)
                    return itemKey.GetId().ToString();
                return string.Empty;
            }
            set
            {
                // Each assignment builds a fresh key, so the lookup below always uses the latest
                // value.
                itemKey = new ItemKey(keyGroup, value);
                // The button passes itself as the ElementRef for the lookup; the result is adopted
                // only when no model is held yet.
                MenuItemModel model = LanguageResolver.FindEntry(itemKey, (object)this as ElementRef);
                if (menuItem == null)
                    menuItem = model;
                if (menuItem != null)
                {
                    Header = menuItem.Title;
                    // An empty description clears the tooltip rather than leaving an empty one.
                    if (menuItem.Description != string.Empty)
                        this.ToolTip = (object)menuItem.Description;
                    else
                        ToolTip = null;
                }
            }
        }

        /// <summary>
        /// Does nothing while the button is disabled or before OnLoaded has created the provider;
        /// otherwise it presses the button as an automation client would, which raises Click and so
        /// also runs OnClick.
        /// </summary>
        public void InvokeAction()
        {
            if (invokeProvider != null && this.IsEnabled)
                invokeProvider.Invoke();
        }

        private void OnClick(object sender, RoutedEventArgs e)
        {
            // Every click closes the backstage of the main window reached through its static
            // instance, so that instance must exist when the button is clicked.
            PrilaFens.WinMain.winMainThis.CloseBackStage();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Reading LicenseKey here yields the id of any key already set, or an empty string, so
            // a button whose LicenseKey was never assigned gets a key built from an empty string.
            itemKey = new ItemKey(keyGroup, LicenseKey);
            // The fallback model takes whatever Header and ToolTip hold at this moment, for
            // example values given in XAML.
            if (menuItem == null)
                menuItem = new MenuItemModel(itemKey, Header != null ? Header.ToString() : string.Empty,
                    this.ToolTip != null ? this.ToolTip.ToString() : string.Empty, string.Empty, null);
            // A MenuContext is attached only when the current context menu is not already one, so
            // a repeated Loaded event keeps the existing menu.
            if (!((object)base.ContextMenu is MenuContext))
            {
                MenuContext menu = new MenuContext(this.GetMenuItem(), this);
                this.ContextMenu = (System.Windows.Controls.ContextMenu)menu;
            }

            // Re-running the setter repeats the lookup now that the button has loaded and
            // reapplies the model's title and tooltip.
            LicenseKey = LicenseKey;
            // The invoke provider is taken from a new automation peer and cached for InvokeAction.
            ButtonAutomationPeer peer = new ButtonAutomationPeer((System.Windows.Controls.Button)this);
            invokeProvider = (IInvokeProvider)peer.GetPattern(System.Windows.Automation.Peers.PatternInterface.Invoke);
        }

        /// <summary>
        /// Unlike LicenseKey's setter, this always replaces the held model; a null item is ignored
        /// entirely.
        /// </summary>
        public void ApplyMenuItem(MenuItemModel item)
        {
            if (item != null)
            {
                Header = item.Title;
                ToolTip = item.Description;
                menuItem = item;
                // Foreground is left unchanged when the model's default value gives a null brush
                // or one whose text form equals that of Brushes.Transparent, for example a solid
                // color of #00FFFFFF.
                System.Windows.Media.Brush brush = App.Views.BrushProvider.ToBrush(item.GetDefaultValue());
                if ((object)brush != null && brush.ToString() != Brushes.Transparent.ToString())
                {
                    Foreground = brush;
                }
            }
        }

        public string Header
        {
            get
            {
                return (string)GetValue(HeaderProperty);
            }
            set
            {
                SetValue(HeaderProperty, value);
            }
        }

        /// <summary>
        /// Add and remove swap the delegate with Interlocked.CompareExchange and retry until no
        /// other thread changed it between the read and the swap, so concurrent subscriptions are
        /// not lost.
        /// </summary>
        public event PropertyChangedEventHandler HeaderChanged
        {
            add
            {
                PropertyChangedEventHandler propertyChangedEventHandler = headerChanged;
                PropertyChangedEventHandler propertyChangedEventHandler2;
                do
                {
                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(
                        propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref headerChanged, value2,
                        propertyChangedEventHandler2);
                } while (propertyChangedEventHandler != propertyChangedEventHandler2);
            }
            remove
            {
                PropertyChangedEventHandler propertyChangedEventHandler = headerChanged;
                PropertyChangedEventHandler propertyChangedEventHandler2;
                do
                {
                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(
                        propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref headerChanged, value2,
                        propertyChangedEventHandler2);
                } while (propertyChangedEventHandler != propertyChangedEventHandler2);
            }
        }

        /// <summary>
        /// WPF calls this after every change of Header, including those made by LicenseKey and
        /// ApplyMenuItem; it raises HeaderChanged only when there is a subscriber.
        /// </summary>
        private static void OnHeaderChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            LicenseMenuButton button = sender as LicenseMenuButton;
            if (button.headerChanged != null)
                button.headerChanged(button, new PropertyChangedEventArgs(Strings.dhu(763340961)));
        }

        public ImageSource Icon
        {
            get
            {
                return (ImageSource)GetValue(IconProperty);
            }
            set
            {
                SetValue(IconProperty, value);
            }
        }

        /// <summary>
        /// Uses the same lock-free add and remove loop as HeaderChanged.
        /// </summary>
        public event PropertyChangedEventHandler IconChanged
        {
            add
            {
                PropertyChangedEventHandler propertyChangedEventHandler = iconChanged;
                PropertyChangedEventHandler propertyChangedEventHandler2;
                do
                {
                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(
                        propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref iconChanged, value2,
                        propertyChangedEventHandler2);
                } while (propertyChangedEventHandler != propertyChangedEventHandler2);
            }
            remove
            {
                PropertyChangedEventHandler propertyChangedEventHandler = iconChanged;
                PropertyChangedEventHandler propertyChangedEventHandler2;
                do
                {
                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(
                        propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref iconChanged, value2,
                        propertyChangedEventHandler2);
                } while (propertyChangedEventHandler != propertyChangedEventHandler2);
            }
        }

        /// <summary>
        /// Raises IconChanged with the same name string that was used to register IconProperty.
        /// </summary>
        private static void OnIconChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            LicenseMenuButton button = sender as LicenseMenuButton;
            if (button.iconChanged != null)
                button.iconChanged(button, new PropertyChangedEventArgs(Strings.dhu(763361993)));
        }
    }
}
