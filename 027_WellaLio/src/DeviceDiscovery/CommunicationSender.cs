/*
 * Acts as the cash payment provider by converting each transaction event into an external
 * communication record and handing it to the record repository.
 */
using System.Threading;
using System.Threading.Tasks;
using App.Serialization;
using App.ValidationRules;
using WellaLio.Core.Services;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace DeviceDiscovery
{
    internal sealed class CommunicationSender : ICashPaymentProvider
    {
        private readonly IRecordRepository _cash;

        public CommunicationSender(IRecordRepository cashPayment)
        {
            _cash = cashPayment;
        }

        public Task SendAsync(TransactionEventArgs context, CancellationToken cancellationToken = default)
        {
            var ecr = context.ToExternalRecord();
            // The repository's task is returned as is, so completion, errors and cancellation
            // reach the caller unchanged.
            return _cash.SendExternalCommunicationAsync(ecr, cancellationToken);
        }
    }
}
