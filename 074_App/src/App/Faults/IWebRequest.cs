namespace App.Faults {
    using System.IO;
    using System.Net;
    using System.Threading.Tasks;

    /// <summary>
    /// An HTTP request to the garleLia service, as HttpWebRequestAdapter wraps it: the members the
    /// client sets and calls.
    /// </summary>
    internal interface IWebRequest {
        string Method { get; set; }

        string ContentType { get; set; }

        string Accept { get; set; }

        int Timeout { get; set; }

        WebHeaderCollection Headers { get; set; }

        Stream GetRequestStream();

        Task<WebResponse> GetResponseAsync();

        void Abort();
    }
}
