/*
 * Wraps an already-loaded RegistrationRecordExchange so it can be handed out as a pointer to it.
 * The constructor builds the context and a request pointer from the request record, and builds a
 * response pointer only when a response record exists. FetchAsync then returns that same held
 * instance with no further loading.
 */
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Data;
#nullable enable

namespace App.ValidationRules
{

  using System;
  using System.Threading;
  using System.Threading.Tasks;
  using WellaLio;

  internal class ExchangePointer : IRegistrationRecordExchangePointer, IDataPointer<IRegistrationRecordExchangeContext, RegistrationRecordExchange>, IDataPointer<RegistrationRecordExchange>
  {
    private readonly RegistrationRecordExchange exchange;

    private readonly IRegistrationRequestRecordPointer request;

    private readonly IRegistrationResponseRecordPointer? response;

    private readonly IRegistrationRecordExchangeContext context;

    public ExchangePointer(RegistrationRecordExchange exchange)
    {
      this.exchange = (exchange ?? throw new ArgumentNullException(nameof(exchange)));
      this.context = new RegistrationRecordExchangeContext(exchange);
      this.request = new RegistrationRequestRecordPointer(exchange.RequestRecord);
      IRegistrationResponseRecordPointer? response;
      // With no response record, Response stays null, so callers must check it before use.
      if (exchange.ResponseRecord == null)
      {
        response = null;
      }
      else
      {
        response = new RegistrationResponseRecordPointer(exchange);
      }
      this.response = response;
    }

    public IRegistrationRequestRecordPointer Request => this.request;

    public IRegistrationResponseRecordPointer? Response => this.response;

    public IRegistrationRecordExchangeContext Context => this.context;

    /// <summary>
    /// Returns an already-completed task over the held instance; the cancellation token is not
    /// consulted.
    /// </summary>
    public Task<RegistrationRecordExchange> FetchAsync(CancellationToken cancellationToken) => Task.FromResult<RegistrationRecordExchange>(this.exchange);
  }
}
