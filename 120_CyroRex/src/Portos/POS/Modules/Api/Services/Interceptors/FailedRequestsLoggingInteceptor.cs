using CyroRex.Portos.ApiClient.Models;
using Microsoft.Extensions.Logging;

namespace CyroRex.Portos.POS.Modules.Api.Services.Interceptors;

/// <summary>
/// Logs the API requests that failed or were answered with an error status; it handles none of them.
/// </summary>
internal sealed class FailedRequestsLoggingInteceptor
{
	private readonly ILogger logger;

	public FailedRequestsLoggingInteceptor(ILoggerFactory loggerFactory)
	{
		logger = loggerFactory.CreateLogger<FailedRequestsLoggingInteceptor>();
	}

	public Task<ResponseInterceptorHandleResult> ResponseHandler(ResponseInterceptorContext context, CancellationToken cancellationToken)
	{
		if (context is null)
		{
			throw new ArgumentNullException(nameof(context));
		}

		// An error wins over the status check, so one request produces at most one log entry.
		if (context.Error is not null)
		{
			logger.LogError(context.Error, "API request {method} {uri} failed.", context.Request.Method, context.Request.RequestUri);
		}
		else if (context.Response is not null && !context.Response.IsSuccessStatusCode)
		{
			// The status is cast to int so it is logged as its number, e.g. 404, rather than the
			// enum name.
			logger.LogWarning("API request {method} {uri} was answered with {statusCode}.",
				context.Request.Method, context.Request.RequestUri, (int)context.Response.ResponseMessage.StatusCode);
		}

		// Always reports the response as unhandled, because this interceptor only observes.
		return context.CreateUnhandledAsyncResult();
	}
}
