/*
 * Versioned DTO base that also exposes an identifier through IModel.GetId.
 */
using CyroRex.Data;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public abstract class VersionableModelDto : VersionableObjectDto, IModel
    {
        public abstract object GetId();
    }
}
