// Stand-in for the Fluent.Ribbon control library, which no registry serves here: the XAML namespace that
// 001_App's .xaml files name ("urn:fluent-ribbon"; others write clr-namespace:Fluent;assembly=Fluent).
using System.Windows.Markup;

[assembly: XmlnsDefinition("urn:fluent-ribbon", "Fluent")]
[assembly: XmlnsPrefix("urn:fluent-ribbon", "Fluent")]
