using System.Windows;
using System.Windows.Controls;
using MaterialDesignThemes.Wpf;

namespace CyroRex.PrismWpfApp.Core.Controls;

/// <summary>
/// A toolbar button showing an icon kind and a label.
/// </summary>
public class MenuItemIconButton : Button
{
    /// <summary>
    /// HomeOutline is shown when no icon is set.
    /// </summary>
    public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
        nameof(Icon), typeof(PackIconKind), typeof(MenuItemIconButton), new PropertyMetadata(PackIconKind.HomeOutline));

    public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
        nameof(Label), typeof(string), typeof(MenuItemIconButton), new PropertyMetadata(null, OnLabelChanged));

    public PackIconKind Icon
    {
        get => (PackIconKind)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public string? Label
    {
        get => (string?)GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    /// <summary>
    /// The label is mirrored into Content, so a Content set directly is overwritten on the next
    /// Label change. A null label clears the content.
    /// </summary>
    private static void OnLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((MenuItemIconButton)d).Content = e.NewValue;
    }
}
