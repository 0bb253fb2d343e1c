/*
 * Merges each pair of "X.Value" and "X.HasValue" parameters in an operation into one optional,
 * nullable parameter named "X".
 */
using System;
using System.Linq;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace WellaLio.API.Swagger;

/// <summary>
/// Filter for <see cref="Optional{T}"/> operations.
/// </summary>
public sealed class OptionalOperationFilter: IOperationFilter
{
	#region Public methods

	/// <inheritdoc />
	public void Apply(OpenApiOperation operation, OperationFilterContext context)
	{
		if (operation == null || operation.Parameters == null) return;
		// Iterates over a copy because matched ".HasValue" parameters are removed from the list
		// inside the loop.
		foreach(OpenApiParameter parameter in operation.Parameters.ToArray())
		{
			if (parameter.Name.EndsWith(".Value", StringComparison.InvariantCulture))
			{
				// Drops the six characters of ".Value", so "filter.Value" becomes "filter". A
				// ".Value" parameter with no ".HasValue" partner is left unchanged.
				string parameterName = parameter.Name[..^6];
				OpenApiParameter? existingParameter = operation.Parameters.FirstOrDefault(i => i.Name == parameterName + ".HasValue");
				if (existingParameter != null)
				{
					parameter.Name = parameterName;
					parameter.Required = false;
					parameter.Schema.Nullable = true;
					_ = operation.Parameters.Remove(existingParameter);
				}
			}
		}
	}

	#endregion
}
