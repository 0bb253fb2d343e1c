/*
 * Builds a one-item sample list of queued registration tokens that Swashbuckle's example filters
 * can show as a response body in the Swagger documentation.
 */
using WellaLio.API.DTOs;
using Swashbuckle.AspNetCore.Filters;

namespace WellaLio.API.Controllers.Examples;

/// <summary>
/// Provides examples for api responses in Swagger configuration.
/// </summary>
public sealed class QueueControllerExamples
{
    internal sealed class GetAllExample : IExamplesProvider<IReadOnlyList<RegisterTokenDTO>>
    {
        /// <inheritdoc/>
        public IReadOnlyList<RegisterTokenDTO> GetExamples()
        {
            // The list holds a single receipt token in the Created state, with Error and Result
            // left null.
            var result = new List<RegisterTokenDTO>
            {
                new RegisterTokenDTO
                {
                    // CreateDate comes from DateTimeOffset.Now, so the sample timestamp differs on
                    // each GetExamples call, while the identifiers, cash register code, receipt
                    // number and sending count stay fixed.
                    RequestContext = new RegisterTokenRequestContextDTO
                    {
                       Type = WellaLio.Core.Data.RegistrationType.Receipt,
                       Id = "0826db63-a26a-450f-8502-68543b4378be",
                       ExternalId = null,
                       CreateDate = DateTimeOffset.Now,
                       UUID = "15641aab-b70c-4b3b-82bf-eb948c835b96",
                       OriginUUID = "f7f5e7c8-2598-4dfb-a0f1-d07e6207e53e",
                       CashRegisterCode = "88812345678900001",
                       ReceiptNumber = 7,
                       SendingCount = 3
                    },
                    Error = null,
                    Result = null,
                    State = WellaLio.Core.Data.RegisterState.Created
                }
            };

            return result.ToReadOnlyCollection();
        }
    }
}
