/*
 * Enumerable, mutable set of extension registrations with name lookup that may return null.
 */
using System.Collections;

namespace WellaLio.API;

public interface IApiExtensionCatalog : IEnumerable<ApiExtensionRegistration>
{
    void Add(ApiExtensionRegistration registration);

    void Remove(ApiExtensionRegistration registration);

    ApiExtensionRegistration? FindByName(string name);

    void Clear();
}
