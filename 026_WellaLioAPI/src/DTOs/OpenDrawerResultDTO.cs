/*
 * Mirrors OpenDrawerResult for serialization, copying Opened both ways; Required.AllowNull makes
 * the JSON property mandatory but still allows a null value.
 */
namespace WellaLio.API.DTOs;

public sealed class OpenDrawerResultDTO
{
	public OpenDrawerResultDTO()
	{
	}

	public OpenDrawerResultDTO(OpenDrawerResult result)
	{
		if (result is null)
		{
			throw new ArgumentNullException(nameof(result));
		}

		this.Opened = result.Opened;
	}

	[JsonProperty(Required = Required.AllowNull)]
	public bool? Opened { get; set; }

	public OpenDrawerResult ToOpenDrawerResult()
	{
		return new OpenDrawerResult(this.Opened);
	}
}
