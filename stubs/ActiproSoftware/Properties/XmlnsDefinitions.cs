// Stand-in for Actipro's WPF controls, written for this project: maps the XML namespaces that the
// parts' XAML uses onto this stand-in's CLR namespaces.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/syntaxeditor", "ActiproSoftware.Windows.Controls.SyntaxEditor")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/navigation", "ActiproSoftware.Windows.Controls.Navigation")]
