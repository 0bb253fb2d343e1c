// Stand-in for the unserved package Prism 8 (Prism.Wpf): the dialog types in the Prism XAML namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Services.Dialogs")]
