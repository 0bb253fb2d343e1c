/*
 * Creates an IDocument without taking any arguments from the caller.
 */
using CyroRex.Common.Extensions;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic
{
    internal interface IDocumentFactory
    {
        IDocument Create();
    }
}
