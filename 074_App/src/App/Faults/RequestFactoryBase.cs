namespace App.Faults
{
    using System;

    /// <summary>
    /// Creates the HTTP requests to the garleLia service: plain, with a client certificate or with
    /// basic authentication.
    /// </summary>
    internal interface RequestFactoryBase
    {
        IWebRequest CreateRequest(string uri);

        IWebRequest CreateRequest(Uri uri);
    }
}
