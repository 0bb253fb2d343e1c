/*
 * Reads, requests and activates the product licence by passing each call straight to the injected
 * licence service. Request DTOs are turned into models first, and a failed activation is reported
 * as a 400 with the error attached to the activation code.
 */
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Services;
using CyroRex.mPOS.Licence.Exceptions;
using CyroRex.Portos.API.Core.DTOs;
using CyroRex.Portos.API.Extensions;
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

namespace CyroRex.Portos.API.Controllers
{
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/[controller]")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [Produces("application/json")]
    public class LicenceController : CustomControllerBase
    {
        private readonly ILicenceService licenceService;

        public LicenceController(ILicenceService licenceService)
        {
            this.licenceService = licenceService ?? throw new ArgumentNullException(nameof(licenceService));
        }

        [HttpGet]
        [ProducesResponseType(typeof(LicenceDto), 200)]
        public async Task<IActionResult> Get(CancellationToken cancellationToken)
        {
            var licence = await licenceService.GetLicence(cancellationToken);
            // The service result goes into the response without any DTO conversion in this action.
            return Ok(licence);
        }

        [HttpPost("getrequestcode")]
        [ProducesResponseType(typeof(string), 200)]
        public async Task<IActionResult> GetRequestCode(
            ProductLicenceRequestDto requestDto, CancellationToken cancellationToken)
        {
            // A missing body fails here with an exception, before any model conversion.
            if (requestDto == null) throw new ArgumentNullException(nameof(requestDto));

            var request = requestDto.ToModel();

            // The code the service generates is returned as-is in a 200 response.
            var requestCode = await licenceService.GenerateExtensionRequestCode(request, cancellationToken);
            return Ok(requestCode);
        }

        [HttpPost("activate")]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(LicenceDto), 200)]
        public async Task<IActionResult> Activate(ProductLicenceActivationDto activationDto, CancellationToken cancellationToken)
        {
            if (activationDto == null) throw new ArgumentNullException(nameof(activationDto));

            var activation = activationDto.ToModel();
            try
            {
                // The licence the service returns after activation is sent back directly.
                var licence = await licenceService.Activate(activation, cancellationToken);
                return Ok(licence);
            }
            catch (LicenceActivationException ex)
            {
                // The exception message is attached to the Code member of the submitted DTO, so
                // the client sees the failure against the code it entered.
                ModelState.AddModelError(() => activationDto.Code, ex.Message);
                return BadRequest(ModelState);
            }
        }
    }
}
