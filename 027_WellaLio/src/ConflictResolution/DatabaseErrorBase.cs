/*
 * Holds a database error's code, extended code and optional message as read-only values for
 * subclasses; the two-argument constructor passes a null message to the three-argument one.
 */
namespace ConflictResolution;
internal abstract class DatabaseErrorBase
{
	readonly int _errorCode;
	readonly int _extendedErrorCode;
	readonly string? _message;

	public int ErrorCode => _errorCode;
	public int ExtendedErrorCode => _extendedErrorCode;
	public string? Message => _message;

	public DatabaseErrorBase(int errorCode, int extendedErrorCode)
		: this(errorCode, extendedErrorCode, message: null)
	{
	}

	/// <summary>
	/// Stores all three values as given, without checking them.
	/// </summary>
	public DatabaseErrorBase(int errorCode, int extendedErrorCode, string? message)
	{
		this._errorCode = errorCode;
		_extendedErrorCode = extendedErrorCode;
		this._message = message;
	}
}
