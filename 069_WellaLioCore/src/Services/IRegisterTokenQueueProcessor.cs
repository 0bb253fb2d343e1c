/*
 * Process and Suspend drive the queue processor; monitoring comes from the base interface.
 */
namespace WellaLio.Core.Services
{
    public interface IRegisterTokenQueueProcessor : IRegisterTokenQueueProcessorMonitor
    {
        void Process();

        void Suspend();
    }
}
