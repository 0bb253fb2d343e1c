using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal static class VersionableResourceExtensions
{
	/// <summary>
	/// A resource without an id has not been created on the server yet.
	/// </summary>
	public static bool IsNew(this VersionableResource self)
	{
		if (self is null)
		{
			throw new ArgumentNullException(nameof(self));
		}

		return !self.HasId(out _);
	}
}
