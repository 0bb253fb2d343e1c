/*
 * Code-behind for the notification connection status view; it only loads its XAML, with Prism's
 * ViewSortHint attribute applied.
 */
namespace CyroRex.Portos.POS.Modules.Api.MenuItems
{
    using System.Windows.Controls;

    using Prism.Regions;

    [ViewSortHint("990")]
    internal partial class NotificationConnectionStatusIndicator : UserControl
    {
        public NotificationConnectionStatusIndicator()
        {
            this.InitializeComponent();
        }
    }
}
