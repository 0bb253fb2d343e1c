/*
 * Gives access to an extension's options by extension name, either by returning a found instance
 * or by filling one passed in.
 */
namespace WellaLio.API.Configuration
{
    public interface IApiExtensionConfigurationProvider
    {
        TOptions Find<TOptions>(string extensionName)
            where TOptions : ApiExtensionOptions;

        void Populate<TOptions>(string extensionName, TOptions options)
            where TOptions : ApiExtensionOptions;
    }
}
