/*
 * Decides whether the running device counts as desktop or portable, using the Xamarin.Essentials
 * idiom and runtime OS checks; the path helper uses the portable check as its last fallback.
 */
using System.Runtime.InteropServices;

namespace WellaLio.Helpers
{
    internal static class DeviceHelper
    {
        /// <summary>
        /// &amp;&amp; binds tighter than ||, so Linux and macOS count as desktop whatever the
        /// idiom, and Windows counts only when the idiom is Desktop or Unknown.
        /// </summary>
        public static bool IsDesktop()
        {
            return
                Xamarin.Essentials.DeviceInfo.Idiom == Xamarin.Essentials.DeviceIdiom.Desktop ||
                (Xamarin.Essentials.DeviceInfo.Idiom == Xamarin.Essentials.DeviceIdiom.Unknown &&
                RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) ||
                RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ||
                RuntimeInformation.IsOSPlatform(OSPlatform.OSX)
                ;
        }

        public static bool IsPortable()
        {
            return Xamarin.Essentials.DeviceInfo.Idiom == Xamarin.Essentials.DeviceIdiom.Phone ||
                   Xamarin.Essentials.DeviceInfo.Idiom == Xamarin.Essentials.DeviceIdiom.Tablet;
        }
    }
}
