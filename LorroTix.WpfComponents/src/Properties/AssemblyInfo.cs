using System.Windows;

// The controls' default styles, and the styles under ToolBarStyleKeys, are in this assembly's
// Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
