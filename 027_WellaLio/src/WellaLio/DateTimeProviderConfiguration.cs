using System.Runtime.CompilerServices;
using System.Text;
using Annotations;

namespace WellaLio;

/// <summary>
/// Represents a date and time provider configuration for garleLia.
/// </summary>
public sealed record DateTimeProviderConfiguration : IDeepCloneable<DateTimeProviderConfiguration>
{
	/// <summary>
	/// Record equality compares these four fields, so configurations with the same flag and spans
	/// are equal.
	/// </summary>
	private readonly bool _validateTime;
	private readonly TimeSpan _timeShiftThreshold;
	private readonly TimeSpan _serverTimeThreshold;
	private readonly TimeSpan _requestTimeout;

	/// <summary>
	/// Gets the default value indicating whether the current application should validate current local time.
	/// </summary>
	public static bool DefaultValidateTime => true;

	/// <summary>
	/// Gets the default value for the maximum allowable time shift between monotonic time and real time.
	/// This property can be used to verify that the difference between real time and monotonic time is still valid.
	/// </summary>
	public static TimeSpan DefaultTimeShiftThreshold => TimeSpan.FromSeconds(1);

	/// <summary>
	/// Gets the default value for the maximum allowed difference between local time and server time.
	/// If the local time significantly deviates from the garleLia server time, an exception is thrown.
	/// </summary>
	public static TimeSpan DefaultServerTimeThreshold => TimeSpan.FromSeconds(3600);

	/// <summary>
	/// Gets the default value for the server time request timeout.
	/// If the time request does not complete within the specified timeout, an exception is thrown.
	/// </summary>
	public static TimeSpan DefaultRequestTimeout => TimeSpan.FromSeconds(5);

	/// <summary>
	/// Initializes a new instance of the <see cref="DateTimeProviderConfiguration"/> class.
	/// </summary>
	public DateTimeProviderConfiguration()
	{
		// Defaults are validation on, a 1 s monotonic drift, a 3600 s (one hour) server deviation
		// and a 5 s request timeout. They go through the init setters, so they pass the same range
		// checks as user values.
		ValidateTime = DefaultValidateTime;
		TimeShiftThreshold = DefaultTimeShiftThreshold;
		ServerTimeThreshold = DefaultServerTimeThreshold;
		RequestTimeout = DefaultRequestTimeout;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="DateTimeProviderConfiguration"/> class.
	/// </summary>
	/// <param name="configuration">An instance of <see cref="DateTimeProviderConfiguration"/> to copy the values from.</param>
	public DateTimeProviderConfiguration(DateTimeProviderConfiguration configuration)
	{
		if (configuration == null)
			throw new ArgumentNullException(nameof(configuration));

		// A bool and TimeSpans are value types, so this copy shares nothing with the source. The
		// setters run their checks again, and values taken from an existing instance have already
		// passed them.
		ValidateTime = configuration.ValidateTime;
		TimeShiftThreshold = configuration.TimeShiftThreshold;
		ServerTimeThreshold = configuration.ServerTimeThreshold;
		RequestTimeout = configuration.RequestTimeout;
	}

	/// <summary>
	/// Gets a value indicating whether the current application should validate current local time.
	/// </summary>
	/// <value>
	/// <see langword="true"/> to validate local time; otherwise, <see langword="false"/>.
	/// </value>
	public bool ValidateTime
	{
		get => _validateTime;
		init
		{
			// Any value is accepted; the thresholds below are stored and checked regardless of
			// this flag.
			_validateTime = value;
		}
	}

	/// <summary>
	/// Gets the maximum allowable time shift between monotonic time and real time.
	/// This property can be used to verify that the difference between real time and monotonic time is still valid.
	/// </summary>
	/// <value>
	/// A <see cref="TimeSpan"/> representing the maximum allowable time shift.
	/// </value>
	public TimeSpan TimeShiftThreshold
	{
		get => _timeShiftThreshold;
		init
		{
			// A span that fails IsPositive throws ArgumentOutOfRangeException, so a bad value in
			// an object initializer fails at construction. The same rule guards the server
			// threshold and the request timeout.
			if (!value.IsPositive())
				throw new ArgumentOutOfRangeException(nameof(value));

			_timeShiftThreshold = value;
		}
	}

	/// <summary>
	/// Gets the maximum allowed difference between local time and server time.
	/// If the local time significantly deviates from the garleLia server time, an exception is thrown.
	/// </summary>
	/// <value>
	/// A <see cref="TimeSpan"/> representing the maximum allowed time difference between the local time 
	/// and garleLia server time.
	/// </value>
	public TimeSpan ServerTimeThreshold
	{
		get => _serverTimeThreshold;
		init
		{
			if (!value.IsPositive())
				throw new ArgumentOutOfRangeException(nameof(value));

			_serverTimeThreshold = value;
		}
	}

	/// <summary>
	/// Gets the server time request timeout.
	/// If the time request does not complete within the specified timeout, an exception is thrown.
	/// </summary>
	/// <value>
	/// A <see cref="TimeSpan"/> representing the maximum allowed time required to request the server time.
	/// </value>
	public TimeSpan RequestTimeout
	{
		get => _requestTimeout;
		init
		{
			if (!value.IsPositive())
				throw new ArgumentOutOfRangeException(nameof(value));

			_requestTimeout = value;
		}
	}

	/// <summary>
	/// Indicates whether the current <see cref="DateTimeProviderConfiguration"/> instance is equal to another <see cref="DateTimeProviderConfiguration"/> instance.
	/// </summary>
	/// <param name="first">An instance of the first <see cref="DateTimeProviderConfiguration"/> object to compare.</param>
	/// <param name="second">An instance of the second <see cref="DateTimeProviderConfiguration"/> object to compare with the first instance.</param>
	/// <returns>
	/// <see langword="true"/> if the two instances are equal; otherwise, <see langword="false"/>.
	/// </returns>
	public static bool Equals(DateTimeProviderConfiguration? first, DateTimeProviderConfiguration? second)
	{
		if (ReferenceEquals(first, second))
		{
			return true;
		}

		if (first is null || second is null)
		{
			return false;
		}

		// Both are non-null here, so the synthesized record equality decides.
		return first.Equals(second);
	}

	/// <inheritdoc />
	public DateTimeProviderConfiguration DeepClone()
	{
		return new DateTimeProviderConfiguration(this);
	}

	/// <inheritdoc />
	object IDeepCloneable.DeepClone()
	{
		return DeepClone();
	}

	/// <inheritdoc />
	public override string ToString()
	{
		var resultBuilder = new StringBuilder();

		resultBuilder.Append("DateTimeProviderConfiguration { ");
		// PrintMembers always returns true, so a space always precedes the closing brace.
		if (PrintMembers(resultBuilder))
		{
			resultBuilder.Append(' ');
		}

		resultBuilder.Append('}');

		return resultBuilder.ToString();
	}

	private bool PrintMembers(StringBuilder s)
	{
		RuntimeHelpers.EnsureSufficientExecutionStack();

		s.Append("ValidateTime = ");
		// With the defaults this prints "DateTimeProviderConfiguration { ValidateTime = True,
		// TimeShiftThreshold = 00:00:01, ServerTimeThreshold = 01:00:00, RequestTimeout = 00:00:05
		// }", because TimeSpan.ToString() uses the constant "c" format.
		s.Append(ValidateTime.ToString());
		s.Append(", TimeShiftThreshold = ");
		s.Append(TimeShiftThreshold.ToString());
		s.Append(", ServerTimeThreshold = ");
		s.Append(ServerTimeThreshold.ToString());
		s.Append(", RequestTimeout = ");
		s.Append(RequestTimeout.ToString());

		return true;
	}
}
