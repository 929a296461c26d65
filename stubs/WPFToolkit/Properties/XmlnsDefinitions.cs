// Stand-in for the WPF Toolkit of 2008, written for this project: maps the toolkit's XML namespace
// that the parts' XAML uses onto this stand-in's CLR namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/wpf/2008/toolkit", "Microsoft.Windows.Controls")]
