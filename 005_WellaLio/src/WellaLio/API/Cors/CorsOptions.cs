using System.Collections.Generic;

namespace WellaLio.API.Cors
{
    /// <summary>
    /// The API's CORS settings: the "Cors" section of the app settings joined with the API
    /// configuration's Cors, plus what extensions add (Shopify adds its script hosts).
    /// </summary>
    public sealed class CorsOptions
    {
        public List<string> AllowOrigins { get; set; } = new List<string>();

        /// <summary>
        /// Null counts as false: the Private Network Access header is sent only when it is true.
        /// </summary>
        public bool? AllowPrivateNetworkAccess { get; set; }

        public List<string> ExposedHeaders { get; set; } = new List<string>();
    }
}
