/*
 * Loads and saves the whole ClientData as one unit.
 */
using WellaLio.Domain;

namespace WellaLio.Services
{
    internal interface IClientDataProvider
    {
        ClientData Load();
        void Save(ClientData data);
    }
}
