/*
 * Called with a context object when the API configuration changes.
 */
namespace WellaLio.EventHandlers
{
    public interface IApiConfigurationUpdatedInterceptor
    {
        void OnConfigurationChanged(ApiConfigurationUpdatedInterceptorContext context);
    }
}
