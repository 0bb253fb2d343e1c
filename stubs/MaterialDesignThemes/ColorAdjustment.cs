// Stand-in for the unserved package MaterialDesignThemes: only the members this project uses.
namespace MaterialDesignThemes.Wpf
{
    [System.Flags]
    public enum ColorSelection
    {
        None = 0,
        Primary = 1,
        Secondary = 2,
        All = Primary | Secondary
    }

    public enum Contrast
    {
        Low,
        Medium,
        High
    }

    /// <summary>How a theme adjusts its colours to reach a contrast.</summary>
    public class ColorAdjustment
    {
        public float DesiredContrastRatio { get; set; } = 4.5f;

        public Contrast Contrast { get; set; } = Contrast.Medium;

        public ColorSelection Colors { get; set; } = ColorSelection.All;
    }
}
