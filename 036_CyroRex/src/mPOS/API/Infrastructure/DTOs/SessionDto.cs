/*
 * Maps a Session to a flat DTO and back. ToModel and Create copy the same id, identity and time
 * fields in both directions. Both convert the identity through SessionIdentityDto and copy version
 * data with SetVersionFrom. GetId exposes SessionId as the record's key.
 */
using System;

using CyroRex.Common.Extensions;
using CyroRex.mPOS.API.Infrastructure.Models;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Extensions;

namespace CyroRex.mPOS.API.Infrastructure.DTOs
{
    public sealed class SessionDto : VersionableModelDto
    {
        public string SessionId { get; set; }

        public SessionIdentityDto Identity { get; set; }

        public DateTime? StartedAt { get; set; }

        public DateTime? ExpiresAt { get; set; }

        public DateTime? LastAccessAt { get; set; }

        /// <inheritdoc />
        public override object GetId()
        {
            return this.SessionId;
        }

        public Session ToModel()
        {
            // A DTO without an identity produces a session whose identity is null.
            var identity = this.Identity?.ToModel();
            var session = new Session(this.SessionId, identity) {
                StartedAt = this.StartedAt,
                ExpiresAt = this.ExpiresAt,
                LastAccessAt = this.LastAccessAt
            };

            session.SetVersionFrom(this);
            return session;
        }

        public static SessionDto Create(Session session)
        {
            if (session == null) throw new ArgumentNullException(nameof(session));

            var identity = session.Identity.IfNotNull(SessionIdentityDto.Create);

            var dto = new SessionDto() {
                SessionId = session.SessionId,
                Identity = identity,
                StartedAt = session.StartedAt,
                ExpiresAt = session.ExpiresAt,
                LastAccessAt = session.LastAccessAt
            };

            dto.SetVersionFrom(session);
            return dto;
        }
    }
}
