/*
 * Holds the path that DefaultFileMiddleware rewrites unmatched requests to.
 */
namespace CyroRex.Portos.API.Middlewares
{
    public class SinglePageApplicationOptions
    {
        public string DefaultFileName { get; set; }
    }
}
