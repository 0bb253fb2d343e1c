// Stand-in for the unserved package MaterialDesignThemes: only the icon kinds this project names.
namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        ArrowBack,
        Cog,
        ExitToApp,
        FingerprintOff,
        HelpNetworkOutline,
        HomeOutline,
        Menu
    }
}
