namespace WellaLio.Configuration.DataSources;

/// <summary>
///   Defines general owner of various configuration sources.
/// </summary>
/// <typeparam name="T">
///   The type of configuration data
/// </typeparam>
public interface IFileDataSource<T> : IDataSource<T>, IDisposable
  where T : class
{
  /// <summary>
  ///   Gets the date and time, in UTC, indicating when the configuration data source was last modified.
  /// </summary>
  /// <returns>
  ///   The date and time, in UTC, indicating when the configuration data source was last modified, or null if the underlying data source does not provide the last modified date.
  /// </returns>
  DateTimeOffset? GetLastModified();


  /// <summary>
  ///   Gets a change token that is signaled when configuration data changes.
  /// </summary>
  /// <returns>
  ///   The change token.
  /// </returns>
  Microsoft.Extensions.Primitives.IChangeToken GetChangeToken();
}
