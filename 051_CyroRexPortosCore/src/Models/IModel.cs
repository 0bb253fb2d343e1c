/*
 * Model contract that adds RequireId on top of CyroRex.Data.IModel<TKey>.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Portos.Core.Models
{
    public interface IModel<TKey> : CyroRex.Data.IModel<TKey>
    {
        /// <summary>
        /// NotNull on the return tells nullable analysis that the result is non-null even when TKey
        /// is a nullable type.
        /// </summary>
        [return: NotNull]
        TKey RequireId();
    }
}
