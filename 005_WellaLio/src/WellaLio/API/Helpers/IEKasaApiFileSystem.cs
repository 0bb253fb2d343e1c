/*
 * Exposes the path of the API's content root directory.
 */
namespace WellaLio.API.Helpers
{
    public interface IEKasaApiFileSystem
    {
        string ContentRootPath { get; }
    }
}
