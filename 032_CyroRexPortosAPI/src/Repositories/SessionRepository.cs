/*
 * Stores Session models as SessionDto documents in MongoDB for ISessionStorage, looking them up by
 * id or by the user and device names inside Identity. The bulk deletes raise DataStoreChanged only
 * when at least one document was removed. SessionDto and SessionRefreshTokenDto convert in both
 * directions between the models and the stored shape, and IP addresses are kept as strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;
using MongoDB.Driver;
using CyroRex.Common.Extensions;
using CyroRex.Data.MongoDB;
using CyroRex.Data.MongoDB.Helpers;
using CyroRex.Data.Storage;
using CyroRex.mPOS.API.Infrastructure.DTOs;
using CyroRex.mPOS.API.Infrastructure.Models;
using CyroRex.mPOS.API.Infrastructure.Services;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Extensions;


namespace CyroRex.Portos.API.Repositories
{
	public sealed class SessionRepository : MongoRepositoryBase<Session, SessionDto>, ISessionStorage
	{
		public SessionRepository(string connectionString, 
								 string collectionName, 
								 IQueryableTypePairMappingProvider<Session, SessionDto> mappingProvider)
			: base(connectionString, collectionName, mappingProvider)
		{

		}


		protected override void Initialize()
		{
			BsonClassMapHelper.RegisterClassMapIfMissing<SessionDto>(cm =>
			{
				cm.AutoMap();

				// Don't fail if `RefreshTokens` are not specified in the Json document.
				var refreshTokensMemberMap = cm.GetMemberMap(m => m.RefreshTokens);
				// Such documents deserialize with RefreshTokens set to null, which ToModel turns
				// into an empty token list.
				refreshTokensMemberMap.SetIsRequired(false);

				// Use string notation (unlike ObjectId) when storing values of `SessionDto.SessionId` property in database.
				var idMemberMap = cm.MapIdMember(m => m.SessionId);
				// Ids stay readable strings such as session tokens, rather than being converted to
				// ObjectId.
				idMemberMap.SetSerializer(new StringSerializer(BsonType.String));
			});
		}


		public Task<long> Count(CancellationToken cancellationToken) 
			=> CountInternalAsync(cancellationToken);

		public Task<Session[]> GetAll(CancellationToken cancellationToken)
			=> FindAllInternalAsync(cancellationToken);

		public Task<Session> Get(string userName, string deviceName, CancellationToken cancellationToken)
		{
			var filterBuilder = Builders<SessionDto>.Filter;
			// Both conditions must hold. A session stored under the same user on another device
			// does not match.
			var filter = filterBuilder.Eq(s => s.Identity.UserName, userName)
				& filterBuilder.Eq(s => s.Identity.DeviceName, deviceName);

			// If several sessions share the pair, only the first one found is returned.
			return FirstOrDefaultInternalAsync(filter, cancellationToken);
		}

		public Task<Session> GetById(string sessionId, CancellationToken cancellationToken)
			=> FindByIdInternalAsync(sessionId, cancellationToken);

		public Task<Session[]> GetAllByUserName(string userName, CancellationToken cancellationToken)
		{
			return FindInternalAsync(s => s.Identity.UserName == userName, cancellationToken);
		}

		public Task<Session[]> GetAllByDeviceName(string deviceName, CancellationToken cancellationToken)
		{
			var filter = Builders<SessionDto>.Filter.Eq(s => s.Identity.DeviceName, deviceName);
			return FindInternalAsync(filter, cancellationToken);
		}


		public Task<Session> UpdateOrInsert(Session session, CancellationToken cancellationToken)
			=> SaveInternalAsync(session, cancellationToken);

		public Task<Session> RemoveById(string sessionId, CancellationToken cancellationToken)
			=> DeleteByIdInternalAsync(sessionId, cancellationToken);


		public async Task<bool> Contains(string sessionId, CancellationToken cancellationToken)
		{
			// Existence is checked by loading the whole document, so the result is false only when
			// no session has that id.
			var session = await FindByIdInternalAsync(sessionId, cancellationToken);
			return session != null;
		}

		public async Task RemoveAllByDevice(string deviceName, CancellationToken cancellationToken)
		{
			var filter = Builders<SessionDto>.Filter.Eq(s => s.Identity.DeviceName, deviceName);
			var result = await DeleteInternalAsync(filter, cancellationToken);

			// One event covers the whole batch, and none is raised when nothing matched the
			// device.
			if (result.DeletedCount > 0)
			{
				RaiseDataStoreChanged(new DataStoreChangedEventArgs(DataStoreChangeAction.Remove, typeof(Session)));
			} 
		}

		public async Task RemoveAll(CancellationToken cancellationToken)
		{
			var result = await DeleteAllInternalAsync(cancellationToken);
			// As in RemoveAllByDevice, an empty collection raises no change event.
			if (result.DeletedCount > 0)
			{
				RaiseDataStoreChanged(new DataStoreChangedEventArgs(DataStoreChangeAction.Remove, typeof(Session)));
			}
		}
	}


	public sealed class SessionRefreshTokenDto
	{
		public string Value { get; set; }
		public DateTime CreatedAt { get; set; }
		public DateTime ExpiresAt { get; set; }
		public string IPAddress { get; set; }

		public SessionRefreshTokenDto(SessionRefreshToken token)
		{	
			if (token == null)
				throw new ArgumentNullException(nameof(token));

			Value = token.Value;
			CreatedAt = token.CreatedAt;
			ExpiresAt = token.ExpiresAt;
			// A token without an address is stored with IPAddress null.
			IPAddress = token.IPAddress?.ToString();
		}

		public SessionRefreshToken ToModel()
		{
			var ipAddress = !string.IsNullOrEmpty(IPAddress) ? System.Net.IPAddress.Parse(IPAddress) : null;
			return new SessionRefreshToken(Value, CreatedAt, ExpiresAt, ipAddress);
		}
	}

	public sealed class SessionDto : VersionableObjectDto
	{
		/// <summary>
		/// The MongoDB id mapping for this property is set explicitly in
		/// SessionRepository.Initialize.
		/// </summary>
		[Key]
		public string SessionId { get; set; }

		public SessionIdentityDto Identity { get; set; } 

		public List<SessionRefreshTokenDto> RefreshTokens { get; set; }

		public DateTime? StartedAt { get; set; }
		public DateTime? ExpiresAt { get; set; }
		public DateTime? LastAccessAt { get; set; }


		public Session ToModel()
		{		
			var identity = Identity?.ToModel();
			// The token conversion is deferred, so stored tokens are parsed only when the Session
			// enumerates them.
			var refreshTokenModels = RefreshTokens?.Select(i => i.ToModel()) ?? Enumerable.Empty<SessionRefreshToken>();

			return new Session(SessionId, identity, refreshTokenModels)	
			{
				StartedAt = StartedAt,
				ExpiresAt = ExpiresAt,
				LastAccessAt = LastAccessAt,
			};
		}

		public static SessionDto Create(Session session)
		{
			if (session == null)
				throw new ArgumentNullException(nameof(session));

			var identity = session.Identity.IfNotNull(SessionIdentityDto.Create);
			// session.RefreshTokens must not be null, or Select throws ArgumentNullException. The
			// tokens are copied into a new list.
			var refreshTokens = session.RefreshTokens
									   .Select(i => new SessionRefreshTokenDto(i))
									   .ToList();
			
			var result = new SessionDto()
			{
				SessionId = session.SessionId,

				RefreshTokens = refreshTokens,
				Identity = identity,

				StartedAt = session.StartedAt,
				ExpiresAt = session.ExpiresAt,
				LastAccessAt = session.LastAccessAt
			};
			// The version is applied after all other properties have been set.
			result.SetVersionFrom(session);
			return result;
		}
	}
}
