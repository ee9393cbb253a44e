// Stand-in for the Extended WPF Toolkit (DotNetProjects build), written for CyraRex: its XAML namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
