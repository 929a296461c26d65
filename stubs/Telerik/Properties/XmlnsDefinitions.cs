// Stand-in for Telerik's WPF controls, written for this project: maps the XML namespace that the
// parts' XAML uses onto this stand-in's CLR namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
