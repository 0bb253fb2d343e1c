using System;
using System.Collections.Generic;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace WellaLio.API.Swagger;

/// <summary>
/// Sets the version in all paths if using a URL segment versioning
/// </summary>
/// <remarks>
/// NOTE: Requires that you set a placeholder '{version}' in your Controller's Route Templates.
/// </remarks>
public class SetVersionInPaths : IDocumentFilter
{
	#region Public methods

	public void Apply(OpenApiDocument swaggerDoc, DocumentFilterContext context)
	{
		if (swaggerDoc is null) throw new ArgumentNullException(nameof(swaggerDoc));

		// A new collection is built because keys cannot be renamed in place while enumerating the
		// paths.
		OpenApiPaths paths = new();
		foreach(KeyValuePair<string, OpenApiPathItem> path in swaggerDoc.Paths)
		{
			// Path = /api/v{version}/accounts   =>   /api/v1.0/accounts
			paths.Add(path.Key.Replace("v{version}", swaggerDoc.Info.Version, StringComparison.Ordinal), path.Value);
		}
		// Two templates that become the same after replacement would make Add throw above.
		swaggerDoc.Paths = paths;
	}

	#endregion
}
