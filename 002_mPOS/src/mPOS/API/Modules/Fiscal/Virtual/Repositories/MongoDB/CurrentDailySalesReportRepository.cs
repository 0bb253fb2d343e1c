/*
 * Stores one in-progress daily sales report per virtual fiscal device in a MongoDB collection,
 * keyed by device name. Each operation wraps or unwraps the report in a
 * VirtualFiscalDailySalesReportDto. Initialize maps that DTO's Name as the document id, so reads,
 * deletes and saves all address a document by fiscal name.
 */
using System.Threading;
using System.Threading.Tasks;
using MongoDB.Driver;
using CyroRex.Data.MongoDB;
using CyroRex.Data.MongoDB.Helpers;
using CyroRex.Data.MongoDB.Mapping;
using CyroRex.mPOS.Fiscals.Virtual.Models.DTO;

namespace mPOS.API.Modules.Fiscal.Virtual.Repositories.MongoDB
{
    internal sealed class CurrentDailySalesReportRepository : MongoRepositoryBase<VirtualFiscalDailySalesReportDto>, CyroRex.mPOS.Fiscals.Virtual.ICurrentDailySalesReportRepository
    {
        public CurrentDailySalesReportRepository(string connectionString, string collectionName)
            : base(connectionString, collectionName, new DefaultTypePairMappingProvider<VirtualFiscalDailySalesReportDto>())
        { }

        protected override void Initialize()
        {
            BsonClassMapHelper.RegisterClassMapIfMissing<VirtualFiscalDailySalesReportDto>(cm =>
            {
                cm.AutoMap();
                // Making Name the id member makes the fiscal name the key that the id-based find
                // and delete calls below match on.
                cm.SetIdMember(cm.GetMemberMap(c => c.Name));
            });
        }

        protected override IMongoDatabase CreateDatabase(MongoClient client, string databaseName, MongoDatabaseSettings databaseSettings)
            => base.CreateDatabase(client, databaseName, databaseSettings);

        public Task DeleteByFiscalName(string fiscalName, CancellationToken cancellationToken)
            => this.DeleteByIdInternalAsync(fiscalName, cancellationToken);

        public async Task<DailySalesReportDto> GetByFiscalName(string fiscalName, CancellationToken cancellationToken)
        {
            var dto = await this.FindByIdInternalAsync(fiscalName, cancellationToken).ConfigureAwait(false);
            // When the lookup returns null, the null-conditional yields a null report instead of
            // throwing, so callers must handle a missing report.
            return dto?.DailySalesReport;
        }

        public async Task<DailySalesReportDto> UpdateOrCreate(string fiscalName, DailySalesReportDto dsr, CancellationToken cancellationToken)
        {
            var dto = new VirtualFiscalDailySalesReportDto()
            {
                Name = fiscalName,
                DailySalesReport = dsr
            };

            dto = await this.SaveInternalAsync(dto, cancellationToken).ConfigureAwait(false);

            // The report is read from the DTO returned by the save, not from the argument, so
            // callers get whatever the save produced.
            dsr = dto.DailySalesReport;

            return dsr;
        }
    }
}
