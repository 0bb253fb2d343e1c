using SixLabors.ImageSharp.PixelFormats;

namespace CyroRex.EscPos.Extensions
{
    static class Rgb24Extensions
    {
        /// <summary>
        /// The HSL lightness of the pixel, from 0 (black) to 1 (white): the mean of the largest and
        /// the smallest channel.
        /// </summary>
        public static float GetBrightness(this Rgb24 self)
        {
            int max = System.Math.Max(self.R, System.Math.Max(self.G, self.B));
            int min = System.Math.Min(self.R, System.Math.Min(self.G, self.B));
            return (max + min) / (2f * 255f);
        }
    }
}
