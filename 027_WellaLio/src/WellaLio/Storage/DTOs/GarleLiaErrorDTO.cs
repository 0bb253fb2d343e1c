/*
 * Stores an error's optional numeric code and its message, and rebuilds the GarleLiaError from
 * them.
 */
#nullable enable

using System;
using WellaLio.Core.Data;

namespace WellaLio.Storage.DTOs;

internal sealed class GarleLiaErrorDTO
{
    public GarleLiaErrorDTO()
    {
    }
    public GarleLiaErrorDTO(GarleLiaError model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        Code = model.Code;
        Message = model.Message;
    }

    public int? Code { get; set; }
    public string Message { get; set; } = null!;

    public GarleLiaError ToGarleLiaError()
    {
        // The constructor takes the message first and the code second, the reverse of the property
        // order.
        return (new GarleLiaError(Message, Code));
    }
}
