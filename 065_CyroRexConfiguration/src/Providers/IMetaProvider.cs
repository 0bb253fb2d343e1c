namespace CyroRex.Configuration.Providers
{
    /// <summary>
    /// Loads metadata from its source.
    /// </summary>
    public interface IMetaProvider
    {
        IMeta Load();
    }
}
