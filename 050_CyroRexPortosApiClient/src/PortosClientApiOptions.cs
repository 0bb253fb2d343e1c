/*
 * Holds a single settable server URL string for the API client configuration.
 */
namespace CyroRex.Portos.ApiClient;

public class PortosClientApiOptions
{
    public string ServerUrl { get; set; }
}
