using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.API.Extensions
{
    internal static class IVersionableObjectExtensions
    {
        /// <summary>
        /// A resource that was never stored carries version 0; storing it gives it version 1 and every update raises it.
        /// </summary>
        public static bool IsNew(this IVersionableObject self) => self.GetVersion() == 0;
    }
}
