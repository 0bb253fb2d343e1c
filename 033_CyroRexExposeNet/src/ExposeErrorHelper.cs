using System.Reflection;
using System.Runtime.Serialization;

namespace CyroRex.Expose.Net;

/// <summary>
/// Maps each ExposeError to its code name (the EnumMember value, e.g. "proxy.subdomainNotFound")
/// and numeric code, and back.
/// </summary>
public static class ExposeErrorHelper
{
	private static readonly IReadOnlyDictionary<ExposeError, ExposeErrorInfo> Infos =
		Enum.GetValues<ExposeError>().ToDictionary(e => e, e => new ExposeErrorInfo(GetName(e), (int)e));

	/// <summary>
	/// A value no member defines, such as one cast from an unknown number, gets its ToString text
	/// as name and its number as code.
	/// </summary>
	public static ExposeErrorInfo GetInfo(ExposeError error) =>
		Infos.TryGetValue(error, out var info) ? info : new ExposeErrorInfo(error.ToString(), (int)error);

	public static string ToString(ExposeError error) => GetInfo(error).Name;

	/// <summary>
	/// Linear scan using the code-name comparer. No match leaves Unspecified.
	/// </summary>
	public static bool TryParse(string? name, out ExposeError error)
	{
		foreach (var info in Infos)
		{
			if (ExposeErrorCodeName.Comparer.Equals(info.Value.Name, name))
			{
				error = info.Key;
				return true;
			}
		}

		error = ExposeError.Unspecified;
		return false;
	}

	/// <summary>
	/// A member without EnumMember keeps its C# name as code name.
	/// </summary>
	private static string GetName(ExposeError error) =>
		typeof(ExposeError).GetField(error.ToString())?.GetCustomAttribute<EnumMemberAttribute>()?.Value ?? error.ToString();
}
