/*
 * Pointer to a registration record exchange. It can be fetched as a RegistrationRecordExchange,
 * exposes an IRegistrationRecordExchangeContext, and gives separate pointers to its request and
 * response records.
 */
using WellaLio.Core.Data.Queries;

namespace WellaLio.Core.Data
{
    public interface IRegistrationRecordExchangePointer : IDataPointer<RegistrationRecordExchange>, IDataPointer<IRegistrationRecordExchangeContext, RegistrationRecordExchange>
    {
        IRegistrationRequestRecordPointer Request { get; }

        IRegistrationResponseRecordPointer Response { get; }
    }
}
