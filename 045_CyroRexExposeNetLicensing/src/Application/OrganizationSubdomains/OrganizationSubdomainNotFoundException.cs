using System;
using System.Runtime.Serialization;

namespace CyroRex.Expose.Net.Licensing.Application.OrganizationSubdomains;

/// <summary>
/// Exception that is thrown when an organization subdomain is not found.
/// </summary>
[Serializable]
public class OrganizationSubdomainNotFoundException : Exception
{
	/// <summary>
	/// Initializes a new instance of the <see cref="OrganizationSubdomainNotFoundException"/> class.
	/// </summary>
	public OrganizationSubdomainNotFoundException()
		: this(subdomainName: null, CreateDefaultMessage())
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="OrganizationSubdomainNotFoundException"/> class.
	/// </summary>
	/// <param name="message">The message.</param>
	public OrganizationSubdomainNotFoundException(string message)
		: this(subdomainName: null, message)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="OrganizationSubdomainNotFoundException"/> class.
	/// </summary>
	/// <param name="subdomainName">The name of the organization subdomain.</param>
	/// <param name="message">The message.</param>
	public OrganizationSubdomainNotFoundException(string subdomainName, string message)
		: this(subdomainName, message, innerException: null)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="OrganizationSubdomainNotFoundException"/> class.
	/// </summary>
	/// <param name="message">The message.</param>
	/// <param name="innerException">The inner exception.</param>
	public OrganizationSubdomainNotFoundException(string message, Exception innerException)
		: this(subdomainName: null, message, innerException)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="OrganizationSubdomainNotFoundException"/> class.
	/// </summary>
	/// <param name="subdomainName">The name of the organization subdomain.</param>
	/// <param name="message">The message.</param>
	/// <param name="innerException">The inner exception.</param>
	public OrganizationSubdomainNotFoundException(string subdomainName, string message, Exception innerException)
		: base(message, innerException) 
		=> SubdomainName = subdomainName;

	/// <summary>
	/// Initializes a new instance of the <see cref="OrganizationSubdomainNotFoundException"/> class.
	/// </summary>
	/// <param name="info">The info.</param>
	/// <param name="context">The context.</param>
	protected OrganizationSubdomainNotFoundException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
		// Looks the value up by scanning the entries because GetObjectData adds SubdomainName only
		// when it is not null. A direct GetString would throw when the entry is absent; the scan
		// leaves the property null instead.
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			if (entry.Name == nameof(SubdomainName))
			{
				SubdomainName = (string)entry.Value;
			}
		}
	}

	/// <summary>
	/// Gets the name of the subdomain.
	/// </summary>
	/// <value>
	/// The name of the organization subdomain.
	/// </value>
	public string SubdomainName { get; }

	/// <summary>
	/// When overridden in a derived class, sets the <see cref="T:System.Runtime.Serialization.SerializationInfo" /> with information about the exception.
	/// </summary>
	/// <param name="info"></param>
	/// <param name="context"></param>
	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// The base data must be written first, because the matching serialization constructor
		// reads it through base(info, context) before looking for SubdomainName.
		base.GetObjectData(info, context);

		if (SubdomainName is not null)
		{
			info.AddValue(nameof(SubdomainName), SubdomainName);
		}
	}

	/// <summary>
	/// Creates the default message.
	/// </summary>
	/// <param name="subdomainName">The name of the organization subdomain.</param>
	/// <returns></returns>
	private static string CreateDefaultMessage(string subdomainName = null!)
	{
		// A null or empty name gives the generic message. Neither the parameterless constructor
		// nor the others pass a name here, so the generic text is the one used.
		if (string.IsNullOrEmpty(subdomainName))
		{
			return "Organization subdomain was not found.";
		}

		return $"Organization subdomain with name '{subdomainName}' was not found.";
	}
}
