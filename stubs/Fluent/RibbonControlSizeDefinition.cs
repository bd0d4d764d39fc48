// Stand-in for Fluent.RibbonControlSizeDefinition / RibbonControlSize of the Fluent.Ribbon control library,
// which no registry serves here: the size definition is kept as the text it was given (XAML writes
// SizeDefinition="Large"; the code converts from a string), nothing is laid out by it.
using System;
using System.ComponentModel;
using System.Globalization;

namespace Fluent
{
    public enum RibbonControlSize
    {
        Small,
        Middle,
        Large
    }

    [TypeConverter(typeof(RibbonControlSizeDefinitionConverter))]
    public struct RibbonControlSizeDefinition
    {
        private readonly string text;

        public RibbonControlSizeDefinition(string text)
        {
            this.text = text;
        }

        public static implicit operator RibbonControlSizeDefinition(string text) => new RibbonControlSizeDefinition(text);

        public override string ToString() => text ?? string.Empty;
    }

    public sealed class RibbonControlSizeDefinitionConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
            sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
            value is string s ? new RibbonControlSizeDefinition(s) : base.ConvertFrom(context, culture, value);
    }
}
