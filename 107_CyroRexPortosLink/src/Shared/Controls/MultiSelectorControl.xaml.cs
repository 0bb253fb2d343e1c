/*
 * Code-behind for a WPF user control; it adds one bool dependency property, ShowItemDescription.
 */
using System.Windows;
using System.Windows.Controls;

namespace CyroRex.Portos.Link.Shared.Controls;

public partial class MultiSelectorControl : UserControl
{
    public static readonly DependencyProperty ShowItemDescriptionProperty =
        DependencyProperty.Register(nameof(ShowItemDescription), typeof(bool), typeof(MultiSelectorControl), new PropertyMetadata(true));

    public MultiSelectorControl()
    {
        InitializeComponent();
    }

    public bool ShowItemDescription
    {
        get => (bool)GetValue(ShowItemDescriptionProperty);
        set => SetValue(ShowItemDescriptionProperty, value);
    }
}
