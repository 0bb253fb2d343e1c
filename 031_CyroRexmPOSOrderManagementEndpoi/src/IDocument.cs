/*
 * A named document that can write its content to a stream supplied by the caller.
 */
using System.IO;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic
{
    internal interface IDocument
    {
        #region Properties

        string Name { get; }

        #endregion

        #region Methods

        void SaveTo(Stream stream);

        #endregion
    }
}
