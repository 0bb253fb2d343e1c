using System.Windows.Controls;
using Prism.Regions;

namespace CyroRex.PrismWpfApp.Modules.Appearance.Configuration.Views;

[ViewSortHint("01")]
internal partial class AppearanceSettingsFormView : UserControl
{
    /// <summary>
    /// The sort hint compares as a string, so keep two digits.
    /// </summary>
    public AppearanceSettingsFormView()
    {
        InitializeComponent();
    }
}
