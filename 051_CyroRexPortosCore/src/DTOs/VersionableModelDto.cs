/*
 * Adds the IModel identifier requirement to a versioned DTO.
 */
using CyroRex.Data;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public abstract class VersionableModelDto : VersionableObjectDto, IModel
    {
        public abstract object GetId();
    }
}
