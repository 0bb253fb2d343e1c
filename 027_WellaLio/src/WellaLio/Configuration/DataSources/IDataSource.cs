namespace WellaLio.Configuration.DataSources;

/// <summary>
/// Reads and writes one configuration object in a store, such as a file.
/// </summary>
public interface IDataSource<T>
  where T : class
{
  T Load();

  void Save(T o);
}
