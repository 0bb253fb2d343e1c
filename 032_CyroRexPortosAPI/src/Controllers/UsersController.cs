/*
 * Serves user profiles over HTTP under api/Users and its versioned route, and passes every lookup,
 * count, create, update and delete to the injected user service along with the caller's Principal.
 * Users are addressed by a percent-encoded user name in the route. GetAll returns either a count
 * or a page of results from a UserProfileQuery built out of the binder-supplied filter, include,
 * sort and pagination options. Validation failures thrown by the service become 400 responses that
 * carry ModelState errors, and successful results are sent back as UserProfileDto.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

using AutoMapper;

using CyroRex.Data;
using CyroRex.Data.Querying;

using CyroRex.Common;
using CyroRex.Common.Extensions;

using CyroRex.Math;
using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Services;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.API.Extensions;
using CyroRex.Portos.API.Core.Extensions;
using CyroRex.Portos.API.Core.Models.Queries;
using CyroRex.Portos.API.ModelBinders;
using CyroRex.Validation;

namespace CyroRex.Portos.API.Controllers
{
	/// <summary>
	/// Controller to perform CRUD operations on the <see cref="User"/>.
	/// </summary>
	[Authorize]
	[ApiVersion("1.0")]
	[ApiController]
	[Route("api/[controller]")]
	[Route("api/v{version:apiVersion}/[controller]")]
	[Produces("application/json")]
	public class UsersController : CustomControllerBase
	{
		/// <summary>
		/// Used only in GetAll, to translate include and sort options from UserProfileDto member
		/// names to UserProfile member names.
		/// </summary>
		private readonly IMapper mapper;
		private readonly IUserService userService;

		public UsersController(
			IMapper mapper,
			IUserService userService)
		{
			this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
			this.userService = userService ?? throw new ArgumentNullException(nameof(userService));
		}

		
		[HttpGet]
		[ProducesResponseType(typeof(QueryCountResultDto), 200)]
		[ProducesResponseType(typeof(QueryResultDto<UserProfileDto>), 200)]
		public async Task<IActionResult> GetAll(
			[FromQuery][ModelBinder(typeof(QueryFilterModelBinder))] UserProfileQueryFilter queryFilter,
			[FromQuery][ModelBinder] IncludeOptionsDto includeOpts,
			[FromQuery][ModelBinder] SortOptionsDto sortOpts,
			[FromQuery][ModelBinder] CountOptions countOpts,
			[FromQuery][ModelBinder] Pagination pagination,
			System.Threading.CancellationToken cancellationToken)
		{
			// CountOptions is used as a condition here; when it is set, only the item count is
			// returned and no query is built.
			if (countOpts)
			{
				var itemsCount = await userService.Count(Principal, queryFilter, cancellationToken);
				return Ok(QueryCountResultDto.Create(itemsCount, pagination));
			}

			// Missing include or sort options are replaced with empty ones, so ToModel always has
			// an instance to convert.
			var include = (includeOpts ?? new IncludeOptionsDto()).ToModel<UserProfileDto, UserProfile>(mapper);
			var sort = (sortOpts ?? new SortOptionsDto()).ToModel<UserProfileDto, UserProfile>(mapper);

			var query = new UserProfileQuery(sort, include)
			{
				Filter = queryFilter,
				Pagination = pagination
			};

			var users = await userService.GetAll(Principal, query, cancellationToken);
			// Project applies UserProfileDto.Create to the returned profiles, so model types never
			// reach the response.
			return Ok(users.Project(UserProfileDto.Create));
		}

		[HttpGet("{id}")]
		[Consumes("application/json")]
		[ProducesResponseType(typeof(UserProfileDto), 200)]
		[ProducesResponseType(404)]
		public async Task<IActionResult> Get(
			string id,
			CancellationToken cancellationToken)
		{
			// The id is percent-decoded before lookup, so a route value of "a%40b" is searched as
			// "a@b".
			var userName = Uri.UnescapeDataString(id);
			var user = await userService.GetByUserName(Principal, userName, cancellationToken);

			// A null from the service means no such user, which becomes a 404.
			if (user != null)
			{
				return Ok(UserProfileDto.Create(user));
			}

			return NotFound();
		}

		[HttpPost]
		[Consumes("application/json")]
		[ProducesResponseType(typeof(UserProfileDto), 201)]
		[ProducesResponseType(typeof(System.Web.Http.HttpError), 400)]
		public async Task<IActionResult> Post(
			UserCreateUpdateContext context,
			CancellationToken cancellationToken)
		{
			UserProfile userProfile;

			try
			{
				userProfile = await userService.Create(Principal, context, cancellationToken);
			}
			catch (ValidationException exception)
			{
				ModelState.AddModelErrors(nameof(context), exception);
				return BadRequest(ModelState);
			}

			var userProfileDto = UserProfileDto.Create(userProfile);
			// Responds 201 with a Location URL that points at Get for the new profile.
			return Created(GetResourceUrl(userProfile), userProfileDto);
		}

		[HttpPut("{id}")]
		[Consumes("application/json")]
		[ProducesResponseType(typeof(UserProfileDto), 200)]
		[ProducesResponseType(typeof(UserProfileDto), 201)]
		[ProducesResponseType(typeof(System.Web.Http.HttpError), 400)]
		public async Task<IActionResult> Put(
			string id,
			UserCreateUpdateContext context,
			CancellationToken cancellationToken)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));

			var userName = Uri.UnescapeDataString(id);

			// The route user name must equal the body's UserName; a mismatch counts as changing a
			// read-only member and fails with 400 before the service is called.
			if (userName != context.UserName)
			{
				ModelState.AddReadOnlyMemberModelError(() => context.UserName);
				return BadRequest(ModelState);
			}

			// isNew is computed before the service call, so it reflects the request rather than
			// the saved profile.
			var isNew = context.UserName.IsNullOrEmpty();
			UserProfile userProfile;

			try
			{
				userProfile = await userService.UpdateOrCreate(Principal, context, cancellationToken);
			}
			catch (ValidationException exception)
			{
				ModelState.AddModelErrors(nameof(context), exception);
				return BadRequest(ModelState);
			}

			var profileDto = UserProfileDto.Create(userProfile);

			// Only the isNew case gets a 201 with a Location URL; otherwise the updated profile
			// comes back with 200.
			if (isNew)
				return Created(GetResourceUrl(userProfile), profileDto);

			return Ok(profileDto);
		}
		
		[HttpDelete("{id}")]
		[ProducesResponseType(typeof(UserProfileDto), 200)]
		[ProducesResponseType(404)]
		public async Task<IActionResult> Delete(
			string id,
			CancellationToken cancellationToken)
		{
			var userName = Uri.UnescapeDataString(id);
			// The deleted profile is echoed in the response body, and a null result means nothing
			// matched, which gives a 404.
			var user = await userService.DeleteByUserName(Principal, userName, cancellationToken);

			if (user != null)
			{
				return Ok(UserProfileDto.Create(user));
			}

			return NotFound();
		}

		/// <summary>
		/// Builds the URL of this controller's Get action from the resource's id and throws on a
		/// null resource.
		/// </summary>
		private string GetResourceUrl(UserProfile resource)
		{
			if (resource == null)
				throw new ArgumentNullException(nameof(resource));

			return Url.Action("Get", new { id = resource.GetId() });
		}
	}
}
