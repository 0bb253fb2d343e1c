using System.Reflection;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Fiscals;
using Xunit;

namespace CyroRex.Portos.Tests
{
    public class FiscalDeviceProviderTests
    {
        /// <summary>
        /// An interface answered by a delegate, by member name.
        /// </summary>
        public class Stub<T> : DispatchProxy
        {
            public Func<MethodInfo, object> Answer;

            public static T Create(Func<MethodInfo, object> answer)
            {
                // DispatchProxy.Create returns the proxy typed as T. The cast through object
                // reaches the Stub instance, so its answer can be set.
                var stub = DispatchProxy.Create<T, Stub<T>>();
                ((Stub<T>)(object)stub).Answer = answer;
                return stub;
            }

            /// <summary>
            /// Every member returns what Answer gives. A member the delegate doesn't name gets
            /// null, and for an async member that means a null task.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args) => Answer(method);
        }

        private sealed class Factory(IFiscalDevice device) : IFiscalDeviceFactory
        {
            public bool CanCreate(IFiscal fiscal) => true;
            public Task<IFiscalDevice> Create(IFiscal fiscal, CancellationToken cancellationToken) => Task.FromResult(device);
        }

        [Fact]
        public async Task A_device_reporting_another_cash_register_code_is_refused_and_closed()
        {
            var fiscal = new Fiscal { Name = "F1", Type = "Test", DKP = "1111", IsActive = true };
            // Only GetByName is answered. Any other repository call gets null.
            var repository = Stub<IFiscalRepository>.Create(m => m.Name == nameof(IFiscalRepository.GetByName) ? Task.FromResult(fiscal) : null);
            var disposed = 0;
            var device = Stub<IFiscalDevice>.Create(m => m.Name switch
            {
                nameof(IFiscalDevice.GetCashRegisterCodeAsync) => Task.FromResult("2222"),
                nameof(IDisposable.Dispose) => disposed++,
                _ => null,
            });
            var provider = new FiscalDeviceProvider(repository);
            provider.Factories.RegisterFactory(new Factory(device));

            // The device reports 2222 while the fiscal's DKP is 1111, so the provider must refuse
            // it.
            await Assert.ThrowsAsync<InvalidOperationException>(() => provider.GetFiscalDeviceAsync("F1", CancellationToken.None));

            // A refused device must be disposed exactly once and not left open.
            Assert.Equal(1, disposed);
        }
    }
}
