/*
 * WPF user control with no code-behind logic beyond loading its paired XAML markup.
 */
using System.Windows.Controls;

namespace CyroRex.Portos.Link.Shared.Controls;

/// <summary>
/// Interaction logic for DailySalesReportsSelectorControl.xaml
/// </summary>
public partial class DailySalesReportsSelectorControl : UserControl
{
    public DailySalesReportsSelectorControl()
    {
        // Builds the XAML-defined content; named elements stay null until this runs.
        InitializeComponent();
    }
}
