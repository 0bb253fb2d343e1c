/*
 * Mirrors PrintResult for serialization, copying Printed both ways; the JSON property must be
 * present but may be null, which gives a null Printed.
 */
namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class PrintResultDTO
{
	public PrintResultDTO()
	{
	}

	public PrintResultDTO(PrintResult printResult)
	{
		if (printResult is null)
		{
			throw new ArgumentNullException(nameof(printResult));
		}

		this.Printed = printResult.Printed;
	}

	[JsonProperty(Required = Required.AllowNull)]
	public bool? Printed { get; set; }

	public PrintResult ToPrintResult()
	{
		return new PrintResult(this.Printed);
	}
}
