/*
 * Feature that restarts the host asynchronously.
 */
using System.Threading.Tasks;

namespace WellaLio.API.Features
{
    public interface IRestartHostFeature
    {
        Task RestartAsync();
    }
}
