/*
 * Declares a parameterless delegate that returns an IChangeToken when called.
 */
using Microsoft.Extensions.Primitives;

namespace WellaLio.Application.Services
{
	internal delegate IChangeToken ExpirationTokenProducer();
}
