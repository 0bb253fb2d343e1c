/*
 * Exposes the subject's SID as a certificate id by delegating to the subject manager. Reads return
 * the current SID. Writes fetch the subject, overwrite its SID in place and save the whole subject
 * back, which makes every set a read-modify-write. The reload token is the subject manager's, so
 * watchers fire when the subject store reloads.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Primitives;
using CyroRex.mPOS.Licence.Services;

namespace CyroRex.Portos.API.Services
{
    internal sealed class SubjectCertificateIdManager : ICertificateIdManager, ICertificateIdProvider
    {
        private readonly ISubjectManager subjectManager;


        public SubjectCertificateIdManager(ISubjectManager subjectManager)
        {
            this.subjectManager = subjectManager ?? throw new ArgumentNullException(nameof(subjectManager));
        }

        public async Task<uint> GetCertificateIdAsync(CancellationToken cancellationToken)
        {
            var subject = await subjectManager.GetSubjectAsync(cancellationToken);
            uint sid = subject.SID;
            return sid;
        }

        public IChangeToken GetReloadToken()
        {
            return subjectManager.GetReloadToken();
        }

        public async Task SetCertificateIdAsync(uint certificateId, CancellationToken cancellationToken)
        {
            var subject = await subjectManager.GetSubjectAsync(cancellationToken);
            subject.SID = certificateId;
            await subjectManager.SetSubjectAsync(subject, cancellationToken);
        }
    }
}
