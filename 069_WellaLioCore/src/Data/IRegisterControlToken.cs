/*
 * Adds lifecycle control to IRegisterToken. Initialize and Register each have a parameterless
 * overload and a cancellation-token overload, and Cancel is also provided.
 */
using System.Threading;
using WellaLio.Core.Services;

namespace WellaLio.Core.Data
{
    public interface IRegisterControlToken : IRegisterToken
    {
        void Initialize();

        void Initialize(CancellationToken cancellationToken);

        void Register();

        void Register(CancellationToken cancellationToken);

        void Cancel();
    }
}
