/*
 * Stores devices in a MongoDB collection through the shared queryable repository base, with the
 * device Name mapped as the document id. The generic queries, counts and saves delegate to base
 * helpers. The typed getters build an equality filter on EnvName from the requested device type
 * through DeviceHelper, then convert each matching Device into the specific subtype with that
 * subtype's Create factory. Lookup, existence and delete by name all depend on Name being the id
 * member.
 */
using MongoDB.Driver;

using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Helpers;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.Data.MongoDB;
using CyroRex.Data.MongoDB.Helpers;

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    /// <summary>
    /// Represents a devices repository implemented with MongoDB.
    /// </summary>
    public sealed class DeviceRepository : QueryableMongoRepositoryBase<Device, DeviceDto>, IDeviceRepository
    {
        public DeviceRepository(string connectionString, string collectionName, IQueryableTypePairMappingProvider<Device, DeviceDto> mappingProvider)
            : base(connectionString, collectionName, mappingProvider)
        {
        }

        #region Initialization

        protected override void Initialize()
        {
            BsonClassMapHelper.RegisterClassMapIfMissing<DeviceDto>(cm =>
            {
                cm.AutoMap();

                // Name becomes the _id, so device names are unique in the collection; no id
                // generator is set, so Name must be filled in before insert.
                cm.SetIdMember(cm.GetMemberMap(x => x.Name));
            });
        }

        #endregion

        #region IDeviceRepository

        public Task<Device[]> GetAll(CancellationToken cancellationToken)
        {
            return this.FindAllInternalAsync(cancellationToken);
        }

        public Task<IQueryResult<Device>> GetAll(DeviceQuery query, CancellationToken cancellationToken)
        {
            return this.FindInternalAsync(query, cancellationToken);
        }

        public Task<long> Count(CancellationToken cancellationToken)
        {
            return this.CountInternalAsync(cancellationToken);
        }

        public async Task<long> Count(DeviceQueryFilter filter, CancellationToken cancellationToken)
        {
            var options = new CyroRex.NData.CountOptions<Device>()
            {
                Filter = filter
            };

            var result = await this.CountInternalAsync(options, cancellationToken);

            return result.Count;
        }

        /// <summary>
        /// Maps the CLR device type to its stored EnvName, so GetFilterByType&lt;PDADevice&gt;()
        /// matches only documents whose EnvName equals DeviceHelper's value for PDADevice.
        /// </summary>
        private FilterDefinition<DeviceDto> GetFilterByType<TDevice>()
        {
            var type = typeof(TDevice);

            var envName = DeviceHelper.GetEnvName(type);

            // A type that DeviceHelper does not recognize yields the default value and is rejected
            // with ArgumentException instead of building a filter that matches nothing.
            if (envName == default)
                throw new ArgumentException($"Unknown device type '{type.Name}'.");

            return Builders<DeviceDto>.Filter.Eq(i => i.EnvName, envName);
        }

        /// <summary>
        /// Each typed getter follows the same order: check cancellation, build the type filter
        /// (which may throw for an unknown type), query, then convert the results; no matches gives
        /// an empty array.
        /// </summary>
        public async Task<CashRegisterDevice[]> GetCashRegisterDevices(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var filter = this.GetFilterByType<CashRegisterDevice>();

            var entities = await this.FindInternalAsync(filter, cancellationToken);

            // Each stored Device is wrapped by the subtype's Create factory, so the array holds
            // one CashRegisterDevice per matching document.
            return entities.Select(CashRegisterDevice.Create).ToArray();
        }

        public async Task<PDADevice[]> GetPDADevices(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var filter = this.GetFilterByType<PDADevice>();

            var entities = await this.FindInternalAsync(filter, cancellationToken);

            return entities.Select(PDADevice.Create).ToArray();
        }

        public async Task<BackOfficeDevice[]> GetBackOfficeDevices(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var filter = this.GetFilterByType<BackOfficeDevice>();

            var entities = await this.FindInternalAsync(filter, cancellationToken);

            return entities.Select(BackOfficeDevice.Create).ToArray();
        }

        public async Task<ToolDevice[]> GetToolDevices(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var filter = this.GetFilterByType<ToolDevice>();

            var entities = await this.FindInternalAsync(filter, cancellationToken);

            return entities.Select(ToolDevice.Create).ToArray();
        }

        public Task<Device> GetByName(string name, CancellationToken cancellationToken)
        {
            // Because Name is the id, at most one document can match, so FirstOrDefault returns
            // that device or null.
            return this.FirstOrDefaultInternalAsync(m => (m.Name == name), cancellationToken);
        }

        public Task<bool> ExistsByName(string name, CancellationToken cancellationToken)
        {
            return this.AnyInternalAsync(m => (m.Name == name), cancellationToken);
        }

        public Task<Device> Create(Device device, CancellationToken cancellationToken)
        {
            return this.InsertInternalAsync(device, cancellationToken);
        }

        public Task<Device> UpdateOrCreate(Device device, CancellationToken cancellationToken)
        {
            return this.SaveInternalAsync(device, cancellationToken);
        }

        public Task<Device> DeleteByName(string name, CancellationToken cancellationToken)
        {
            // Passing the name to the delete-by-id helper works only because Name is mapped as the
            // id member in Initialize.
            return this.DeleteByIdInternalAsync(name, cancellationToken);
        }

        #endregion
    }
}
