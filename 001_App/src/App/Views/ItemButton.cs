/*
 * A ribbon button that ties itself to a ResourceKey and a CalcerDescriptor, so its header and
 * tooltip come from LanguageResolver lookups. On Loaded it rebuilds the key from keyCategory and
 * CommandKey, makes a fallback descriptor from the shown header and tooltip if none exists, and
 * attaches a RibbonContextMenu. It then runs the CommandKey setter again to refresh its text and
 * caches an automation invoke provider, which PerformInvoke uses to click it from code. Header and
 * Icon are dependency properties whose change callbacks raise plain events.
 */
using System.Text;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace App.Views
{
    internal sealed class ItemButton : Button, ElementRef
    {
        private System.Windows.Automation.Provider.IInvokeProvider invokeProvider;
        private ResourceKey resourceKey;
        private CalcerDescriptor descriptor;
        private byte keyCategory;
        public ItemButton()
        {
            // Category 4 goes into every ResourceKey this button builds, both on Loaded and in the
            // CommandKey setter.
            this.keyCategory = 4;
            base.Loaded += delegate (object sender, RoutedEventArgs e)
            {
                // The CommandKey getter reads the existing resourceKey, so this rebuilds the key
                // from its own id, or from an empty string if CommandKey was never set.
                this.resourceKey = new ResourceKey(this.keyCategory, this.CommandKey);
                // A descriptor already set by SetItemInfo, ApplyDescriptor or the CommandKey
                // setter is kept; only without one is a descriptor made from the current Header
                // and ToolTip.
                if (this.descriptor == (CalcerDescriptor)null)
                {
                    this.descriptor = new CalcerDescriptor(this.resourceKey, this.Header != (object)null ? this.Header.ToString() : string.Empty, this.ToolTip != (object)null ? this.ToolTip.ToString() : string.Empty, string.Empty, null);
                }
                // The type check stops a new menu from replacing the existing one each time Loaded
                // fires, and WPF can raise Loaded more than once.
                if (!(base.ContextMenu is RibbonContextMenu))
                {
                    base.ContextMenu = (System.Windows.Controls.ContextMenu)new RibbonContextMenu(this.GetItemInfo(), this);
                }
                // The self-assignment runs the setter, which looks up the key again and rewrites
                // Header and ToolTip from the descriptor.
                this.CommandKey = this.CommandKey;
                // The provider stays null until the first Loaded, so PerformInvoke does nothing
                // before then.
                this.invokeProvider = (IInvokeProvider)new ButtonAutomationPeer(this).GetPattern(PatternInterface.Invoke);
            };
            base.Click += delegate (object sender, RoutedEventArgs e)
            {
                // Every click also closes the backstage through the static main window instance.
                PrilaFens.WinMain.winMainThis.CloseBackStage();
            };
        }

        /// <summary>
        /// The change callback passes every Header change on to HeaderChanged subscribers, using
        /// the same registered property name.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(StringDecoder.GetString(995024815), typeof(string), typeof(ItemButton), new FrameworkPropertyMetadata(string.Empty, delegate (DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemButton button = d as ItemButton;
            if (button.HeaderChanged != null)
            {
                button.HeaderChanged(button, new System.ComponentModel.PropertyChangedEventArgs(StringDecoder.GetString(995024815)));
            }
        }));
        public static readonly System.Windows.DependencyProperty IconProperty = DependencyProperty.Register(StringDecoder.GetString(994997332), typeof(System.Windows.Media.ImageSource), typeof(ItemButton), new FrameworkPropertyMetadata(null, delegate (DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemButton button = d as ItemButton;
            if (button.IconChanged != null)
            {
                button.IconChanged(button, new System.ComponentModel.PropertyChangedEventArgs(StringDecoder.GetString(994997332)));
            }
        }));
        public ResourceKey GetCurrentEntry()
        {
            return this.resourceKey;
        }
        public CalcerDescriptor GetCurrentInfo()
        {
            return this.descriptor;
        }
        /// <summary>
        /// Returns the same descriptor as GetCurrentInfo; Loaded hands it to the context menu.
        /// </summary>
        public CalcerDescriptor GetItemInfo()
        {
            return this.descriptor;
        }
        public void SetItemInfo(CalcerDescriptor info)
        {
            this.descriptor = info;
        }

        public string CommandKey
        {
            get
            {
                // Gives an empty string while no key exists yet.
                if (this.resourceKey != (ResourceKey)null)
                {
                    return this.resourceKey.GetId().ToString();
                }
                return string.Empty;
            }
            set
            {
                this.resourceKey = new ResourceKey(this.keyCategory, value);
                // The lookup result is kept only when there is no descriptor yet, so a descriptor
                // from SetItemInfo or ApplyDescriptor wins over the resolver.
                CalcerDescriptor found = LanguageResolver.FindEntry(this.resourceKey, this);
                if (this.descriptor == null)
                {
                    this.descriptor = found;
                }
                if (this.descriptor != null)
                {
                    this.Header = this.descriptor.Title;
                    // An empty description clears the tooltip instead of showing an empty one.
                    if (this.descriptor.Description != string.Empty)
                    {
                        this.ToolTip = this.descriptor.Description;
                        return;
                    }
                    this.ToolTip = null;
                }
            }
        }
        public void PerformInvoke()
        {
            // Does nothing while the button is disabled or before Loaded has cached the provider.
            if (this.invokeProvider != null && base.IsEnabled)
            {
                this.invokeProvider.Invoke();
            }
        }

        public void ApplyDescriptor(CalcerDescriptor info)
        {
            if (info != (CalcerDescriptor)null)
            {
                this.Header = info.Title;
                // Unlike the CommandKey setter, this copies the description even when it is empty.
                this.ToolTip = info.Description;
                this.descriptor = info;
                Brush brush = BrushProvider.ToBrush(info.GetDefaultValue());
                // Brushes are compared by their string form, so a null or transparent default
                // leaves the current foreground as it is.
                if (brush != null && brush.ToString() != Brushes.Transparent.ToString())
                {
                    base.Foreground = brush;
                }
            }
        }

        public string Header
        {
            get
            {
                return (string)this.GetValue(HeaderProperty);
            }
            set
            {
                this.SetValue(HeaderProperty, value);
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler HeaderChanged;


        public event System.ComponentModel.PropertyChangedEventHandler IconChanged;

        public System.Windows.Media.ImageSource Icon
        {
            get
            {
                return (System.Windows.Media.ImageSource)this.GetValue(IconProperty);
            }
            set
            {
                this.SetValue(IconProperty, value);
            }
        }
    }
}
