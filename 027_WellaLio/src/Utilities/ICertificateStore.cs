/*
 * Declares an async store of certificate records. It offers filtered and full listing, lookup by
 * ORPCode, and saving, and raises a CertificateChanged event that carries a record.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WellaLio;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Data.Records;

namespace Utilities
{
	internal interface ICertificateStore
	{
		event EventHandler<CertificateRecord> CertificateChanged;
		Task<IReadOnlyList<CertificateRecord>> FindCertificates(CertificateRecordFilter filter, CancellationToken cancellationToken);
		Task<IReadOnlyList<CertificateRecord>> GetCertificates(CancellationToken cancellationToken);
		/// <summary>
		/// The result type is nullable, so callers must handle a lookup that yields no record.
		/// </summary>
		Task<CertificateRecord?> FindCertificate(ORPCode orpCode, CancellationToken cancellationToken);
		Task SaveCertificate(CertificateRecord record, CancellationToken cancellationToken);
	}
}
