namespace WellaLio.API.Features
{
    /// <summary>
    /// Exposes HTTP content of the incomming request to the rest of the pipeline and potentialy other middlewares.
    /// </summary>
    public interface IHttpRequestContentFeature
    {
        /// <summary>
        /// Request content.
        /// </summary>
        string Content { get; }
    }
}
