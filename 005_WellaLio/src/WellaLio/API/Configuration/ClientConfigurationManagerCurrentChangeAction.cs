/*
 * Says whether the current client configuration changed through a load or a save.
 */
namespace WellaLio.API.Configuration
{
    public enum ClientConfigurationManagerCurrentChangeAction
    {
        Load,
        Save
    }
}
