using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Security;
using Microsoft.AspNetCore.Http;
using CyroRex.mPOS.Licence.Services;

namespace Microsoft.Extensions.DependencyInjection
{
	public class LicenceOptions
	{
		private readonly List<PathString> whitelistedRequestPaths;

		/// <summary>
		/// Starts with no whitelisted paths, so every /api request is checked until paths are
		/// added.
		/// </summary>
		public LicenceOptions()
		{
			whitelistedRequestPaths = new List<PathString>();
		}

		/// <summary>
		/// Path to mPOS licence file.
		/// </summary>
		[Required]
		public string LicenceFilePath { get; set; }

		/// <summary>
		/// Secret key to mPOS licence file.
		/// </summary>
		[Required]
		public SecureString LicenceSecret { get; set; }

		/// <summary>
		/// The certificate ID manager configured for the system on which the current process is executing. 
		/// </summary>
		[Required]
		public ICertificateIdManager CertificateIdManager { get; set; }


		/// <summary>
		/// Allows passes request through licence check.
		/// </summary>
		public LicenceOptions WhitelistRequestPath(params PathString[] paths)
		{
			// Duplicates are kept as given; a null array throws ArgumentNullException.
			whitelistedRequestPaths.AddRange(paths);
			// Returns this instance so calls can be chained.
			return this;
		}

		/// <summary>
		/// Collection of request paths, that can be performed dispite the licence expiration.
		/// </summary>
		public IList<PathString> WhitelistedRequestPaths => whitelistedRequestPaths;
	}
}
