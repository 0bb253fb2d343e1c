namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Generates string IDs.
    /// </summary>
    internal interface IStringIdGenerator : IIdGenerator<string>
    {
    }
}
