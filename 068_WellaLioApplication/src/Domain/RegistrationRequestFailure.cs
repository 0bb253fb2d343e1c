/*
 * Pairs a registration request with the GarleLiaRegistrationException it failed with. The
 * constructor requires both, and neither can change afterwards.
 */
using System;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;

namespace WellaLio.Application.Domain
{
	internal sealed class RegistrationRequestFailure
	{
		public RegistrationRequestFailure(
			RegistrationRequest request,
			GarleLiaRegistrationException failure)
		{
			Request = request ?? throw new ArgumentNullException(nameof(request));
			Failure = failure ?? throw new ArgumentNullException(nameof(failure));
		}

		public RegistrationRequest Request { get; }

		public GarleLiaRegistrationException Failure { get; }
	}
}
