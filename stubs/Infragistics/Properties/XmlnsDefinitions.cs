// Stand-in for the Infragistics WPF controls, written for this project: maps the XML namespaces that
// the parts' XAML uses onto this stand-in's CLR namespaces.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://infragistics.com/DockManager", "Infragistics.Windows.DockManager")]
[assembly: XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter")]
