// Stand-in for the unserved package MaterialDesignThemes: only the members this project uses.
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>A coloured area of the window (e.g. the app bar) that hosts content.</summary>
    public class ColorZone : ContentControl
    {
    }
}
