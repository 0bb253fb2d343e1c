/*
 * Enumerable catalog of API extension registrations that supports adding, removing, clearing and
 * finding a registration by name.
 */
using WellaLio.API.Configuration;
using System.Collections.Generic;

namespace WellaLio.API
{
    public interface IApiExtensionCatalog : IEnumerable<ApiExtensionRegistration>
    {
        void Add(ApiExtensionRegistration registration);

        void Remove(ApiExtensionRegistration registration);

        ApiExtensionRegistration FindByName(string name);

        void Clear();
    }
}
