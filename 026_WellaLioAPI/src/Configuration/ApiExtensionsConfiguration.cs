/*
 * Keeps an extension's settings as raw JSON properties plus an enabled flag, and turns them into
 * typed option objects on demand by deserializing the captured properties again with a stored
 * serializer. A case-insensitive dictionary maps extension names to these entries and deep-clones
 * them. Conversion needs that serializer: an instance built without one cannot deserialize, and
 * the conversion methods then throw InvalidOperationException.
 */
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json.Linq;

namespace WellaLio.API.Configuration;

public class ApiExtensionOptionsDto : IDeepCloneable<ApiExtensionOptionsDto>
{
	/// <summary>
	/// Null when built through the protected constructor, in which case TryDeserialize reports
	/// failure.
	/// </summary>
	private Newtonsoft.Json.JsonSerializer _jsonSerializer;

	/// <summary>
	/// Collects every JSON property with no matching member; these properties are the only input
	/// for typed conversion.
	/// </summary>
	[Newtonsoft.Json.JsonExtensionData]
	public IDictionary<string, JToken> Extra { get; set; } = new System.Collections.Concurrent.ConcurrentDictionary<string, JToken>();

	protected ApiExtensionOptionsDto()
	{ }

	public ApiExtensionOptionsDto(Newtonsoft.Json.JsonSerializer jsonSerializer)
	{
		Guard.IsNotNull(jsonSerializer, nameof(jsonSerializer));
		_jsonSerializer = jsonSerializer;
	}

	public ApiExtensionOptionsDto(ApiExtensionOptionsDto dto)
	{
		Guard.IsNotNull(dto, nameof(dto));
		_jsonSerializer = dto._jsonSerializer;
		IsEnabled = dto.IsEnabled;
		// Tokens are deep-cloned into a plain Dictionary, so the copy can change without touching
		// the source.
		Extra = dto.Extra.ToDictionary(i => i.Key, i => i.Value.DeepClone());
	}

	public bool IsEnabled { get; set; }

	/// <summary>
	/// Tries in order: return this if it already is a T, call the factory, else deserialize Extra
	/// into T. A factory result is returned as is, without the serializer or flag copy.
	/// </summary>
	public T? ToApiExtensionOptionsDto<T>(Func<ApiExtensionOptionsDto, T>? optionsFactory = null) where T : ApiExtensionOptionsDto, new()
	{
		if (this is T optionsDto) {
			return optionsDto;
		}

		if (optionsFactory != null) {
			return optionsFactory(this);
		}

		if (TryDeserialize(typeof(T), out var obj)) {
			T options = (T)obj;
			// IsEnabled is read into its own property rather than Extra, so it and the serializer
			// are copied across to let the result convert again.
			if (options is ApiExtensionOptionsDto { } apiExtensionOptions) {
				apiExtensionOptions._jsonSerializer = _jsonSerializer;
			}
			if (options is ApiExtensionOptionsDto { } commonExtensionOptions) {
				commonExtensionOptions.IsEnabled = IsEnabled;
			}

			return options;
		}

		throw new System.InvalidOperationException();
	}

	public ApiExtensionOptionsDto? ToApiExtensionOptionsDto(System.Type type,
		Func<ApiExtensionOptionsDto, ApiExtensionOptionsDto>? optionsFactory = null)
	{
		// Rejects any type outside the ApiExtensionOptionsDto hierarchy before any conversion is
		// tried.
		if (!type.IsAssignableTo(typeof(ApiExtensionOptionsDto))) {
			throw new System.InvalidOperationException($"Type {type} is not assignable to {typeof(ApiExtensionOptionsDto)}");
		}

		// Example: a subclass instance asked for ApiExtensionOptionsDto is returned unchanged.
		if (GetType().IsAssignableTo(type)) {
			return this;
		}

		if (optionsFactory is not null) {
			return optionsFactory(this);
		}

		if (TryDeserialize(type, out var obj)) {
			var options = (ApiExtensionOptionsDto)obj;
			if (options is ApiExtensionOptionsDto apiExtensionOptions) {
				apiExtensionOptions._jsonSerializer = _jsonSerializer;
			}
			if (options is ApiExtensionOptionsDto commonExtensionOptions) {
				commonExtensionOptions.IsEnabled = IsEnabled;
			}

			return options;
		}

		throw new System.InvalidOperationException();
	}

	/// <summary>
	/// Unlike the DTO conversions there is no self or factory shortcut; only IsEnabled is carried
	/// over after deserializing.
	/// </summary>
	public T? ToApiExtensionOptions<T>() where T : class, IApiExtensionOptions, new()
	{
		if (TryDeserialize(typeof(T), out object obj)) {
			T options = (T)obj;
			if (options is IApiExtensionOptions apiExtensionOptions) {
				apiExtensionOptions.IsEnabled = IsEnabled;
			}

			return options;
		}

		throw new System.InvalidOperationException();
	}

	private bool TryDeserialize(System.Type objectType, out object? result)
	{
		// Without a serializer nothing can be converted; every caller turns this false into
		// InvalidOperationException.
		if (_jsonSerializer == null) {
			result = null;
			return false;
		}

		// Extra is rebuilt as one JSON object so the serializer reads it as a whole target object,
		// e.g. {"Port": 80} fills a Port member.
		var jObject = new JObject();
		foreach (var extra in Extra) {
			jObject[extra.Key] = extra.Value;
		}

		using var jsonReader = jObject.CreateReader();

		result = _jsonSerializer.Deserialize(jsonReader, objectType);
		return true;
	}

	public virtual ApiExtensionOptionsDto DeepClone() => new ApiExtensionOptionsDto(this);
	object IDeepCloneable.DeepClone() => DeepClone();

}

public sealed class ApiExtensionsConfigurationDto : Dictionary<string, ApiExtensionOptionsDto>, IDeepCloneable<ApiExtensionsConfigurationDto>
{
	/// <summary>
	/// Keys compare ignoring case, so "Foo" and "foo" name the same extension.
	/// </summary>
	public ApiExtensionsConfigurationDto() : base(System.Collections.Immutable.ImmutableDictionary<string, ApiExtensionOptionsDto>.Empty, StringComparer.OrdinalIgnoreCase)
	{ }

	public ApiExtensionsConfigurationDto(ApiExtensionsConfigurationDto dto) : base(StringComparer.OrdinalIgnoreCase)
	{
		Guard.IsNotNull(dto, nameof(dto));
		foreach (var dtoEntry in dto) {
			// Each entry is deep-cloned, so the copy owns independent option objects.
			Add(dtoEntry.Key, dtoEntry.Value.DeepClone());
		}
	}

	/// <summary>
	/// Returns null instead of throwing for an unknown name; lookup ignores case.
	/// </summary>
	public ApiExtensionOptionsDto? Find(string key) 
		=> TryGetValue(key, out var extensionOptions) ? extensionOptions : null;

	public ApiExtensionsConfigurationDto DeepClone() => new ApiExtensionsConfigurationDto(this);
	object IDeepCloneable.DeepClone() => DeepClone();
}
