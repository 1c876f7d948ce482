using System.Windows;

// 控件的默认样式在 Themes/Generic.xaml 中。
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
