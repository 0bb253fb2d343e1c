/*
 * Pairs the request and response record pointer contexts of one registration exchange.
 */
namespace WellaLio.Core.Data
{
    public interface IRegistrationRecordExchangeContext
    {
        IRegistrationRequestRecordPointerContext Request { get; }

        IRegistrationResponseRecordPointerContext Response { get; }
    }
}
