using System;
using System.Linq;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace WellaLio.API.Swagger;

/// <summary>
/// Removes the version parameter from all Operations
/// </summary>
/// <remarks>
/// You should only need to remove the version parameter- setting the Default Value and Constraints is automatic
/// if you are using Swashbuckle.AspNetCore.SwaggerGen and Microsoft.AspNetCore.Mvc.Versioning
///
/// The [FromRoute] API Parameter should also be removed, as this is a Documentation-Time only aspect.
/// </remarks>
public class RemoveVersionParameters : IOperationFilter
{
	#region Public methods

	public void Apply(OpenApiOperation operation, OperationFilterContext context)
	{
		// Single throws when no "version" parameter exists or there are several, so this filter
		// fits only operations whose route declares exactly one.
		if (operation is null) throw new ArgumentNullException(nameof(operation));

		// Remove the "version" parameter that
		// Microsoft.AspNetCore.Mvc.Versioning adds.

		OpenApiParameter parameter = operation.Parameters.Single(p => p.Name == "version");
		// The route value is still bound at runtime; only the documented parameter goes.
		_ = operation.Parameters.Remove(parameter);
	}

	#endregion
}
