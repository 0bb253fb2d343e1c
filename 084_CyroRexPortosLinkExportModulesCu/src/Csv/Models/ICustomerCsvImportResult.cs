namespace CyroRex.Portos.Link.ExportModules.Customers.Csv.Services
{
    /// <summary>
    /// Counts of the customer accounts a CSV import created and updated.
    /// </summary>
    public interface ICustomerCsvImportResult
    {
        uint CreatedCustomersCount { get; }
        uint UpdatedCustomersCount { get; }
    }

    internal sealed class CustomerCsvImportResult : ICustomerCsvImportResult
    {
        public uint CreatedCustomersCount { get; set; }
        public uint UpdatedCustomersCount { get; set; }
    }

    public static class ICustomerCsvImportResultExtensions
    {
        /// <summary>
        /// True when the import neither created nor updated any account.
        /// </summary>
        public static bool IsEmpty(this ICustomerCsvImportResult self)
        {
            return self.CreatedCustomersCount + self.UpdatedCustomersCount == 0;
        }
    }
}
