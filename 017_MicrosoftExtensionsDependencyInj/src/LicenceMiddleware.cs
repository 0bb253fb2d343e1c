/*
 * Gates API requests and fiscal device setup on a product licence. LicenceMiddleware lets non-API
 * and whitelisted paths through. For other requests it loads the licence through ILicenceManager,
 * answers 500 if loading fails and 403 if the licence has expired, and only then calls the next
 * middleware. Its constructor also adds an initializer to FiscalDeviceProvider that checks the
 * licence and the fiscal's DKP before each device initialization. Both paths share one cached
 * licence field, which LicenceChanged replaces.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using mPOS.API.Modules.LicenceModule;
using CyroRex.mPOS.API.Infrastructure.Extensions;
using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Fiscals;

namespace Microsoft.Extensions.DependencyInjection
{
	internal delegate Task InitializeFiscalDeviceAsync(IFiscal fiscal, IFiscalDevice fiscalDevice, CancellationToken cancellationToken);

	internal sealed class LicenceDelegateFiscalDeviceIntializer : IFiscalDeviceInitializer
	{
		private readonly InitializeFiscalDeviceAsync initializerDelegate;

		public LicenceDelegateFiscalDeviceIntializer(InitializeFiscalDeviceAsync initializerDelegate)
		{
			this.initializerDelegate = initializerDelegate ?? throw new ArgumentNullException(nameof(initializerDelegate));
		}

		/// <summary>
		/// Always true, so the licence check runs for every fiscal and device pair.
		/// </summary>
		public bool CanInitialize(IFiscal fiscal, IFiscalDevice fiscalDevice) => true;
		public Task InitializeAsync(IFiscal fiscal, IFiscalDevice fiscalDevice, CancellationToken cancellationToken)
		{
			return initializerDelegate(fiscal, fiscalDevice, cancellationToken);
		}
	}

	internal sealed class LicenceMiddleware
	{
		private readonly IActionResultExecutor<ObjectResult> actionExecutor;
		private readonly IOptions<LicenceOptions> licenceOptions;
		private readonly ILogger<LicenceMiddleware> logger;
		private readonly ILicenceManager licenceManager;
		private readonly RequestDelegate next;
		/// <summary>
		/// Shared by request handling and device initialization; it stays null until the first
		/// successful load.
		/// </summary>
		private ProductLicence licence;


		public LicenceMiddleware(RequestDelegate next, IOptions<LicenceOptions> licenceOptions, ILicenceManager licenceManager, FiscalDeviceProvider fiscalManager, IActionResultExecutor<ObjectResult> actionExecutor, ILogger<LicenceMiddleware> logger)
		{
			this.next = next ?? throw new ArgumentNullException(nameof(next));
			this.licenceOptions = licenceOptions ?? throw new ArgumentNullException(nameof(licenceOptions));
			this.licenceManager = licenceManager ?? throw new ArgumentNullException(nameof(licenceManager));

			if (fiscalManager == null)
				throw new ArgumentNullException(nameof(fiscalManager));

			this.actionExecutor = actionExecutor ?? throw new ArgumentNullException(nameof(actionExecutor));
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));

			IFiscalDeviceInitializer initializer = new LicenceDelegateFiscalDeviceIntializer(InitializeFiscalDeviceAsync);
			fiscalManager.Initializers.Add(initializer);

			licenceManager.LicenceChanged += LicenceManager_LicenceChanged;
		}

		public async Task Invoke(HttpContext httpContext)
		{
			if (IsRequestWhitelisted(httpContext.Request))
			{
				await next(httpContext);
				return;
			}

			ProductLicence licence;

			try
			{
				licence = await GetLicenceAsync(httpContext.RequestAborted);
			}
			catch (Exception exception)
			{
				// Any load failure, including cancellation via RequestAborted, is logged and
				// answered with 500.
				logger.LogError(exception, Resources.LicenceLoadError);
				HttpError error = new HttpError(Resources.LicenceLoadError);

				await SendHttpErrorResponseAsync(httpContext, error, StatusCodes.Status500InternalServerError);
				return;
			}

			// Checked on every request, not only at load, so a cached licence that reports expiry
			// is rejected with 403 and ErrorCodes.LicenceExpired.
			if (licence.IsExpired())
			{
				HttpError error = new HttpError(Resources.LicenceExpired);
				error.SetErrorCode(ErrorCodes.LicenceExpired);
				await SendHttpErrorResponseAsync(httpContext, error, StatusCodes.Status403Forbidden);
				return;
			}

			await next(httpContext);
		}
		private bool IsRequestWhitelisted(HttpRequest httpRequest)
		{
			if (httpRequest == null)
				throw new ArgumentNullException(nameof(httpRequest));

			PathString requestedPath = httpRequest.Path;

			// Only the /api segment is licensed: /apidocs passes unchecked, while /api/orders goes
			// on to the whitelist test.
			if (!requestedPath.StartsWithSegments("/api"))
				return true;

			// Matches whole segments, so a whitelisted /api/licence admits /api/licence/upload but
			// not /api/licences.
			return licenceOptions.Value.WhitelistedRequestPaths.Any((PathString path) => requestedPath.StartsWithSegments(path));
		}

		private Task SendHttpErrorResponseAsync(HttpContext httpContext, HttpError error, int? statusCode)
		{
			var result = new ObjectResult(error) { StatusCode = statusCode };
			// ActionContext needs route data, so requests that have no route data get an empty
			// RouteData.
			var routeData = httpContext.GetRouteData() ?? new RouteData();

			ActionContext actionContext = new ActionContext(httpContext, routeData, new ActionDescriptor());
			// Running the result through MVC's executor applies the app's output formatters to the
			// error body.
			return actionExecutor.ExecuteAsync(actionContext, result);
		}

		private async Task<ProductLicence> GetLicenceAsync(CancellationToken cancellationToken)
		{
			// Loads only when nothing is cached; a failed load leaves the field null, so the next
			// call tries again.
			if (licence == null)
			{
				licence = await licenceManager.GetLicence(cancellationToken);
			}

			return licence;
		}

		private async Task InitializeFiscalDeviceAsync(IFiscal fiscal, IFiscalDevice fiscalDevice, CancellationToken cancellationToken)
		{
			ProductLicence licence = await GetLicenceAsync(cancellationToken);
			// An invalid licence fails initialization even when the DKP is covered, and the
			// exception reaches the initializer's caller.
			licence.EnsureValid();

			if (!licence.DKPs.Contains(fiscal.DKP))
			{
				throw new InvalidOperationException("Toto fiskálne zariadenie nemôže byť použité, pretože jeho DKP nie je pokryté v licencii produktu.");
			}
		}

		private void LicenceManager_LicenceChanged(object sender, ProductLicenceChangedEventArgs e)
		{
			// Request checks and device initialization see the new licence without a reload; a
			// null NewValue makes the next call load again.
			licence = e.NewValue;
		}
	}
}
