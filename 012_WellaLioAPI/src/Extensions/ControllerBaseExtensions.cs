/*
 * Adds model-state errors to a controller for a member picked by a lambda, so that the error key
 * matches the JSON name the client sent. Each overload turns the lambda into a member path and
 * reads the request's Newtonsoft serializer settings. It then joins the resolved names into a
 * dotted key before adding the message or the exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using WellaLio.API.Helpers;

namespace WellaLio.API.Extensions;

public static class ControllerBaseExtensions
{
	public static void AddModelError<TModel>(this ControllerBase controller, Expression<Func<TModel, object?>> expression, string errorMessage)
	{
		if (controller is null) throw new ArgumentNullException(nameof(controller));

		IReadOnlyList<MemberInfo> memberPath = MemberPath.Get<TModel>(expression!);
		JsonSerializerSettings jsonSerializerSettings = controller.GetJsonSerializerSettings();
		string key = GetModelErrorKey(memberPath, jsonSerializerSettings);
		controller.ModelState.AddModelError(key, errorMessage);
	}

	public static void AddModelError<TModel>(this ControllerBase controller, Expression<Func<TModel, object?>> expression, Exception exception)
	{
		if (controller is null) throw new ArgumentNullException(nameof(controller));

		IReadOnlyList<MemberInfo> memberPath = MemberPath.Get<TModel>(expression!);
		JsonSerializerSettings jsonSerializerSettings = controller.GetJsonSerializerSettings();
		string key = GetModelErrorKey(memberPath, jsonSerializerSettings);
		ModelMetadata metadataForType = controller.MetadataProvider.GetMetadataForType(typeof(TModel));
		controller.ModelState.AddModelError(key, exception, metadataForType);
	}

	#region Private methods

	/// <summary>
	/// Example: the path [Address, Street] with a camel-case resolver gives "address.street". With
	/// a resolver not derived from DefaultContractResolver the names are kept, giving
	/// "Address.Street". An empty path, as from the lambda x =&gt; x, makes Aggregate throw because
	/// it has no seed.
	/// </summary>
	private static string GetModelErrorKey(IReadOnlyList<MemberInfo> memberPath, JsonSerializerSettings jsonSerializerSettings)
	{
		if (memberPath is null) throw new ArgumentNullException(nameof(memberPath));
		if (jsonSerializerSettings is null) throw new ArgumentNullException(nameof(jsonSerializerSettings));

		Func<string, string> getMemberName = x => x;
		if (jsonSerializerSettings.ContractResolver is Newtonsoft.Json.Serialization.DefaultContractResolver resolver)
		{
			getMemberName = resolver.GetResolvedPropertyName;
		}

		string key = memberPath
				.Select(i => getMemberName(i.Name))
				.Aggregate(ModelNames.CreatePropertyModelName);
		return key;
	}

	/// <summary>
	/// Reads the per-request options snapshot, so the controller's HttpContext must be set.
	/// </summary>
	private static JsonSerializerSettings GetJsonSerializerSettings(this ControllerBase self)
	{
		JsonSerializerSettings opts = self.HttpContext.RequestServices
			.GetRequiredService<IOptionsSnapshot<MvcNewtonsoftJsonOptions>>()
			.Value.SerializerSettings;
		return opts;
	}

	#endregion
}
