/*
 * Holds a fixed name and numeric code that only this assembly can create.
 */
namespace CyroRex.Expose.Net;

public sealed class ExposeErrorInfo
{
	internal ExposeErrorInfo(string name, int code)
	{
		Name = name;
		Code = code;
	}

	public string Name { get; }

	public int Code { get; }
}
