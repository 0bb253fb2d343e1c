namespace App.Faults {
    using System;
    using System.IO;
    using System.Net;

    /// <summary>
    /// A response of the garleLia service: a live one (HttpWebResponseAdapter) or one rebuilt from
    /// a failed request (CustomWebResponse).
    /// </summary>
    internal interface IWebResponse : IDisposable {
        HttpStatusCode StatusCode { get; }

        string ContentType { get; }

        string ContentEncoding { get; }

        Stream GetResponseStream();
    }
}
