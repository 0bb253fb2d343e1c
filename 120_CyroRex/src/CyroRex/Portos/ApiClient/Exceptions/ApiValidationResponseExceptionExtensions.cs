using System.Linq;

namespace CyroRex.Portos.ApiClient.Exceptions;

internal static class ApiValidationResponseExceptionExtensions
{
	/// <summary>
	/// The same validation failure with the messages of its validation errors as the exception's
	/// message, one per line, so that the message shown to the user says what was refused.
	/// </summary>
	public static ApiValidationResponseException FlattenMessage(this ApiValidationResponseException self)
	{
		if (self is null)
		{
			throw new ArgumentNullException(nameof(self));
		}

		var messages = self.ProblemDetails.Errors
			.Select(i => i.Message)
			.Where(i => !string.IsNullOrWhiteSpace(i))
			.ToList();

		if (messages.Count == 0)
		{
			return self;
		}

		return new ApiValidationResponseException(string.Join(Environment.NewLine, messages), self.ProblemDetails, self.HttpResponseMessage);
	}
}
