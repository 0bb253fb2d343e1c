using WellaLio.Core.Data.Queries;

namespace WellaLio.Core.Data
{
    /// <summary>
    /// Points at one stored record, which <see cref="IDataPointer{TData}.FetchAsync"/> reads.
    /// </summary>
    public interface IRecordPointer<TRecord> : IDataPointer<TRecord>
    {
    }
}
