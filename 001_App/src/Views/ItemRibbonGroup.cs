/*
 * A ribbon group box identified by an item code, wrapped in a TextCodec of kind codecKind, which
 * shows the Title and Description of the CalcerDescriptor found for that code. Setting ItemCode
 * rebuilds the codec, looks the entry up through LanguageResolver and updates Header and ToolTip.
 * On Loaded, the control makes sure a codec, info and an ItemContextMenu exist. It then assigns
 * ItemCode to itself, so the setter's lookup runs with everything in place. ApplyItemInfo
 * overwrites the header, tooltip and info directly and may also set the foreground.
 */
using Fluent;
using OxyPlot.Wpf;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace Views
{
    internal sealed class ItemRibbonGroup : RibbonGroupBox, ElementRef
    {
        TextCodec codec;

        CalcerDescriptor info;

        /// <summary>
        /// The codec kind passed to every TextCodec this control creates.
        /// </summary>
        byte codecKind = 6;

        public ItemRibbonGroup()
        {
            Loaded += _root_Loaded;

        }

        public TextCodec GetCodec()
        {
            return codec;
        }

        public CalcerDescriptor GetItemInfo()
        {
            return info;
        }

        public CalcerDescriptor FetchItemInfo()
        {
            return info;
        }
        ResourceKey ElementRef.GetCurrentEntry() => GetCodec();
        CalcerDescriptor ElementRef.GetCurrentInfo() => FetchItemInfo();
        public void SetItemInfo(CalcerDescriptor b)
        {
            info = b;

        }

        public string ItemCode
        {
            get
            {
                return codec.GetText().ToString();
            }
            set
            {
                codec = new TextCodec(codecKind, value);
                CalcerDescriptor b = LanguageResolver.FindEntry(codec, this);
                // The lookup result is used only while info is unset, so an earlier SetItemInfo or
                // ApplyItemInfo takes precedence over the resolver.
                if (info == null)
                {
                    info = b;
                }

                if (info != null)
                {
                    this.Header = info.Title;
                    // An empty description clears the tooltip instead of showing an empty one.
                    if (info.Description != string.Empty)
                    {
                        this.ToolTip = info.Description;
                    }
                    else
                    {
                        this.ToolTip = null;
                    }

                }
            }
        }

        public void Initialize()
        {

        }

        private void _root_Loaded(object b, RoutedEventArgs e)
        {
            // If no code was set before loading, the code becomes the Guid.Empty string; otherwise
            // the codec is rebuilt from the existing text.
            codec = new TextCodec(codecKind, codec == null ? System.Guid.Empty.ToString() : ItemCode);
            if (info == null)
            {
                // The fallback descriptor is built from whatever Header and ToolTip were already
                // set on the control.
                info = new CalcerDescriptor(
                    codec,

                    Header == null ? string.Empty : Header.ToString(),
                    ToolTip == null ? string.Empty : ToolTip.ToString(),
                    string.Empty, null);
            }



            // An existing ItemContextMenu is kept; any other menu, or none, is replaced by a new
            // one built from info.
            if (ContextMenu is ItemContextMenu)
            {
            }
            else
            {
                ItemContextMenu r = new ItemContextMenu(
                   info, null
                    );

                ContextMenu = r;
            }


            // Assigning the property to itself runs the setter, which repeats the lookup and
            // refreshes Header and ToolTip.
            ItemCode = ItemCode;

        }


        public void ApplyItemInfo(CalcerDescriptor b)
        {
            if (b != null)
            {
                Header = b.Title;
                ToolTip = b.Description;
                info = b;

                Brush brush = App.Views.BrushProvider.ToBrush(b.GetDefaultValue());
                if (brush is not null)
                {
                    // A transparent brush, compared by its string form, leaves the current
                    // foreground unchanged.
                    if (brush.ToString() != Brushes.Transparent.ToString())
                    {
                        Foreground = brush;
                    }

                }


            }

        }


    }
}
