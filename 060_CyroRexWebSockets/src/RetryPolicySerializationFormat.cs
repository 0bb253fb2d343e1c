/*
 * Choices for serializing a retry policy: full or minimal, each strict or preferred.
 */
namespace CyroRex.WebSockets;

public enum RetryPolicySerializationFormat
{
	Full,
	Minimal,
	PreferFull,
	PreferMinimal,
}
