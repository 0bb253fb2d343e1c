namespace CyroRex.Portos.ApiClient.DTOs
{
	public sealed partial class HealthReportEntriesDto
	{
		/// <summary>
		/// The entry of that name as its concrete type, or null when the report holds none.
		/// </summary>
		private T Get<T>(string key) where T : HealthReportEntryDto
			=> TryGetValue(key, out var entry) ? entry as T : null;
	}
}
