/*
 * Abstract root for data stores; it adds no members to Disposable.
 */
using CyroRex.Common;

namespace CyroRex.Data.Storage
{
    public abstract class DataStoreBase : Disposable
    {
        #region Protected Constructors

        protected DataStoreBase()
        {
        }

        #endregion Protected Constructors
    }
}
