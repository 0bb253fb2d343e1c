/*
 * Lists the registrations of extension configuration metadata and finds a single registration by
 * its extension name.
 */
using System.Collections.Generic;

namespace WellaLio.API.Configuration
{
    public interface IApiExtensionConfigurationMetadataProvider
    {
        IEnumerable<ApiExtensionConfigurationMetadataRegistration> GetAll();
        ApiExtensionConfigurationMetadataRegistration FindByName(string extensionName);
    }
}
